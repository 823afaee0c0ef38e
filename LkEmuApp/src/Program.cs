using System;

namespace LkEmuApp
{
    /// <summary>
    /// Starts the translator between an application (LK side) and a controller (FDC side),
    /// only when the licence check passes.
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// Arguments: APP_ADDRESS APP_PORT CONTROLLER_ADDRESS CONTROLLER_PORT.
        /// Returns 0 after a normal stop, 1 when refused or not started, 2 on bad arguments.
        /// </summary>
        public static int Main(string[] args)
        {
            if (!BririVo.BririVo.IsValidEnvironment())
            {
                Console.Error.WriteLine("No valid licence for PCD_Maintenance and LKEMU_App.Base: the translator does not start.");
                return 1;
            }

            int appPort;
            int controllerPort;
            if (args.Length < 4 || !int.TryParse(args[1], out appPort) || !int.TryParse(args[3], out controllerPort))
            {
                Console.Error.WriteLine("Usage: LkEmuApp APP_ADDRESS APP_PORT CONTROLLER_ADDRESS CONTROLLER_PORT");
                return 2;
            }

            ChameleonCmmLib.LK.LkServer server = new ChameleonCmmLib.LK.LkServer();
            ChameleonCmmLib.FDC.FdcClient client = new ChameleonCmmLib.FDC.FdcClient();
            ChameleonCmmLib.ChameleonManager manager = new ChameleonCmmLib.ChameleonManager(server, client);

            if (!manager.StartProcess(args[0], appPort, args[2], controllerPort))
            {
                Console.Error.WriteLine("The translator could not start.");
                return 1;
            }

            Console.WriteLine("The translator runs. Press Enter to stop.");
            Console.ReadLine();
            manager.StopProcess();
            return 0;
        }
    }
}
