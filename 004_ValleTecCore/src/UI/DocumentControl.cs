using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Win32;
using System.Threading;

namespace ValleTec.Core.UI
{/// <summary>
 /// DocumentControl is a base control used to interface with DocumentWindow.
 /// </summary>
    public class DocumentControl : UserControl, IDisposable
    {
        /// <summary>
        /// Holds the last document passed to ShowSubDocument. It is only ever assigned, never read.
        /// </summary>
        DocumentControl m_CurrentSubDocumentControl = null;
        /// <summary>
        /// Gets and sets a DocumentControl reference
        /// </summary>
        public DocumentControl DocumentReference
        {
            // DependencyProperty that defaults to null. The constructor sets it to the control
            // itself, so bindings can reach the instance through it.
            get { return (DocumentControl)GetValue(DocumentReferenceProperty); }
            set { SetValue(DocumentReferenceProperty, value); }
        }
        /// <summary>
        /// Gets and sets a DocumentControl reference
        /// </summary>
        public static readonly DependencyProperty DocumentReferenceProperty =
            DependencyProperty.Register("DocumentReference", typeof(DocumentControl),
            typeof(DocumentControl));

        /// <summary>
        /// Gets and sets the current project name
        /// </summary>
        public string ProjectName
        {
            get { return (string)GetValue(ProjectNameProperty); }
            set { SetValue(ProjectNameProperty, value); }
        }
        /// <summary>
        /// Gets and sets the current project name
        /// </summary>
        public static readonly DependencyProperty ProjectNameProperty =
            DependencyProperty.Register("ProjectName", typeof(string),
            typeof(DocumentControl));

        /// <summary>
        /// Gets and sets the title
        /// </summary>
        public string Title
        {
            get { return (string)GetValue(TitleProperty); }
            set { SetValue(TitleProperty, value); }
        }
        /// <summary>
        /// Gets and sets the title
        /// </summary>
        public static readonly DependencyProperty TitleProperty =
            DependencyProperty.Register("Title", typeof(string),
            typeof(DocumentControl),new PropertyMetadata(OnTitleChanged));

        /// <summary>
        /// Invoked when the value of the Title property changes.
        /// </summary>
        private static void OnTitleChanged(DependencyObject d,
                DependencyPropertyChangedEventArgs e)
        {
            UpdateFullTitle(d);
        }
        /// <summary>
        /// Gets and sets the title extra data
        /// </summary>
        public string TitleExtra
        {
            get { return (string)GetValue(TitleExtraProperty); }
            set { SetValue(TitleExtraProperty, value); }
        }
        /// <summary>
        /// Gets and sets the title extra data
        /// </summary>
        public static readonly DependencyProperty TitleExtraProperty =
            DependencyProperty.Register("TitleExtra", typeof(string),
            typeof(DocumentControl), new PropertyMetadata(OnTitleExtraChanged));

        /// <summary>
        /// Invoked when the value of the TitleExtra property changes.
        /// </summary>
        private static void OnTitleExtraChanged(DependencyObject d,
                DependencyPropertyChangedEventArgs e)
        {
            UpdateFullTitle(d);
        }

        /// <summary>
        /// Gets and sets the full title
        /// </summary>
        public string FullTitle
        {
            get { return (string)GetValue(FullTitleProperty); }
            set { SetValue(FullTitleProperty, value); }
        }
        /// <summary>
        /// Gets and sets the full title
        /// </summary>
        public static readonly DependencyProperty FullTitleProperty =
            DependencyProperty.Register("FullTitle", typeof(string),
            typeof(DocumentControl));

        /// <summary>
        /// Updates the full title string
        /// </summary>
        private static void UpdateFullTitle(DependencyObject d)
        {
            DocumentControl control = d as DocumentControl;
            // The title is built as Title + TitleExtra + " *". For example, Title "Mixer",
            // TitleExtra " - song.xml" and dirty gives "Mixer - song.xml *". Null or empty parts
            // are skipped.
            string title = "";
            if (!String.IsNullOrEmpty(control.Title))
            {
                title += control.Title;
            }
            if (!String.IsNullOrEmpty(control.TitleExtra))
            {
                title += control.TitleExtra;
            }
            // Title, TitleExtra and IsDirty all call this method on change, so FullTitle always
            // reflects the latest of the three.
            if (control.IsDirty)
            {
                title += " *";
            }
            control.FullTitle = title;
        }

