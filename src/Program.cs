using System.ServiceProcess;

namespace service.dorlaria.britevan
{
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        static void Main()
        {
            // Every service in this array runs inside the one process registered with the Windows
            // Service Control Manager.
            ServiceBase[] ServicesToRun;
            ServicesToRun = new ServiceBase[]
            {
                new Service1()
            };
            // Blocks until the services stop and must run under the Service Control Manager, not
            // as a console launch.
            ServiceBase.Run(ServicesToRun);
        }
    }
}
