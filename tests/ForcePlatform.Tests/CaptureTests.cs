using ForcePlatform.Managers;
using ForcePlatform.Models;

namespace ForcePlatform.Tests;

public class CaptureTests
{
    [Fact]
    public void SimulatorFramesAreShownWhileCapturingAndKeptOnlyWhileRecording()
    {
        SettingsManager.DeviceType = "Simulator";
        TestManager manager = new TestManager();
        int shown = 0;
        FrameModel? lastShown = null;
        manager.DataManager.NewFrameEvent += frame => { lastShown = frame; Interlocked.Increment(ref shown); };

        Assert.True(manager.NewTest());
        Assert.Equal(TestManager.TestMode.Capturing, manager.Mode);
        Assert.Equal("Simulator", manager.Test.Platform.DeviceName);
        TestSupport.WaitUntil(() => shown >= 3);
        Assert.Equal(96, lastShown!.Data.GetLength(0));
        Assert.Equal(96, lastShown.Data.GetLength(1));
        Assert.Null(manager.GetFrame(0));

        manager.Start();
        Assert.Equal(TestManager.TestMode.Recording, manager.Mode);
        TestSupport.WaitUntil(() => manager.GetFrame(3) != null);
        manager.Stop();

        Assert.Equal(TestManager.TestMode.Ready, manager.Mode);
        List<FrameModel> frames = manager.Test.Platform.Frames;
        int recorded = frames.Count;
        Assert.Equal((int)(frames[^1].TimeStamp - frames[0].TimeStamp).TotalMilliseconds, manager.Test.Duration);
        Assert.True(manager.Test.Duration > 0);
        Assert.Same(frames[0], manager.GetFrame(0));
        Assert.Null(manager.GetFrame(recorded));
        Assert.Null(manager.GetFrame(-1));

        Thread.Sleep(200);
        Assert.Equal(recorded, frames.Count);
    }
}
