/*
 * Registers the program as a Windows service when an installer run processes the assembly. The
 * service runs under the LocalSystem account with a fixed service name, display name and
 * description.
 */
using System.ServiceProcess;
using System.Configuration.Install;
using System.ComponentModel;
namespace MediaStreamerService
{

    [RunInstaller(true)]
    public class ProjectInstaller : Installer
    {

        private System.ComponentModel.IContainer components = null;
        private System.ServiceProcess.ServiceProcessInstaller serviceProcessInstaller1;
        private System.ServiceProcess.ServiceInstaller serviceInstaller1;

        public ProjectInstaller ():base ()
        {
			InitializeComponent();
        }
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose( bool disposing )
		{
			if( disposing && (components != null) )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}
		/// <summary>
		/// Both installers are added to Installers, which is the collection the install run
		/// processes. Leaving either one out would skip either the account setup or the service
		/// registration.
		/// </summary>
		private void InitializeComponent()
		{
            this.serviceProcessInstaller1 = new System.ServiceProcess.ServiceProcessInstaller();
            this.serviceInstaller1 = new System.ServiceProcess.ServiceInstaller();
            // serviceProcessInstaller1
            this.serviceProcessInstaller1.Account = System.ServiceProcess.ServiceAccount.LocalSystem;
            this.serviceProcessInstaller1.Password = null;
            this.serviceProcessInstaller1.Username = null;
            // serviceInstaller1
            this.serviceInstaller1.Description = "Streams Video, Audio and picture files to other computers, phones and devices.";
            this.serviceInstaller1.DisplayName = "123 Media Streamer";
            this.serviceInstaller1.ServiceName = "123MediaStreamer";
            // ProjectInstaller
            this.Installers.AddRange(new System.Configuration.Install.Installer[] {
            this.serviceProcessInstaller1,
            this.serviceInstaller1});

        }
    }
}
