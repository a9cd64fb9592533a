/*
 * Checks two SettingsManager rules: an empty studies folder becomes the Studies folder one level
 * above the program's folder and is stored in the user settings, and option lists read back in
 * order.
 */
using ForcePlatform.Managers;

namespace ForcePlatform.Tests;

public class SettingsTests
{
    [Fact]
    public void AnEmptyStudiesFolderBecomesTheStudiesFolderBesideTheProgram()
    {
        SettingsManager.StudiesFolder = "";

        string expected = Path.GetFullPath(Path.Combine(AppContext.BaseDirectory, "..", "Studies"));
        Assert.Equal(expected, SettingsManager.StudiesFolder);
        Assert.Equal(expected, Properties.Settings.Default.StudiesFolder);
    }

    [Fact]
    public void OptionListsRoundTrip()
    {
        SettingsManager.OptionsGesture = ["Salto", "Sentadilla", "Carrera"];

        Assert.Equal(["Salto", "Sentadilla", "Carrera"], SettingsManager.OptionsGesture);
    }
}