        /// <summary>
        /// Gets and sets the menu visibility flag
        /// </summary>
        public Visibility MenuVisibility
        {
            get { return (Visibility)GetValue(MenuVisibilityProperty); }
            set { SetValue(MenuVisibilityProperty, value); }
        }
        /// <summary>
        /// Gets and sets the menu visibility flag
        /// </summary>
        public static readonly DependencyProperty MenuVisibilityProperty =
            DependencyProperty.Register("MenuVisibility", typeof(Visibility),
            typeof(DocumentControl));

        /// <summary>
        /// Gets and sets the flag that indicates unsaved changes
        /// </summary>
        public bool IsDirty
        {
            get { return (bool)GetValue(IsDirtyProperty); }
            set { SetValue(IsDirtyProperty, value); }
        }
        /// <summary>
        /// Gets and sets the flag that indicates unsaved changes
        /// </summary>
        public static readonly DependencyProperty IsDirtyProperty =
            DependencyProperty.Register("IsDirty", typeof(bool),
            typeof(DocumentControl),new PropertyMetadata(false,OnIsDirtyChanged));


        /// <summary>
        /// Invoked when the value of the IsDirty property changes.
        /// </summary>
        private static void OnIsDirtyChanged(DependencyObject d,
                DependencyPropertyChangedEventArgs  e)
        {
            UpdateFullTitle(d);
        }

        /// <summary>
        /// Gets and sets the visibility flag to control the display of a
        /// modal control layer
        /// </summary>
        public bool HasModalControl
        {
            get { return (bool)GetValue(HasModalControlProperty); }
            set { SetValue(HasModalControlProperty, value); }
        }
        /// <summary>
        /// Gets and sets the visibility flag to control the display of a
        /// modal control layer
        /// </summary>
        public static readonly DependencyProperty HasModalControlProperty =
            DependencyProperty.Register("HasModalControl", typeof(bool),
            typeof(DocumentControl), new PropertyMetadata(false));

        /// <summary>
        /// Gets and sets the visibility flag for sub document controls
        /// </summary>
        public bool IsSubDocument
        {
            get { return (bool)GetValue(IsSubDocumentProperty); }
            set { SetValue(IsSubDocumentProperty, value); }
        }
        /// <summary>
        /// Gets and sets the visibility flag for sub document controls
        /// </summary>
        public static readonly DependencyProperty IsSubDocumentProperty =
            DependencyProperty.Register("IsSubDocument", typeof(bool),
            typeof(DocumentControl),
            new PropertyMetadata(false));

        /// <summary>
        /// Gets and sets the message that is shown when a user is about to save a project file.
        /// </summary>
        public string SaveMessage
        {
            get { return (string)GetValue(SaveMessageProperty); }
            set { SetValue(SaveMessageProperty, value); }
        }
        /// <summary>
        /// Gets and sets the message that is shown when a user is about to save a project file.
        /// </summary>
        public static readonly DependencyProperty SaveMessageProperty =
            DependencyProperty.Register("SaveMessage", typeof(string),
            typeof(DocumentControl));

        /// <summary>
        /// Gets and sets the value that indicate the single document mode. 
        /// When this value is True, the close button will be hidden.
        /// </summary>
        public bool IsSingleDocumentMode
        {
            get { return (bool)GetValue(IsSingleDocumentModeProperty); }
            set { SetValue(IsSingleDocumentModeProperty, value); }
        }
        /// <summary>
        /// Gets and sets the value that indicate the single document mode. 
        /// When this value is True, the close button will be hidden.
        /// </summary>
        public static readonly DependencyProperty IsSingleDocumentModeProperty =
            DependencyProperty.Register("IsSingleDocumentMode", typeof(bool),
            typeof(DocumentControl));


        /// <summary>
        /// Gets and sets the IsMenuTooltipVisibleOnStart setting value
        /// </summary>
        public bool IsMenuTooltipVisibleOnStart
        {
            get { return (bool)SettingManager.GetSettingValue(IsMenuTooltipVisibleOnStartProperty); }
            set { SettingManager.SetSettingValue(IsMenuTooltipVisibleOnStartProperty, value); }
        }
        /// <summary>
        /// Gets and sets the IsMenuTooltipVisibleOnStart setting value
        /// </summary>
        public static readonly SettingProperty IsMenuTooltipVisibleOnStartProperty =
            SettingProperty.Register("IsMenuTooltipVisibleOnStart", typeof(bool), true);

