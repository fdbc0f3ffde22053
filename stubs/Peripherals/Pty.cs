// Part of the stand-in for the tracker's modem and GPS receiver: a pseudo-terminal whose slave is
// linked as COM1 or COM2 in the working folder, where the program's SerialPort opens it.
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using Microsoft.Win32.SafeHandles;

class Pty
{
    const int O_RDWR = 2, O_NOCTTY = 0x100;
    const short POLLOUT = 4, POLLHUP = 0x10;

    struct PollFd
    {
        public int fd;
        public short events;
        public short revents;
    }

    [DllImport("libc", SetLastError = true)] static extern int posix_openpt(int flags);
    [DllImport("libc", SetLastError = true)] static extern int grantpt(int fd);
    [DllImport("libc", SetLastError = true)] static extern int unlockpt(int fd);
    [DllImport("libc")] static extern IntPtr ptsname(int fd);
    [DllImport("libc", SetLastError = true)] static extern int open(string path, int flags);
    [DllImport("libc")] static extern int close(int fd);
    [DllImport("libc")] static extern int poll(ref PollFd fds, ulong count, int timeout);

    readonly int master;
    readonly FileStream stream;

    public Pty(string name)
    {
        master = posix_openpt(O_RDWR | O_NOCTTY);
        if (master < 0 || grantpt(master) != 0 || unlockpt(master) != 0)
            throw new IOException("no pseudo-terminal: errno " + Marshal.GetLastWin32Error());
        string slave = Marshal.PtrToStringAnsi(ptsname(master));
        File.Delete(name);
        File.CreateSymbolicLink(name, slave);
        // Opened and closed once, so that poll() reports POLLHUP while the program has it closed.
        close(open(slave, O_RDWR | O_NOCTTY));
        stream = new FileStream(new SafeFileHandle((IntPtr)master, true), FileAccess.ReadWrite, 0);
    }

    public bool SlaveOpen
    {
        get
        {
            var fds = new PollFd { fd = master, events = POLLOUT };
            poll(ref fds, 1, 0);
            return (fds.revents & POLLHUP) == 0;
        }
    }

    // A read fails while the program has the port closed: that is waited out.
    public int ReadByte()
    {
        while (true)
        {
            try
            {
                int b = stream.ReadByte();
                if (b >= 0) return b;
            }
            catch (IOException) { }
            Thread.Sleep(100);
        }
    }

    // Like a real line, nothing is kept for a closed port.
    public void Write(string text)
    {
        if (!SlaveOpen) return;
        byte[] bytes = Encoding.UTF8.GetBytes(text);
        stream.Write(bytes, 0, bytes.Length);
    }
}
