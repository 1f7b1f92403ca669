using System;
using System.Threading;
using System.Windows;

namespace ValleTec.Core.UI
{
    /// <summary>
    /// The application class of the suite's programs: one running copy per user, temp files and
    /// language texts set up, the licence checked, before the main window (the StartupUri) opens.
    /// </summary>
    public class BasicApplication : Application
    {
        /// <summary>
        /// The language dictionary of each SupportedLanguage is looked up under this pack URI.
        /// </summary>
        public const string LANGUAGE_RESOURCE_FORMAT = "pack://application:,,,/ValleTecCore;component/CompiledResources/Lang/{0}.xaml";

        private Mutex m_InstanceMutex;
        private bool m_OwnsInstanceMutex;

        public string CompanyName { get; private set; }
        public string ProductName { get; set; }
        /// <summary>
        /// The name under which the program's log is kept.
        /// </summary>
        public string LogServerName { get; set; }

        public BasicApplication(string company, string product)
        {
            CompanyName = company;
            ProductName = product;
            Startup += new StartupEventHandler(Application_Startup);
        }

        /// <summary>
        /// Runs before the main window is opened. A second copy hands over to the running one
        /// (OnProgramAlreadyRunning) and ends; a copy whose licensing refuses to run ends too.
        /// </summary>
        protected virtual void Application_Startup(object sender, StartupEventArgs e)
        {
            // Backslashes are not allowed in a mutex name after the Local\ prefix.
            m_InstanceMutex = new Mutex(true, @"Local\" + (CompanyName + " " + ProductName).Replace('\\', '_'), out m_OwnsInstanceMutex);
            if (!m_OwnsInstanceMutex && !OnProgramAlreadyRunning())
            {
                EndBeforeStart();
                return;
            }

            TempManager.Init();
            Lang.LoadLanguage(string.Format(LANGUAGE_RESOURCE_FORMAT, Lang.DefaultApplicationLanguage));

            if (!OnHandleLicensing())
            {
                TempManager.DeInit();
                EndBeforeStart();
                return;
            }
        }

        /// <summary>
        /// Ends the process before the main window is made: the StartupUri window is opened by
        /// WPF right after Startup, even when Shutdown was asked for.
        /// </summary>
        private void EndBeforeStart()
        {
            m_InstanceMutex.Dispose();
            Environment.Exit(0);
        }

        /// <summary>
        /// Called when another copy of the program already runs. Return true to run this copy
        /// anyway, false to end it.
        /// </summary>
        protected virtual bool OnProgramAlreadyRunning()
        {
            return false;
        }

        /// <summary>
        /// A place to check for trial and licensing. Return false to end the program.
        /// </summary>
        protected virtual bool OnHandleLicensing()
        {
            return true;
        }

        protected override void OnExit(ExitEventArgs e)
        {
            TempManager.DeInit();
            if (m_InstanceMutex != null)
            {
                if (m_OwnsInstanceMutex)
                {
                    m_InstanceMutex.ReleaseMutex();
                }
                m_InstanceMutex.Dispose();
            }
            base.OnExit(e);
        }
    }
}
