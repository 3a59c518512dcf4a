// Part of the serial relay stand-in: the device end of a Linux pseudo-terminal. The terminal end is in
// raw mode and linked to a path of the caller's choice, which the plug-in opens as its serial port.
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;

namespace SerialRelayDevice
{
    internal sealed class PtyStream : Stream
    {
        private const int O_RDWR = 2, O_NOCTTY = 0x100, TCSANOW = 0;
        private const short POLLIN = 1;

        [StructLayout(LayoutKind.Sequential)]
        private struct PollFd
        {
            public int fd;
            public short events;
            public short revents;
        }

        [DllImport("libc", SetLastError = true)] private static extern int posix_openpt(int flags);
        [DllImport("libc", SetLastError = true)] private static extern int grantpt(int fd);
        [DllImport("libc", SetLastError = true)] private static extern int unlockpt(int fd);
        [DllImport("libc", SetLastError = true)] private static extern int ptsname_r(int fd, byte[] buf, IntPtr size);
        [DllImport("libc", SetLastError = true)] private static extern int open(string path, int flags);
        [DllImport("libc", SetLastError = true)] private static extern int close(int fd);
        [DllImport("libc", SetLastError = true)] private static extern int tcgetattr(int fd, byte[] termios);
        [DllImport("libc")] private static extern void cfmakeraw(byte[] termios);
        [DllImport("libc", SetLastError = true)] private static extern int tcsetattr(int fd, int actions, byte[] termios);
        [DllImport("libc", SetLastError = true)] private static extern int poll(ref PollFd fds, IntPtr nfds, int timeout);
        [DllImport("libc", SetLastError = true)] private static extern IntPtr read(int fd, byte[] buf, IntPtr count);
        [DllImport("libc", SetLastError = true)] private static extern IntPtr write(int fd, byte[] buf, IntPtr count);

        private readonly int master;
        private readonly int terminal; // kept open so that the device end never sees a hang-up
        private volatile bool closed;

        private PtyStream(int master, int terminal)
        {
            this.master = master;
            this.terminal = terminal;
        }

        public static PtyStream Open(string link)
        {
            int master = posix_openpt(O_RDWR | O_NOCTTY);
            if (master < 0 || grantpt(master) != 0 || unlockpt(master) != 0)
                throw new IOException("no pseudo-terminal: errno " + Marshal.GetLastWin32Error());
            byte[] name = new byte[128];
            ptsname_r(master, name, (IntPtr)name.Length);
            string path = Encoding.ASCII.GetString(name, 0, Array.IndexOf(name, (byte)0));
            int terminal = open(path, O_RDWR | O_NOCTTY);
            byte[] termios = new byte[128];
            tcgetattr(terminal, termios);
            cfmakeraw(termios);
            tcsetattr(terminal, TCSANOW, termios);
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(link)));
            File.Delete(link);
            File.CreateSymbolicLink(link, path);
            return new PtyStream(master, terminal);
        }

        /// <summary>
        /// Polls with a 100 ms timeout instead of blocking in read, so once Dispose sets closed, a
        /// pending Read returns 0, which Relay's ReadAll takes as the end of the line.
        /// </summary>
        public override int Read(byte[] buffer, int offset, int count)
        {
            PollFd fds = new PollFd { fd = master, events = POLLIN };
            while (!closed)
            {
                if (poll(ref fds, (IntPtr)1, 100) <= 0 || (fds.revents & POLLIN) == 0)
                    continue;
                byte[] bytes = new byte[count];
                int n = (int)read(master, bytes, (IntPtr)count);
                if (n > 0)
                {
                    Array.Copy(bytes, 0, buffer, offset, n);
                    return n;
                }
            }
            return 0;
        }

        public override void Write(byte[] buffer, int offset, int count)
        {
            byte[] bytes = new byte[count];
            Array.Copy(buffer, offset, bytes, 0, count);
            if ((int)write(master, bytes, (IntPtr)count) != count)
                throw new IOException("write to the pseudo-terminal failed");
        }

        protected override void Dispose(bool disposing)
        {
            if (!closed)
            {
                closed = true;
                close(terminal);
                close(master);
            }
            base.Dispose(disposing);
        }

        public override bool CanRead => true;
        public override bool CanSeek => false;
        public override bool CanWrite => true;
        public override long Length => throw new NotSupportedException();
        public override long Position { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
        /// <summary>
        /// Empty because Write hands every byte to the pseudo-terminal at once, so nothing is
        /// buffered to flush.
        /// </summary>
        public override void Flush() { }
        public override long Seek(long offset, SeekOrigin origin) => throw new NotSupportedException();
        public override void SetLength(long value) => throw new NotSupportedException();
    }
}
