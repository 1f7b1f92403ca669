using System.Collections.ObjectModel;

namespace ValleTec.Core.UI
{
    /// <summary>
    /// A piece added to a document that follows the document's life.
    /// </summary>
    public abstract class DocumentAddon
    {
        /// <summary>
        /// The document the addon belongs to; set when it is added to the document's Addons.
        /// </summary>
        public DocumentControl Document { get; internal set; }

        public virtual void OnHideWinforms() { }
        public virtual void OnShowWinforms() { }
        public virtual void OnDocumentLoaded() { }
        public virtual void OnDocumentClosed() { }
    }

    /// <summary>
    /// The addons of a document; each document call is passed on to all of them in order.
    /// </summary>
    public class DocumentAddonCollection : Collection<DocumentAddon>
    {
        private readonly DocumentControl m_Document;

        public DocumentAddonCollection(DocumentControl document)
        {
            m_Document = document;
        }

        protected override void InsertItem(int index, DocumentAddon item)
        {
            item.Document = m_Document;
            base.InsertItem(index, item);
        }

        protected override void SetItem(int index, DocumentAddon item)
        {
            item.Document = m_Document;
            base.SetItem(index, item);
        }

        public void OnHideWinforms()
        {
            foreach (DocumentAddon addon in this)
                addon.OnHideWinforms();
        }

        public void OnShowWinforms()
        {
            foreach (DocumentAddon addon in this)
                addon.OnShowWinforms();
        }

        public void OnDocumentLoaded()
        {
            foreach (DocumentAddon addon in this)
                addon.OnDocumentLoaded();
        }

        public void OnDocumentClosed()
        {
            foreach (DocumentAddon addon in this)
                addon.OnDocumentClosed();
        }
    }
}
