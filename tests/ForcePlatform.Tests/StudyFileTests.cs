/*
 * Saves a StudyModel with TestJsonSerializer, reopens it, and compares its frames, timestamps,
 * patient data, type, tags and ID. The file name is made from the start time, last name, first
 * name and Duration. Saving again with the same Duration therefore keeps the path. A new Duration
 * writes a new file and leaves the old one in place.
 */
using ForcePlatform.Managers;
using ForcePlatform.Models;
using ForcePlatform.Serializers;

namespace ForcePlatform.Tests;

public class StudyFileTests
{
    [Fact]
    public void ASavedStudyReopensWithItsFramesPatientTypeAndTag()
    {
        string folder = Path.Combine(TestSupport.TempFolder(), "Studies");
        SettingsManager.StudiesFolder = folder;
        DateTime start = new DateTime(2026, 12, 18, 10, 15, 0);
        StudyModel study = new StudyModel { StartTime = start, Duration = 5230, Type = TestType.Dynamic, Tags = ["Salto"] };
        study.Patient.FirstName = "Ana";
        study.Patient.LastName = "Perez";
        study.PatientInformation.Weight = 61.5m;
        study.PatientInformation.LeftFoot.Lenght = 24.2m;
        study.PatientInformation.Notes = "Apoyo pronador";
        // Cells at opposite corners of the 96 x 96 grid, one holding 1023, check that the full
        // range of rows, columns and values survives.
        study.Platform.Frames.Add(TestSupport.Frame(start.AddMilliseconds(7), (0, 95, 1023), (95, 0, 12)));
        study.Platform.Frames.Add(TestSupport.Frame(start.AddMilliseconds(5237), (48, 47, 300)));
        TestJsonSerializer serializer = new TestJsonSerializer();

        serializer.Serialize(study);
        // 20261218_101500 is the start time, followed by the last name, the first name and the
        // Duration 5230.
        string path = Path.Combine(folder, "20261218_101500_Perez_Ana_5230.json");
        Assert.Equal(path, study.FilePath);
        StudyModel reopened = serializer.Deserialize(path);

        Assert.Equal(path, reopened.FilePath);
        Assert.Equal(2, reopened.Platform.Frames.Count);
        for (int f = 0; f < 2; f++)
        {
            Assert.Equal(study.Platform.Frames[f].Data, reopened.Platform.Frames[f].Data);
            Assert.Equal(study.Platform.Frames[f].TimeStamp, reopened.Platform.Frames[f].TimeStamp);
        }
        Assert.Equal(1023, reopened.Platform.Frames[0].Data[0, 95]);
        Assert.Equal(("Ana", "Perez"), (reopened.Patient.FirstName, reopened.Patient.LastName));
        Assert.Equal(61.5m, reopened.PatientInformation.Weight);
        Assert.Equal(24.2m, reopened.PatientInformation.LeftFoot.Lenght);
        Assert.Equal("Apoyo pronador", reopened.PatientInformation.Notes);
        Assert.Equal(TestType.Dynamic, reopened.Type);
        Assert.Equal(["Salto"], reopened.Tags);
        Assert.Equal(study.ID, reopened.ID);

        // A rotated or centred study keeps its Duration and overwrites its file; a cut one gets a new file.
        serializer.Serialize(reopened);
        Assert.Equal(path, reopened.FilePath);
        reopened.Duration = 4000;
        serializer.Serialize(reopened);
        Assert.Equal(Path.Combine(folder, "20261218_101500_Perez_Ana_4000.json"), reopened.FilePath);
        // The 5230 file is not removed, so the folder holds both the old file and the new one.
        Assert.Equal(2, Directory.GetFiles(folder).Length);
    }
}
