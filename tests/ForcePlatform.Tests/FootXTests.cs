using ForcePlatform.Devices;
using ForcePlatform.Models;
using System.Collections.Concurrent;

namespace ForcePlatform.Tests;

public class FootXTests
{
    /// <summary>One block on the wire: DC DC, the column number from 1, 64 readings (or none for an empty block), CD CD.</summary>
    private static IEnumerable<byte> Block(int wire, ushort[]? readings)
    {
        yield return 0xDC; yield return 0xDC;
        yield return (byte)wire; yield return (byte)(wire >> 8);
        foreach (ushort reading in readings ?? [])
        {
            yield return (byte)reading; yield return (byte)(reading >> 8);
        }
        yield return 0xCD; yield return 0xCD;
    }

    private static ushort[] Readings(int wire) =>
        Enumerable.Range(0, 64).Select(k => (ushort)(wire == 14 && k == 0 ? 205 : (wire * 7 + k * 3) % 1000)).ToArray();

    /// <summary>The frame's bytes, and the grid it must decode to: tile row nCol % 12, tile column nCol / 12.</summary>
    private static (byte[] Bytes, ushort[,] Expected) Frame(IEnumerable<int> wires, IEnumerable<int> emptyWires)
    {
        List<byte> bytes = [0xFE, 0xFE];
        ushort[,] expected = new ushort[96, 96];
        foreach (int wire in emptyWires)
            bytes.AddRange(Block(wire, null));
        foreach (int wire in wires)
        {
            ushort[] readings = Readings(wire);
            bytes.AddRange(Block(wire, readings));
            int nCol = wire - 1;
            for (int k = 0; k < 64; k++)
                expected[nCol % 12 * 8 + k / 8, nCol / 12 * 8 + k % 8] = readings[k] < 10 ? (ushort)0 : readings[k];
        }
        bytes.AddRange([0xEF, 0xEF]);
        return (bytes.ToArray(), expected);
    }

    [Fact]
    public void FramesFromTheMatAreDecodedIntoTheirCells()
    {
        using PseudoTerminal terminal = new PseudoTerminal();
        DeviceFootX device = new DeviceFootX(terminal.SlaveName);
        ConcurrentBag<FrameModel> frames = [];
        device.NewFrameEvent += frames.Add;

        Assert.True(device.Start());
        Assert.Equal("RECORD", terminal.ReadText(6));

        // A frame whose end marker is split between two reads; every column, wire 14 opening with 205 (0xCD in its low
        // byte); then a frame with an empty block before its data.
        var split = Frame(Enumerable.Range(1, 8), []);
        var full = Frame(Enumerable.Range(1, 144), []);
        var sparse = Frame([3, 140], [2]);
        // Over the port's read threshold, so a read ends after the marker's first byte.
        terminal.Write(split.Bytes[..^1]);
        Thread.Sleep(500);
        // The trailing bytes stand for the stream going on, so the port reaches its read threshold after the last frame.
        terminal.Write([split.Bytes[^1], .. full.Bytes, .. sparse.Bytes, .. new byte[1200]]);
        TestSupport.WaitUntil(() => frames.Count >= 3);

        ushort[][] received = frames.Select(frame => frame.Data.Cast<ushort>().ToArray()).ToArray();
        Assert.Contains(split.Expected.Cast<ushort>().ToArray(), received);
        Assert.Contains(full.Expected.Cast<ushort>().ToArray(), received);
        Assert.Contains(sparse.Expected.Cast<ushort>().ToArray(), received);
        Assert.Equal(205, full.Expected[8, 8]);
        Assert.Equal(0, full.Expected[0, 0]);

        Assert.True(device.Stop());
        Assert.Equal("STOP", terminal.ReadText(4));
    }
}