        /// <summary>
        /// Gets and sets the IsMenuTooltipOpen property value
        /// </summary>
        public bool IsMenuTooltipOpen
        {
            get { return (bool)GetValue(IsMenuTooltipOpenProperty); }
            set { SetValue(IsMenuTooltipOpenProperty, value); }
        }
        /// <summary>
        /// Gets and sets the IsMenuTooltipOpen property value
        /// </summary>
        public static readonly DependencyProperty IsMenuTooltipOpenProperty =
            DependencyProperty.Register("IsMenuTooltipOpen", typeof(bool),
            typeof(DocumentControl),new PropertyMetadata(true));
        
        /// <summary>
        /// Occurs when the user closes the document
        /// </summary>
        public event EventHandler DocumentClosed
        {
            add { AddHandler(DocumentClosedEvent, value); }
            remove { RemoveHandler(DocumentClosedEvent, value); }
        }
        /// <summary>
        /// Occurs when the user closes the document
        /// </summary>
        public static readonly RoutedEvent DocumentClosedEvent =
                    EventManager.RegisterRoutedEvent("DocumentClosed", RoutingStrategy.Bubble,
                    typeof(EventHandler), typeof(DocumentControl));


        /// <summary>
        /// Occurs when a user calls DisplayModalControl method to display a modal layer
        /// </summary>
        public event DisplayModalControlEventHandler DisplayModalControl
        {
            add { AddHandler(DisplayModalControlEvent, value); }
            remove { RemoveHandler(DisplayModalControlEvent, value); }
        }
        /// <summary>
        /// Occurs when a user calls DisplayModalControl method to display a modal layer
        /// </summary>
        public static readonly RoutedEvent DisplayModalControlEvent =
                    EventManager.RegisterRoutedEvent("DisplayModalControl", RoutingStrategy.Bubble,
                    typeof(DisplayModalControlEventHandler), typeof(DocumentControl));
        
        /// <summary>
        /// Occurs when a user calls HideModalControl method to close a modal layer
        /// </summary>
        public event RoutedEventHandler CloseModalControl
        {
            add { AddHandler(CloseModalControlEvent, value); }
            remove { RemoveHandler(CloseModalControlEvent, value); }
        }
        /// <summary>
        /// Occurs when a user calls HideModalControl method to close a modal layer
        /// </summary>
        public static readonly RoutedEvent CloseModalControlEvent =
                    EventManager.RegisterRoutedEvent("CloseModalControl", RoutingStrategy.Bubble,
                    typeof(RoutedEventHandler), typeof(DocumentControl));

        /// <summary>
        /// Occurs when a user calls DisplaySubDocumentControl method to display a DocumentControl
        /// </summary>
        public event DisplaySubDocumentControlEventHandler DisplaySubDocumentControl
        {
            add { AddHandler(DisplaySubDocumentControlEvent, value); }
            remove { RemoveHandler(DisplaySubDocumentControlEvent, value); }
        }
        /// <summary>
        /// Occurs when a user calls DisplaySubDocumentControl method to display a DocumentControl
        /// </summary>
        public static readonly RoutedEvent DisplaySubDocumentControlEvent =
                    EventManager.RegisterRoutedEvent("DisplaySubDocumentControl", RoutingStrategy.Bubble,
                    typeof(DisplaySubDocumentControlEventHandler), typeof(DocumentControl));

        /// <summary>
        /// Occurs when a user calls HideSubDocumentControl method to close the existed DocumentControl
        /// </summary>
        public event RoutedEventHandler CloseSubDocumentControl
        {
            add { AddHandler(CloseSubDocumentControlEvent, value); }
            remove { RemoveHandler(CloseSubDocumentControlEvent, value); }
        }
        /// <summary>
        /// Occurs when a user calls HideSubDocumentControl method to close the existed DocumentControl
        /// </summary>
        public static readonly RoutedEvent CloseSubDocumentControlEvent =
                    EventManager.RegisterRoutedEvent("CloseSubDocumentControl", RoutingStrategy.Bubble,
                    typeof(RoutedEventHandler), typeof(DocumentControl));
        
        /// <summary>
        /// Gets and sets the DocumentAddonCollection
        /// </summary>
        public DocumentAddonCollection Addons
        {
            get;
            set;
        }

        MessageBoxResult m_DialogResult = MessageBoxResult.Cancel;

