// Part of the receiver stand-in: where the serial-lines shim (../serial_lines_shim.c, built next
// to Receiver.exe as libserialshim.so) is, and whether this process runs with it. Mono's
// SerialPort.Open fails on the stand-in's pty unless the process was started with
// LD_PRELOAD=<that path>.
using System;
using System.IO;

namespace RE434_Manager.Stubs
{
    public static class SerialShim
    {
        public const string FileName = "libserialshim.so";

        public static string Path
        {
            get
            {
                string dir = System.IO.Path.GetDirectoryName(typeof(SerialShim).Assembly.Location);
                return System.IO.Path.Combine(dir, FileName);
            }
        }

        public static bool IsLoaded
        {
            get
            {
                try
                {
                    return File.ReadAllText("/proc/self/maps").Contains(FileName);
                }
                catch (Exception)
                {
                    return false;
                }
            }
        }
    }
}
