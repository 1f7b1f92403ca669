using System.ServiceProcess;

namespace MediaStreamerService
{
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        static void Main()
        {
            ServiceBase[] ServicesToRun;

            // More than one user service may run within the same process. To add
            // another service to this process, change the following line to
            // create a second service object. For example,
            //
            //   ServicesToRun = new ServiceBase[] {new Service1(), new MySecondUserService()};
            //
            ServicesToRun = new ServiceBase[] { new MainService() };
            // ServiceBase.Run hands the service to the Service Control Manager and blocks until it
            // stops.
            ServiceBase.Run(ServicesToRun);
        }
    }
}