        /// <summary>
        /// Create an instance of DocumentControl
        /// </summary>
        public DocumentControl()
        {
            // ProjectName is set to an empty string rather than left null, so bindings see a
            // string from the start.
            ProjectName = "";
            Addons = new DocumentAddonCollection(this);
            IsSingleDocumentMode = false;
            SaveMessage = Lang.GetText("TEXT_CORE_SAVEPROJECT");
            DocumentReference = this;
            
            // At this point SaveFile is still null, so this call returns true at once and does not
            // prompt. It runs as the initial "new project" state.
            OnNewMenuItemSelected();
            Loaded += new RoutedEventHandler(DocumentControl_Loaded);
        }

        private void DocumentControl_Loaded(object sender, RoutedEventArgs e)
        {
            // A project path put in application properties before load is opened once. The entry
            // is then cleared so later documents do not reopen it.
            string projectFile = Application.Current.Properties["ProjectFile"] as string;
            if (projectFile != null)
            {
                OpenSaveFile(projectFile);
                Application.Current.Properties["ProjectFile"] = null;
            }
        }

        //Save File
        SaveFile m_SaveFile = null;
        Type m_SaveFileType = null;
        protected SaveFile SaveFile
        {
            get
            {
                return m_SaveFile;
            }
            set
            {
                // The type is only remembered for non-null values. Setting null keeps the previous
                // type, so OpenSaveFile can still create a blank instance of it.
                m_SaveFile = value;
                if (value != null)
                {
                    m_SaveFileType = value.GetType();
                }
                OnSaveFilePointerChanged();
            }
        }

        protected virtual void OnSaveFilePointerChanged()
        {
        }
        /// <summary>
        /// Request to close
        /// </summary>
        public virtual bool RequestClose()
        {
            // This uses the same Yes/No/Cancel prompt as RequestSave. Yes saves and aborts if the
            // save fails, No discards, and Cancel keeps the document open.
            if (IsDirty)
            {
                MessageBoxResult result = MessageBoxEx.Show(SaveMessage, MessageBoxButton.YesNoCancel);
                if (result == MessageBoxResult.Yes)
                {
                    if (!OnSaveMenuItemSelected())
                    {
                        return false;
                    }
                }
                else if (result == MessageBoxResult.Cancel)
                {
                    return false;
                }
            }
            // This clears the flag even when the user chose No, so a second close request will not
            // prompt again.
            IsDirty = false;
            return true;
        }

        /// <summary>
        /// When the program finishes using a winform control, always call it effort to conserve resources
        /// </summary>
        public virtual void OnHideWinforms()
        {
            Addons.OnHideWinforms();
        }
        /// <summary>
        /// When the program starts using a winform control, always call it effort to conserve resources
        /// </summary>
        public virtual void OnShowWinforms()
        {
            Addons.OnShowWinforms();
        }
        /// <summary>
        /// Invoked when document is loaded.
        /// </summary>
        public virtual void OnDocumentLoaded()
        {
            Addons.OnDocumentLoaded();
        }
        /// <summary>
        /// Invoked when document is closed.
        /// </summary>
        public virtual void OnDocumentClosed()
        {
            Addons.OnDocumentClosed();
        }

        /// <summary>
        /// Display model control
        /// </summary>
        public void ShowModalControl(ModalControl control)
        {
            // The last modal control shown is stored here but never read. The window keeps its own
            // stack for nesting.
            m_CurrentModalControl = control;
            RaiseEvent(new DisplayModalControlEventArgs(control));
        }

        ModalControl m_CurrentModalControl;
        /// <summary>
        /// Hide model control
        /// </summary>
        public void HideModalControl()
        {
            RaiseEvent(new RoutedEventArgs(CloseModalControlEvent));
        }

        /// <summary>
        /// Display the document as an sub document to the current document window
        /// </summary>
        /// <param name="doc">The document that need to be displayed</param>
        public void ShowSubDocument(DocumentControl doc)
        {
            // IsSubDocument must be set before raising the event, because closing a sub document
            // then goes through OnCancel instead of DocumentClosed.
            m_CurrentSubDocumentControl = doc;
            doc.IsSubDocument = true;
            RaiseEvent(new DisplaySubDocumentControlEventArgs(this, doc));
        }
        /// <summary>
        /// Hide the current sub document and back to the previous document.
        /// </summary>
        public void HideSubDocument()
        {
            RaiseEvent(new RoutedEventArgs(CloseSubDocumentControlEvent));
        }

