// What Mono lacks: Mono 6.8's SerialPort declares DataReceived but never raises it. The pump is a
// background thread per port that, while the port is open and has bytes to read, calls the
// port's own internal OnDataReceived(SerialDataReceivedEventArgs) by reflection, as .NET
// Framework raises the event on a thread of its own.
using System;
using System.IO.Ports;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading;

namespace RE434_Manager.Stubs
{
    public static class DataReceivedPump
    {
        // Names as in Mono's System.dll (/usr/lib/mono/4.5/System.dll): both are internal.
        private static readonly MethodInfo onDataReceived = typeof(SerialPort).GetMethod("OnDataReceived",
            BindingFlags.Instance | BindingFlags.NonPublic, null, new[] { typeof(SerialDataReceivedEventArgs) }, null);
        private static readonly ConstructorInfo newEventArgs = typeof(SerialDataReceivedEventArgs).GetConstructor(
            BindingFlags.Instance | BindingFlags.NonPublic, null, new[] { typeof(SerialData) }, null);

        private static readonly ConditionalWeakTable<SerialPort, Pump> pumps = new ConditionalWeakTable<SerialPort, Pump>();
        private static readonly object sync = new object();

        /// <summary>True under Mono; .NET Framework raises DataReceived itself.</summary>
        public static bool IsNeeded
        {
            get { return Type.GetType("Mono.Runtime") != null; }
        }

        /// <summary>
        /// Starts pumping DataReceived for the port, open or not; the pump survives Close and Open
        /// of the same port. A second Attach of the same port does nothing, and so does Attach
        /// where the runtime raises the event itself.
        /// </summary>
        public static void Attach(SerialPort port)
        {
            if (port == null || !IsNeeded)
            {
                return;
            }
            if (onDataReceived == null || newEventArgs == null)
            {
                throw new MissingMemberException("SerialPort.OnDataReceived(SerialDataReceivedEventArgs) or its event args constructor is missing in this runtime");
            }
            lock (sync)
            {
                Pump pump;
                if (!pumps.TryGetValue(port, out pump))
                {
                    pumps.Add(port, new Pump(port));
                }
            }
        }

        /// <summary>Stops the port's pump (Mono's SerialPort.Dispose cannot be observed).</summary>
        public static void Detach(SerialPort port)
        {
            lock (sync)
            {
                Pump pump;
                if (port != null && pumps.TryGetValue(port, out pump))
                {
                    pump.Stop();
                    pumps.Remove(port);
                }
            }
        }

        public static bool IsAttached(SerialPort port)
        {
            lock (sync)
            {
                Pump pump;
                return port != null && pumps.TryGetValue(port, out pump);
            }
        }

        private class Pump
        {
            private readonly WeakReference port;
            private readonly object[] eventArgs = { newEventArgs.Invoke(new object[] { SerialData.Chars }) };
            private volatile bool stopped;

            public Pump(SerialPort port)
            {
                this.port = new WeakReference(port);
                Thread thread = new Thread(Run);
                thread.IsBackground = true;
                thread.Name = "DataReceived pump " + port.PortName;
                thread.Start();
            }

            public void Stop()
            {
                stopped = true;
            }

            private void Run()
            {
                // Ends when stopped or when the port has been collected.
                int wait;
                while (!stopped && (wait = Poll()) >= 0)
                {
                    Thread.Sleep(wait);
                }
            }

            /// <summary>
            /// Raises DataReceived once if there are bytes; returns the ms to wait before the next
            /// poll, or -1 when the port is gone.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            private int Poll()
            {
                SerialPort serialPort = port.Target as SerialPort;
                if (serialPort == null)
                {
                    return -1;
                }
                try
                {
                    if (!serialPort.IsOpen)
                    {
                        return 5;
                    }
                    // (Mono's ReceivedBytesThreshold throws NotImplementedException: 1 byte is it.)
                    if (serialPort.BytesToRead > 0)
                    {
                        onDataReceived.Invoke(serialPort, eventArgs);
                    }
                }
                catch (TargetInvocationException e)
                {
                    // .NET would end the process on an exception from a DataReceived handler.
                    Console.Error.WriteLine("DataReceived handler of {0} threw: {1}", serialPort.PortName, e.InnerException);
                }
                catch (Exception)
                {
                    // The port was closed between the checks; the next poll sees it.
                }
                return 1;
            }
        }
    }
}
