// Stand-in for the controller, a device these machines lack: see FdcController.cs.
using System;
using System.Threading;

namespace FdcController
{
    public static class Program
    {
        /// <summary>
        /// dotnet run --project stubs/FdcController -- PORT. Each line typed goes to the
        /// translator as the controller's own.
        /// </summary>
        public static int Main(string[] args)
        {
            FdcController controller = new FdcController(int.Parse(args[0]));
            controller.Start();
            Console.WriteLine("FDC controller stand-in listening on 127.0.0.1:" + args[0]);
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                controller.Inject(line);
            }
            Thread.Sleep(Timeout.Infinite);
            return 0;
        }
    }
}