        /// <summary>
        /// Close this document
        /// </summary>
        public virtual void OnCloseButtonClicked()
        {
            // A sub document does not raise DocumentClosed. It ends its DoModal loop through
            // OnCancel, and DoModal hides it from the host.
            if (RequestClose())
            {
                if (IsSubDocument)
                {
                    OnCancel();
                    return;
                }
                RaiseEvent(new RoutedEventArgs(DocumentClosedEvent));
            }
        }
        /// <summary>
        /// Create a new project file
        /// </summary>
        /// <returns>True if this method successfully creates a new project file</returns>
        public virtual bool OnNewMenuItemSelected()
        {
            // When no save file type is set there is nothing to reset, so the call reports success
            // without prompting.
            if (m_SaveFile == null)
            {
                return true;
            }
            if (!RequestSave())
            {
                return false;
            }
            // A blank instance of the current save file type replaces the old one, then the dirty
            // flag and the file name suffix are reset.
            SaveFile = Activator.CreateInstance(m_SaveFileType) as SaveFile;
            IsDirty = false;
            TitleExtra = "";
            return true;
        }
        /// <summary>
        /// Open a project file
        /// </summary>
        public virtual void OnOpenMenuItemSelected()
        {
            if (m_SaveFile == null)
            {
                MessageBoxEx.ShowError("Unable to open project file, the project file type is not specified.");
                return;
            }
            if (!RequestSave())
            {
                return;
            }
            OpenFileDialog dialog = new OpenFileDialog();
            dialog.FileName = "";
            dialog.Multiselect = false;
            dialog.DefaultExt = m_SaveFile.Extension;
            dialog.InitialDirectory = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);
            // The filter shows as "Name (.ext)|*.ext". For example, Extension "prj" and Name
            // "Project" give "Project (.prj)|*.prj".
            dialog.Filter = string.Format("{1} (.{0})|*.{0}", m_SaveFile.Extension, m_SaveFile.Name);

            // Display OpenFileDialog by calling ShowDialog method 
            Nullable<bool> result = dialog.ShowDialog();

            // Open the selected file
            if (result == true)
            {
                OpenSaveFile(dialog.FileName);
            }
        }

        /// <summary>
        /// Opens the save file at the specified path.
        /// </summary>
        /// <param name="path">The full path of the save file.</param>
        public virtual void OpenSaveFile(String path)
        {
            try
            {
                // m_SaveFileType must already be set by an earlier SaveFile assignment. Both the
                // deserialise call and the fallback CreateInstance depend on it.
                SaveFile = SaveFile.DeserializeFromXML(m_SaveFileType, path);
                TitleExtra = " - " + Path.GetFileName(path);
            }
            catch
            {
                SaveFile = Activator.CreateInstance(m_SaveFileType) as SaveFile;
                MessageBoxEx.ShowError("Unable to open project file, the project file is corrupt.");
            }
            // This resets the flag after both success and failure, so neither result counts as an
            // unsaved change.
            IsDirty = false;
        }

        /// <summary>
        /// Saves the current project file.
        /// </summary>
        /// <returns>Whether the save operation succeeded.</returns>
        public virtual bool OnSaveMenuItemSelected()
        {
            if (m_SaveFile == null)
            {
                MessageBoxEx.ShowError("Unable to save project file, the project file type is not specified.");
                return true;
            }
            return SaveProjectFile(m_SaveFile.FilePath);
        }
        /// <summary>
        /// Saves the current project file as another file name.
        /// </summary>
        /// <returns>Whether the save operation succeeded.</returns>
        public virtual bool OnSaveAsMenuItemSelected()
        {
            // A null file name forces the Save As dialog in SaveProjectFile.
            return SaveProjectFile(null);
        }

        public MessageBoxResult DialogResult
        {
            get { return m_DialogResult; }
            // Setting a result ends the DoModal wait loop. The result is also the value DoModal
            // returns.
            set 
            { 
                m_IsRunning = false;
                m_DialogResult = value;
            }
        }

        /// <summary>
        /// Display a document in modal mode
        /// </summary>
        /// <param name="host">DocumentControl that host current DocumentControl</param>
        /// <returns>MessageBoxResult</returns>
        public virtual MessageBoxResult DoModal(DocumentControl host)
        {
            // The host raises the display event, so the window pushes its current content and
            // shows this document in its place.
            host.ShowSubDocument(this);
            OnDocumentLoaded();
            // The loop pumps the dispatcher until DialogResult is set. Nested modal calls
            // therefore unwind in reverse order, like nested function calls.
            m_IsRunning = true;
            //DoEvents loop simulate a function call stack.
            while (m_IsRunning)
            {
                Util.DoEvents();
                //Release CPU core for other apps
                Thread.Sleep(10);
            }
            // This pops the window's document stack back to the host, then notifies addons that
            // this document closed.
            host.HideSubDocument();
            OnDocumentClosed();
            return m_DialogResult;
        }

