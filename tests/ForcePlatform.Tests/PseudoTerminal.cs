using System.Runtime.InteropServices;
using Microsoft.Win32.SafeHandles;

namespace ForcePlatform.Tests;

/// <summary>
/// A pseudo-terminal pair from openpty: the program opens SlaveName as its serial port, and the
/// test plays the device on the master side.
/// </summary>
sealed class PseudoTerminal : IDisposable
{
    [DllImport("libc", SetLastError = true)]
    private static extern int openpty(out int master, out int slave, IntPtr name, IntPtr termios, IntPtr winsize);

    [DllImport("libc")]
    private static extern IntPtr ptsname(int fd);

    [DllImport("libc")]
    private static extern int close(int fd);

    private readonly int slave;
    private readonly FileStream master;

    public string SlaveName { get; }

    public PseudoTerminal()
    {
        Assert.Equal(0, openpty(out int masterFd, out slave, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero));
        SlaveName = Marshal.PtrToStringAnsi(ptsname(masterFd))!;
        master = new FileStream(new SafeFileHandle(masterFd, true), FileAccess.ReadWrite, 1);
    }

    public void Write(byte[] bytes)
    {
        master.Write(bytes);
        master.Flush();
    }

    /// <summary>Reads exactly count bytes from what the program sent, failing after five seconds.</summary>
    public string ReadText(int count)
    {
        Task<byte[]> read = Task.Run(() =>
        {
            byte[] buffer = new byte[count];
            master.ReadExactly(buffer);
            return buffer;
        });
        Assert.True(read.Wait(TimeSpan.FromSeconds(5)), "the program sent nothing");
        return System.Text.Encoding.ASCII.GetString(read.Result);
    }

    public void Dispose()
    {
        master.Dispose();
        close(slave);
    }
}
