// The receiver stand-in's command line (a stand-in for the receiver device; see
// ReceiverStandIn.cs), and the launcher mode that runs the program with it:
//   mono Receiver.exe [--port /dev/ttyUSB434] [--quiet]
//       the stand-in alone, typed commands on standard input
//   mono Receiver.exe --run <Manager.exe> [--port /dev/ttyUSB434] [--quiet]
//       the stand-in, and the program's own Main with the DataReceived pump on its ports
// Start it with LD_PRELOAD=<dir of Receiver.exe>/libserialshim.so (see ../run.sh).
using System;
using System.Threading;

namespace RE434_Manager.Stubs
{
    public static class Program
    {
        [STAThread]
        public static int Main(string[] args)
        {
            string port = ReceiverStandIn.DefaultLinkPath;
            string run = null;
            bool quiet = false;
            for (int i = 0; i < args.Length; i++)
            {
                if (args[i] == "--port" && i + 1 < args.Length)
                {
                    port = args[++i];
                }
                else if (args[i] == "--run" && i + 1 < args.Length)
                {
                    run = args[++i];
                }
                else if (args[i] == "--quiet")
                {
                    quiet = true;
                }
                else
                {
                    Console.Error.WriteLine("usage: mono Receiver.exe [--run <Manager.exe>] [--port <link path>] [--quiet]");
                    Console.Error.WriteLine(ReceiverStandIn.Usage);
                    return 2;
                }
            }

            ReceiverStandIn receiver;
            try
            {
                receiver = new ReceiverStandIn(port);
            }
            catch (Exception e)
            {
                Console.Error.WriteLine("receiver: cannot start on {0}: {1}", port, e.Message);
                return 1;
            }

            using (receiver)
            {
                receiver.Log = quiet ? null : Console.Out;
                Console.CancelKeyPress += (sender, e) => receiver.Dispose();
                Console.WriteLine("receiver: listening on {0} (-> {1})", receiver.LinkPath, receiver.SlavePath);
                Console.WriteLine(ReceiverStandIn.Usage);

                if (run == null)
                {
                    ReadCommands(receiver);
                    return 0;
                }

                if (!SerialShim.IsLoaded)
                {
                    Console.Error.WriteLine("receiver: {0} is not preloaded; SerialPort.Open will fail on the pty (LD_PRELOAD={1})",
                        SerialShim.FileName, SerialShim.Path);
                }
                Thread console = new Thread(() => ReadCommands(receiver));
                console.IsBackground = true;
                console.Name = "receiver commands";
                console.Start();
                return Launcher.Run(run);
            }
        }

        /// <summary>Typed commands until "quit"; at end of input the stand-in keeps running.</summary>
        private static void ReadCommands(ReceiverStandIn receiver)
        {
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                line = line.Trim();
                if (line == "quit" || line == "exit")
                {
                    return;
                }
                try
                {
                    receiver.Execute(line, Console.Out);
                }
                catch (Exception e)
                {
                    Console.WriteLine("receiver: {0}", e.Message);
                }
            }
            Console.WriteLine("receiver: end of standard input; no more typed commands");
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
