using ForcePlatform.Models;

// Helpers shared by the tests. The settings are one user file for the whole process, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ForcePlatform.Tests;

static class TestSupport
{
    /// <summary>Polls until the condition holds, failing after five seconds.</summary>
    public static void WaitUntil(Func<bool> condition)
    {
        DateTime limit = DateTime.Now.AddSeconds(5);
        while (!condition())
        {
            Assert.True(DateTime.Now < limit, "timed out waiting");
            Thread.Sleep(10);
        }
    }

    /// <summary>A new empty folder under the system's temporary folder.</summary>
    public static string TempFolder()
    {
        string folder = Path.Combine(Path.GetTempPath(), "ForcePlatform.Tests", Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(folder);
        return folder;
    }

    /// <summary>A path under the repository's root folder, found above the test's output folder.</summary>
    public static string RepoPath(string relative)
    {
        DirectoryInfo? folder = new DirectoryInfo(AppContext.BaseDirectory);
        while (folder != null && !Directory.Exists(Path.Combine(folder.FullName, "stubs")))
            folder = folder.Parent;
        return Path.Combine(folder!.FullName, relative);
    }

    /// <summary>A 96 x 96 frame that is zero but for the given cells.</summary>
    public static FrameModel Frame(DateTime time, params (int Row, int Column, ushort Value)[] cells)
    {
        FrameModel frame = new FrameModel { Data = new ushort[96, 96], TimeStamp = time };
        foreach (var cell in cells)
            frame.Data[cell.Row, cell.Column] = cell.Value;
        return frame;
    }
}
