/*
 * Reads the loading state and the HTML of a WinForms WebBrowser. It tries DocumentText first and,
 * when reading it throws, falls back to the OuterHtml of the document's first HTML element.
 */
using System.Windows.Forms;

namespace ValleTec.Internet
{
    public static class BrowserUtil
    {
        /// <summary>
        /// Returns true while the control is busy. It also returns true when DocumentText reads as
        /// null, or when reading it throws and no HTML element with OuterHtml is found.
        /// </summary>
        public static bool IsLoadingDocument(WebBrowser browser)
        {
            if (browser.IsBusy)
            {
                return true;
            }

            HtmlElementCollection elems;

            try
            {
                if (browser.DocumentText != null)
                {
                    return false;
                }
            }
            catch
            {
                try
                {
                    if (browser.Document != null)
                    {
                        elems = browser.Document.GetElementsByTagName("HTML");

                        if (elems.Count > 0 && elems[0].OuterHtml != null)
                        {
                            return false;
                        }
                    }
                }
                catch { }
            }

            return true;
        }
        public static string GetLoadedHTML(WebBrowser browser)
        {
            // Stays empty when DocumentText throws and no HTML element has OuterHtml.
            string data = "";
            
            try
            {
                data = browser.DocumentText;
            }
            catch
            {
                HtmlElementCollection elems = browser.Document.GetElementsByTagName("HTML");

                if (elems.Count > 0 && elems[0].OuterHtml != null)
                {
                    data = elems[0].OuterHtml;
                }
            }

            return data;
        }
    }
}