        /// <summary>
        /// Cancel a document modal process
        /// </summary>
        protected virtual void OnCancel()
        {
            DialogResult = MessageBoxResult.Cancel;
        }

        protected virtual bool SaveProjectFile(string filename)
        {
            if (m_SaveFile == null)
            {
                MessageBoxEx.ShowError("Unable to save project file, the project file type is not specified.");
                return false;
            }
            // When no file name is given (Save As, or a save file with no path), the user picks
            // one. Cancelling the dialog returns false, which aborts the calling close or open.
            if (filename == null)
            {
                SaveFileDialog dialog = new SaveFileDialog();
                dialog.Title = "Save Project File";
                dialog.FileName = m_SaveFile.Name;
                dialog.InitialDirectory = FileUtil.DefaultDocumentPath;
                dialog.DefaultExt = m_SaveFile.Extension;
                dialog.Filter = string.Format("{1} (.{0})|*.{0}", m_SaveFile.Extension,m_SaveFile.Name);
                Nullable<bool> result = dialog.ShowDialog();
                if (result == true)
                {
                    filename = dialog.FileName;
                }
                else
                {
                    return false;
                }
            }
            if (filename != null)
            {
                // The dirty flag and title suffix only change after serialisation returns. If the
                // write throws, the exception reaches the caller with the state unchanged.
                SaveFile.SerializeToXML(m_SaveFile, filename);
                IsDirty = false;
                TitleExtra = " - " + Path.GetFileName(filename);
            }
            return true;
        }
        /// <summary>
        /// Returns false only when the user cancels or a chosen save fails. A clean document always
        /// passes.
        /// </summary>
        protected virtual bool RequestSave()
        {
            if (IsDirty)
            {
                MessageBoxResult result = MessageBoxEx.Show(SaveMessage, MessageBoxButton.YesNoCancel);
                if (result == MessageBoxResult.Cancel)
                {
                    return false;
                }
                else if (result == MessageBoxResult.Yes)
                {
                    if (!OnSaveMenuItemSelected())
                    {
                        return false;
                    }
                }
            }
            return true;
        }
        bool m_IsRunning;

        public virtual void Dispose()
        {
        }
    }

    /// <summary>
    /// Provides data for DisplayModalControl event.
    /// </summary>
    public class DisplayModalControlEventArgs : RoutedEventArgs
    {
        /// <summary>
        /// The modal control that the window host should display.
        /// </summary>
        public ModalControl Control
        {
            get;
            set;
        }

        public DisplayModalControlEventArgs(RoutedEvent routedEvent, object source, ModalControl control)
            : base(routedEvent, source)
        {
            this.Control = control;
        }
        public DisplayModalControlEventArgs(RoutedEvent routedEvent,  ModalControl control)
            : base(routedEvent,null)
        {
            this.Control = control;
        }
        public DisplayModalControlEventArgs(ModalControl control)
            : base(DocumentControl.DisplayModalControlEvent, null)
        {
            this.Control = control;
        }
        public DisplayModalControlEventArgs(object source, ModalControl control)
            : base(DocumentControl.DisplayModalControlEvent, source)
        {
            this.Control = control;
        }
    }

    /// <summary>
    /// Provides data for DisplaySubDocumentControl event.
    /// </summary>
    public class DisplaySubDocumentControlEventArgs : RoutedEventArgs
    {
        /// <summary>
        /// The document to show in place of the current window content.
        /// </summary>
        public DocumentControl SubDocumetControl
        {
            get;
            set;
        }

        public DisplaySubDocumentControlEventArgs(RoutedEvent routedEvent, object source, DocumentControl control)
            : base(routedEvent, source)
        {
            this.SubDocumetControl = control;
        }
        public DisplaySubDocumentControlEventArgs(RoutedEvent routedEvent, DocumentControl control)
            : base(routedEvent, null)
        {
            this.SubDocumetControl = control;
        }
        public DisplaySubDocumentControlEventArgs(DocumentControl control)
            : base(DocumentControl.DisplaySubDocumentControlEvent, null)
        {
            this.SubDocumetControl = control;
        }
        public DisplaySubDocumentControlEventArgs(object source, DocumentControl control)
            : base(DocumentControl.DisplaySubDocumentControlEvent, source)
        {
            this.SubDocumetControl = control;
        }
    }
}
