// Part of the receiver stand-in (see ReceiverStandIn.cs): a pseudo-terminal in raw mode whose
// slave is linked under a serial-port name such as /dev/ttyUSB434, through libc.
using System;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;

namespace RE434_Manager.Stubs
{
    public sealed class PseudoTerminal : IDisposable
    {
        private const int O_RDWR = 0x2;
        private const int O_NOCTTY = 0x100;
        private const int O_NONBLOCK = 0x800;
        private const int F_GETFL = 3;
        private const int F_SETFL = 4;
        private const int TCSANOW = 0;
        private const short POLLIN = 0x1;
        private const short POLLOUT = 0x4;
        private const int EINTR = 4;
        private const int EAGAIN = 11;

        [StructLayout(LayoutKind.Sequential)]
        private struct PollFd
        {
            public int Fd;
            public short Events;
            public short Revents;
        }

        [DllImport("libc", SetLastError = true)] private static extern int posix_openpt(int flags);
        [DllImport("libc", SetLastError = true)] private static extern int grantpt(int fd);
        [DllImport("libc", SetLastError = true)] private static extern int unlockpt(int fd);
        [DllImport("libc", SetLastError = true)] private static extern int ptsname_r(int fd, byte[] buf, IntPtr buflen);
        [DllImport("libc", SetLastError = true)] private static extern int open(string path, int flags);
        [DllImport("libc", SetLastError = true)] private static extern int close(int fd);
        [DllImport("libc", SetLastError = true)] private static extern int fcntl(int fd, int cmd, int arg);
        [DllImport("libc", SetLastError = true)] private static extern IntPtr read(int fd, byte[] buf, IntPtr count);
        [DllImport("libc", SetLastError = true)] private static extern IntPtr write(int fd, byte[] buf, IntPtr count);
        [DllImport("libc", SetLastError = true)] private static extern int poll([In, Out] PollFd[] fds, UIntPtr nfds, int timeout);
        [DllImport("libc", SetLastError = true)] private static extern int tcgetattr(int fd, byte[] termios);
        [DllImport("libc")] private static extern void cfmakeraw(byte[] termios);
        [DllImport("libc", SetLastError = true)] private static extern int tcsetattr(int fd, int actions, byte[] termios);
        [DllImport("libc", SetLastError = true)] private static extern int symlink(string target, string linkPath);
        [DllImport("libc", SetLastError = true)] private static extern int unlink(string path);
        [DllImport("libc", SetLastError = true)] private static extern IntPtr readlink(string path, byte[] buf, IntPtr size);
        [DllImport("libc")] private static extern IntPtr strerror(int errnum);

        private int master = -1;
        private int slave = -1;

        /// <summary>The pty slave, e.g. /dev/pts/3.</summary>
        public string SlavePath { get; private set; }

        /// <summary>The link to the slave, e.g. /dev/ttyUSB434.</summary>
        public string LinkPath { get; private set; }

        /// <summary>
        /// Opens a pty, sets its slave side raw and links it as linkPath (a stale link there is
        /// replaced; anything that is not a link is left alone and reported). The slave stays open
        /// here too, so the master never sees a hang-up while the program has the port closed.
        /// </summary>
        public PseudoTerminal(string linkPath)
        {
            try
            {
                master = Check(posix_openpt(O_RDWR | O_NOCTTY), "posix_openpt");
                Check(grantpt(master), "grantpt");
                Check(unlockpt(master), "unlockpt");
                byte[] name = new byte[128];
                Check(ptsname_r(master, name, (IntPtr)name.Length), "ptsname_r");
                SlavePath = CString(name);
                Check(fcntl(master, F_SETFL, fcntl(master, F_GETFL, 0) | O_NONBLOCK), "fcntl");

                slave = Check(open(SlavePath, O_RDWR | O_NOCTTY), "open " + SlavePath);
                // struct termios is 60 bytes on x86_64 glibc; the buffer leaves room for others.
                byte[] termios = new byte[256];
                Check(tcgetattr(slave, termios), "tcgetattr");
                cfmakeraw(termios);
                Check(tcsetattr(slave, TCSANOW, termios), "tcsetattr");

                if (ReadLink(linkPath) != null)
                {
                    unlink(linkPath);
                }
                Check(symlink(SlavePath, linkPath), "symlink " + linkPath + " -> " + SlavePath);
                LinkPath = linkPath;
            }
            catch
            {
                Dispose();
                throw;
            }
        }

        /// <summary>
        /// Waits up to timeout ms for bytes from the program; returns how many were read into
        /// buffer (0 when none came).
        /// </summary>
        public int Read(byte[] buffer, int timeout)
        {
            int fd = master;
            if (fd < 0)
            {
                return 0;
            }
            PollFd[] fds = { new PollFd { Fd = fd, Events = POLLIN } };
            if (poll(fds, (UIntPtr)1, timeout) <= 0 || (fds[0].Revents & POLLIN) == 0)
            {
                if (fds[0].Revents != 0)
                {
                    Thread.Sleep(timeout);
                }
                return 0;
            }
            long n = (long)read(fd, buffer, (IntPtr)buffer.Length);
            return n > 0 ? (int)n : 0;
        }

        /// <summary>
        /// Writes all bytes to the program's side; gives up (false) when the program has not read
        /// its input queue full for a second.
        /// </summary>
        public bool Write(byte[] bytes)
        {
            int done = 0;
            int deadline = Environment.TickCount + 1000;
            while (done < bytes.Length)
            {
                int fd = master;
                if (fd < 0)
                {
                    return false;
                }
                byte[] rest = new byte[bytes.Length - done];
                Array.Copy(bytes, done, rest, 0, rest.Length);
                long n = (long)write(fd, rest, (IntPtr)rest.Length);
                if (n > 0)
                {
                    done += (int)n;
                    continue;
                }
                int error = Marshal.GetLastWin32Error();
                if ((error != EAGAIN && error != EINTR) || Environment.TickCount > deadline)
                {
                    return false;
                }
                PollFd[] fds = { new PollFd { Fd = fd, Events = POLLOUT } };
                poll(fds, (UIntPtr)1, 20);
            }
            return true;
        }

        public void Dispose()
        {
            if (LinkPath != null && ReadLink(LinkPath) == SlavePath)
            {
                unlink(LinkPath);
            }
            LinkPath = null;
            int fd = Interlocked.Exchange(ref slave, -1);
            if (fd >= 0)
            {
                close(fd);
            }
            fd = Interlocked.Exchange(ref master, -1);
            if (fd >= 0)
            {
                close(fd);
            }
        }

        /// <summary>The target of a symbolic link, or null when path is not one.</summary>
        private static string ReadLink(string path)
        {
            byte[] buf = new byte[4096];
            long n = (long)readlink(path, buf, (IntPtr)buf.Length);
            return n < 0 ? null : Encoding.UTF8.GetString(buf, 0, (int)n);
        }

        private static string CString(byte[] bytes)
        {
            int length = Array.IndexOf(bytes, (byte)0);
            return Encoding.ASCII.GetString(bytes, 0, length < 0 ? bytes.Length : length);
        }

        private static int Check(int result, string what)
        {
            if (result < 0)
            {
                int error = Marshal.GetLastWin32Error();
                throw new InvalidOperationException(what + ": " + Marshal.PtrToStringAnsi(strerror(error)) + " (errno " + error + ")");
            }
            return result;
        }
    }
}
