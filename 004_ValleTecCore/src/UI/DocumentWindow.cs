/*
 * Hosts one DocumentControl at a time in ContentBox and handles the routed events that document
 * raises: closing, showing or hiding a modal layer, and showing or hiding a sub document. Showing
 * a sub document pushes the current document onto a stack, and closing it pops that document back
 * into the content box. Modal controls nest the same way in ModalControlHost. Loading status
 * events toggle an overlay and hide the current document's winforms while it shows. Closing the
 * window asks the document to confirm and records the window geometry. ContentBox,
 * ModalControlHost and LoadingStatusText are not assigned in this class.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace ValleTec.Core.UI
{
    public class DocumentWindow : Window
    {
        /// <summary>
        /// Gets and sets the visibility flag that indicate if the loading status box will be visible
        /// </summary>
        public Visibility LoadingStatusVisibility
        {
            get { return (Visibility)GetValue(LoadingStatusVisibilityProperty); }
            set { SetValue(LoadingStatusVisibilityProperty, value); }
        }

        /// <summary>
        /// Gets and sets the visibility flag that indicate if the model control will be visible
        /// </summary>
        public Visibility ModalControlVisibility
        {
            get { return (Visibility)GetValue(ModalControlVisibilityProperty); }
            set { SetValue(ModalControlVisibilityProperty, value); }
        }

        /// <summary>
        /// The DependencyProperty that indicate if the loading status box will be visible
        /// </summary>
        public static readonly DependencyProperty LoadingStatusVisibilityProperty =
            DependencyProperty.Register("LoadingStatusVisibility", typeof(Visibility),
            typeof(DocumentWindow), new PropertyMetadata(Visibility.Hidden));

        /// <summary>
        /// The DependencyProperty that indicate if the model control will be visible
        /// </summary>
        public static readonly DependencyProperty ModalControlVisibilityProperty =
            DependencyProperty.Register("ModalControlVisibility", typeof(Visibility),
            typeof(DocumentWindow), new PropertyMetadata(Visibility.Hidden));

        /// <summary>
        /// Gets and sets the IDocumentContentBox reference
        /// </summary>
        protected IDocumentContentBox ContentBox { get; set; }
        /// <summary>
        /// Gets and sets the IModalControlHost reference
        /// </summary>
        protected IModalControlHost ModalControlHost { get; set; }
        /// <summary>
        /// Gets and sets the TextBlock reference that display the loading status
        /// </summary>
        protected System.Windows.Controls.TextBlock LoadingStatusText { get; set; }

        /// <summary>
        /// Modal controls covered by a newer one, most recent on top; CloseModalControl restores
        /// them in reverse order before it hides the layer.
        /// </summary>
        protected Stack<ModalControl> m_ModalControlStack = new Stack<ModalControl>();
        protected LoadingStatus m_LoadingStatus = new LoadingStatus();
        /// <summary>
        /// Documents covered by a sub document; each CloseSubDocumentControl event that reaches the
        /// window pops one and puts it back in the content box.
        /// </summary>
        protected Stack<DocumentControl> m_DocumentControlStack = new Stack<DocumentControl>();


        public DocumentWindow()
        {
            // Each new DocumentWindow replaces the default owner, so the most recently created
            // window owns the message boxes that do not name an owner.
            MessageBoxEx.DefaultOwner = this;

            // These three handlers make the loading overlay and its text follow the status begin,
            // change and end notifications.
            m_LoadingStatus.BeginStatus += new BeginLoadingStatusEvent(LoadingStatus_BeginStatus);
            m_LoadingStatus.ChangeStatus += new ChangeLoadingStatusEvent(LoadingStatus_ChangeStatus);
            m_LoadingStatus.EndStatus += new EndLoadingStatusEvent(LoadingStatus_EndStatus);

            //Add general key bindings.
            LoadCommandBindings();

            // Size, position and state are taken from the stored preferences before the window is
            // shown.
            WindowPositionPreferences position = new WindowPositionPreferences();
            Height = position.WindowHeight;
            Width = position.WindowWidth;
            Top = position.WindowTop;
            Left = position.WindowLeft;
            WindowState = position.WindowState;
        }

        /// <summary>
        /// This method will be invoked before a Window closes.
        /// </summary>
        protected override void OnClosing(CancelEventArgs e)
        {
            // If an earlier handler already cancelled the close, no save prompt is shown and no
            // geometry is recorded.
            if (e.Cancel)
            {
                return;
            }
            // The window will not close while a modal layer is visible; the user gets a message
            // and the close is cancelled.
            if (ModalControlVisibility == Visibility.Visible)
            {
                MessageBoxEx.Show(Lang.GetText("TEXT_MISC_CANCELCURRENTWINDOW"));
                e.Cancel = true;
                return;
            }
            // The document now in the content box, which may be a sub document, gets the save
            // prompt. A Cancel or a failed save keeps the window open; otherwise its addons are
            // told the document closed.
            DocumentControl doc = ContentBox.Content as DocumentControl;
            if (doc != null)
            {
                if (!doc.RequestClose())
                {
                    e.Cancel = true;
                    return;
                }
                doc.OnDocumentClosed();
            }
            // Geometry is written only when the window is not minimized, so a minimized size and
            // position are never recorded.
            if (WindowState != System.Windows.WindowState.Minimized)
            {
                WindowPositionPreferences position = new WindowPositionPreferences();
                position.WindowHeight = Height;
                position.WindowWidth = Width;
                position.WindowTop = Top;
                position.WindowLeft = Left;
                position.WindowState = WindowState;
            }
            // Calling the base raises the Closing event, and its handlers can still cancel after
            // the document has accepted the close.
            base.OnClosing(e);
        }

        /// <summary>
        /// Hook up some global commands
        /// </summary>
        public void LoadCommandBindings()
        {
            // Open, New, Save and SaveAs reach the document only if it exists, has no modal layer
            // and shows its menu. Otherwise the command is left unhandled.
            CommandBindings.Add(new CommandBinding(ApplicationCommands.Open, (theSender, args) =>
            {
                DocumentControl doc = ContentBox.Content as DocumentControl;
                if (doc != null && !doc.HasModalControl && doc.MenuVisibility == Visibility.Visible)
                {
                    doc.OnOpenMenuItemSelected();
                    args.Handled = true;
                }
            }));
            CommandBindings.Add(new CommandBinding(ApplicationCommands.New, (theSender, args) =>
            {
                DocumentControl doc = ContentBox.Content as DocumentControl;
                if (doc != null && !doc.HasModalControl && doc.MenuVisibility == Visibility.Visible)
                {
                    doc.OnNewMenuItemSelected();
                    args.Handled = true;
                }
            }));
            CommandBindings.Add(new CommandBinding(ApplicationCommands.Save, (theSender, args) =>
            {
                DocumentControl doc = ContentBox.Content as DocumentControl;
                if (doc != null && !doc.HasModalControl && doc.MenuVisibility == Visibility.Visible)
                {
                    doc.OnSaveMenuItemSelected();
                    args.Handled = true;
                }
            }));
            CommandBindings.Add(new CommandBinding(ApplicationCommands.SaveAs, (theSender, args) =>
            {
                DocumentControl doc = ContentBox.Content as DocumentControl;
                if (doc != null && !doc.HasModalControl && doc.MenuVisibility == Visibility.Visible)
                {
                    doc.OnSaveAsMenuItemSelected();
                    args.Handled = true;
                }
            }));
            // Close goes through Window.Close, so it still passes the modal-layer and save-prompt
            // checks in OnClosing.
            CommandBindings.Add(new CommandBinding(ApplicationCommands.Close, (theSender, args) =>
            {
                Close();
            }));
        }

        /// <summary>
        /// Invoked when loading status terminates
        /// </summary>
        protected virtual void LoadingStatus_EndStatus(object sender, LoadingStatusEventArgs args)
        {
            // Without a status text block the handler does nothing, so the overlay and winforms
            // state are left as they are.
            if (LoadingStatusText != null)
            {
                LoadingStatusVisibility = Visibility.Hidden;
                DocumentControl doc = ContentBox.Content as DocumentControl;
                if (doc != null)
                {
                    // This undoes the OnHideWinforms call made when the status began.
                    doc.OnShowWinforms();
                }
            }
        }
        /// <summary>
        /// Invoked when loading status changes
        /// </summary>
        protected virtual void LoadingStatus_ChangeStatus(object sender, LoadingStatusEventArgs args)
        {
            if (LoadingStatusText != null)
            {
                LoadingStatusText.Text = args.Text;
            }
        }
        /// <summary>
        /// Invoked when loading status starts
        /// </summary>
        protected virtual void LoadingStatus_BeginStatus(object sender, LoadingStatusEventArgs args)
        {
            if (LoadingStatusText != null)
            {
                LoadingStatusText.Text = args.Text;
                LoadingStatusVisibility = Visibility.Visible;

                DocumentControl doc = ContentBox.Content as DocumentControl;
                if (doc != null)
                {
                    // The document's winforms stay hidden while the loading overlay is visible;
                    // EndStatus shows them again.
                    doc.OnHideWinforms();
                }
            }
        }
     
        /// <summary>
        /// Clear the content box.
        /// </summary>
        /// <returns>True if document control request to close successfully.</returns>
        protected virtual bool ClearContentBox()
        {
            // Returns true when there is no content box or it is already empty; returns false only
            // when the document refuses to close.
            if (ContentBox != null)
            {
                if (ContentBox.Content != null)
                {
                    DocumentControl doc = ContentBox.Content as DocumentControl;
                    if (doc != null)
                    {
                        if (!doc.RequestClose())
                        {
                            return false;
                        }
                        // Order: hide winforms, notify addons, detach the close handler, then
                        // dispose and clear. Only the DocumentClosed handler is detached here; the
                        // other four attached in LoadDocument are not removed.
                        doc.OnHideWinforms();
                        doc.OnDocumentClosed();
                        doc.DocumentClosed -= new EventHandler(DocumentControl_DocumentClosed);
                    }

                    //Release unmanaged resource

                    IDisposable disposable = ContentBox.Content
                                                as IDisposable;

                    // Any IDisposable content is disposed, whether or not it is a DocumentControl.
                    if (disposable != null)
                    {
                        disposable.Dispose();
                    }
                    // The content box is left empty; LoadDocument fills it again straight after
                    // this returns.
                    ContentBox.Content = null;
                }
            }

            return true;
        }
        /// <summary>
        /// Load DocumentControl into current window.
        /// </summary>
        /// <param name="doc">DocumentControl that need to be loaded.</param>
        /// <returns>True if DocumentControl has been loaded successfully.</returns>
        public virtual bool LoadDocument(DocumentControl doc)
        {
            // If the current document cancels its close, the new one is not attached or shown, and
            // the caller gets false.
            if (!ClearContentBox())
            {
                return false;
            }
            Logger.WriteLine("Loading interface {0}", doc.GetType().Name);
            // The routed events bubble, so these handlers also run for the same events raised by
            // elements inside the document.
            doc.DocumentClosed += new EventHandler(DocumentControl_DocumentClosed);
            doc.DisplayModalControl += new DisplayModalControlEventHandler(DocumentControl_DisplayModalControl);
            doc.CloseModalControl += new RoutedEventHandler(DocumentControl_CloseModalControl);
            doc.DisplaySubDocumentControl += new DisplaySubDocumentControlEventHandler(DocumentControl_DisplaySubDocumentControl);
            doc.CloseSubDocumentControl += new RoutedEventHandler(DocumentControl_CloseSubDocumentControl);
            // With no content box the document still gets its handlers and the method still
            // returns true, but nothing is shown.
            if (ContentBox != null)
            {
                ContentBox.Content = doc;
            }
            return true;
        }

        protected virtual void DocumentControl_CloseSubDocumentControl(object sender, RoutedEventArgs e)
        {
            // With an empty stack the event is ignored and the sub document stays in place.
            if (m_DocumentControlStack.Count > 0)
            {
                DocumentControl doc = m_DocumentControlStack.Pop();
                if (ContentBox != null)
                {
                    ContentBox.Content = doc;
                }
            }
        }

        /// <summary>
        /// The current content is pushed before it is replaced, so sub documents nest. If A shows B
        /// and B shows C, the stack holds B over A; closing C restores B, and closing B restores A.
        /// </summary>
        protected virtual void DocumentControl_DisplaySubDocumentControl(object sender, DisplaySubDocumentControlEventArgs e)
        {
            DocumentControl doc = ContentBox.Content as DocumentControl;
            if (doc != null)
            {
                m_DocumentControlStack.Push(doc);
            }
            DocumentControl sub = e.SubDocumetControl as DocumentControl;
            if (sub != null)
            {
                // Each handler is removed before it is added, so showing the same sub document
                // again does not attach duplicates. DocumentClosed is not attached; a sub
                // document's close button calls OnCancel instead of raising it.
                sub.DisplayModalControl -= new DisplayModalControlEventHandler(DocumentControl_DisplayModalControl);
                sub.DisplayModalControl += new DisplayModalControlEventHandler(DocumentControl_DisplayModalControl);
                sub.CloseModalControl -= new RoutedEventHandler(DocumentControl_CloseModalControl);
                sub.CloseModalControl += new RoutedEventHandler(DocumentControl_CloseModalControl);
                sub.DisplaySubDocumentControl -= new DisplaySubDocumentControlEventHandler(DocumentControl_DisplaySubDocumentControl);
                sub.DisplaySubDocumentControl += new DisplaySubDocumentControlEventHandler(DocumentControl_DisplaySubDocumentControl);
                sub.CloseSubDocumentControl -= new RoutedEventHandler(DocumentControl_CloseSubDocumentControl);
                sub.CloseSubDocumentControl += new RoutedEventHandler(DocumentControl_CloseSubDocumentControl);
            }
            // This runs even when the sub document is null, which leaves the content box empty
            // while the old document stays on the stack.
            ContentBox.Content = e.SubDocumetControl;
        }

        protected virtual void DocumentControl_CloseModalControl(object sender, RoutedEventArgs e)
        {
            CloseModalControl();
        }

        protected virtual void DocumentControl_DisplayModalControl(object sender, DisplayModalControlEventArgs e)
        {
            ShowModalControl(e.Control);
        }

        protected virtual void DocumentControl_DocumentClosed(object sender, EventArgs e)
        {
            ClearContentBox();
        }

        /// <summary>
        /// Display a model control to current document control  
        /// </summary>
        /// <param name="ctrl">The modal control to display.</param>
        public virtual void ShowModalControl(ModalControl ctrl)
        {
            // The modal control already shown is pushed before it is replaced. Showing X and then
            // Y leaves X on the stack; the first close restores X, and the second hides the layer.
            ModalControl current = ModalControlHost.Child as ModalControl;
            if (current != null)
            {
                m_ModalControlStack.Push(current);
            }
            if (ModalControlHost != null)
            {
                // The host takes on the new control's alignment each time, and keeps it when
                // CloseModalControl puts back an older control.
                ModalControlHost.VerticalAlignment = ctrl.VerticalAlignment;
                ModalControlHost.HorizontalAlignment = ctrl.HorizontalAlignment;
                ModalControlHost.Child = ctrl;
            }
            ModalControlVisibility = Visibility.Visible;

            if (ContentBox != null)
            {
                DocumentControl doc = ContentBox.Content as DocumentControl;
                if (doc != null)
                {
                    // HasModalControl turns off the Open, New, Save and SaveAs bindings until the
                    // last modal control closes.
                    doc.HasModalControl = true;
                    doc.OnHideWinforms();
                }
            }
        }

        /// <summary>
        /// Close modal control
        /// </summary>
        public virtual void CloseModalControl()
        {
            // While older modal controls remain, the layer stays visible and the document keeps
            // HasModalControl set; only closing the last one clears them and shows the winforms
            // again.
            if (m_ModalControlStack.Count > 0)
            {
                ModalControl ctrl = m_ModalControlStack.Pop();
                if (ModalControlHost != null)
                {
                    ModalControlHost.Child = ctrl;
                }
            }
            else
            {
                if (ModalControlHost != null)
                {
                    ModalControlHost.Child = null;
                }
                ModalControlVisibility = Visibility.Hidden;
                if (ContentBox != null)
                {
                    DocumentControl doc = ContentBox.Content as DocumentControl;
                    if (doc != null)
                    {
                        doc.HasModalControl = false;
                        doc.OnShowWinforms();
                    }
                }
            }
        }
    }
}
