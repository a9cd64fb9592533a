/*
 * Checks StudiesVM.LoadFiles: the studies folder exists once it has run. Only .json studies are
 * listed, newest write time first, ten to a page. The current page moves back when deletions
 * remove pages.
 */
using ForcePlatform.Managers;
using ForcePlatform.ViewModel;

namespace ForcePlatform.Tests;

public class StudiesListTests
{
    [Fact]
    public void StudiesAreListedNewestFirstInPagesThatFollowTheFolder()
    {
        string folder = Path.Combine(TestSupport.TempFolder(), "Studies");
        SettingsManager.StudiesFolder = folder;
        StudiesVM studies = new StudiesVM();
        studies.LoadFiles();
        Assert.True(Directory.Exists(folder));
        // An empty folder still counts as one page.
        Assert.Equal(1, studies.TotalPages);
        Assert.Empty(studies.Files);

        DateTime oldest = new DateTime(2026, 1, 1);
        for (int day = 0; day < 12; day++)
        {
            string path = Path.Combine(folder, $"study{day:D2}.json");
            File.WriteAllText(path, "{}");
            File.SetLastWriteTime(path, oldest.AddDays(day));
        }
        // notes.txt must be skipped, since the twelve studies alone give pages of ten and two.
        File.WriteAllText(Path.Combine(folder, "notes.txt"), "");

        studies.LoadFiles();
        Assert.Equal(2, studies.TotalPages);
        // Page one holds days 11 down to 2, named without the .json extension.
        Assert.Equal(Enumerable.Range(2, 10).Reverse().Select(day => $"study{day:D2}"), studies.Files.Select(file => file.Name));
        studies.CurrentPage = 2;
        Assert.Equal(["study01", "study00"], studies.Files.Select(file => file.Name));

        // Two studies deleted: one page is left, and the view goes back to it.
        File.Delete(Path.Combine(folder, "study00.json"));
        File.Delete(Path.Combine(folder, "study05.json"));
        // Ten studies remain, which is exactly one page, so page 2 is gone and CurrentPage falls
        // back to 1.
        studies.LoadFiles();
        Assert.Equal(1, studies.TotalPages);
        Assert.Equal(1, studies.CurrentPage);
        Assert.Equal(10, studies.Files.Count);
        Assert.DoesNotContain(studies.Files, file => file.Name == "study05");
    }
}
