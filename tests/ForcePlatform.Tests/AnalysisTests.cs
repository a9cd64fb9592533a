using ForcePlatform.Models;
using ForcePlatform.Serializers;
using System.Diagnostics;
using System.Text.Json;

namespace ForcePlatform.Tests;

public class AnalysisTests
{
    [Fact]
    public void TheExampleAlgorithmGivesTheCentreOfPressureOfEachFrame()
    {
        DateTime start = DateTime.Now;
        StudyModel study = new StudyModel();
        study.Platform.Frames.Add(TestSupport.Frame(start, (10, 20, 100)));
        study.Platform.Frames.Add(TestSupport.Frame(start.AddMilliseconds(50), (30, 40, 100), (50, 60, 300)));
        study.Platform.Frames.Add(TestSupport.Frame(start.AddMilliseconds(100)));

        // As AnalysisView sends the study to the algorithm.
        JsonSerializerOptions options = new();
        options.Converters.Add(new Double2DArrayToStringConverter(study.Platform.Rows, study.Platform.Columns));
        ProcessStartInfo algorithm = new("python", ["center_of_pressure.py"])
        {
            WorkingDirectory = TestSupport.RepoPath("Algorithms"),
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
            RedirectStandardError = true,
        };
        using Process process = Process.Start(algorithm)!;
        using (StreamWriter stdin = process.StandardInput)
            stdin.Write(JsonSerializer.Serialize(study, options));
        string response = process.StandardOutput.ReadToEnd();
        string errors = process.StandardError.ReadToEnd();
        process.WaitForExit();
        Assert.True(process.ExitCode == 0, errors);

        ResultModel result = JsonSerializer.Deserialize<ResultModel>(response)!;
        PointDataModel centre = Assert.Single(result.Result.PointData);
        Assert.Equal(3, centre.Values.Count);
        Assert.Equal((20.0, 10.0, 100), (centre.Values[0].C, centre.Values[0].R, centre.Values[0].I));
        Assert.Equal((55.0, 45.0, 400), (centre.Values[1].C, centre.Values[1].R, centre.Values[1].I));
        Assert.Equal((null, null, 0), (centre.Values[2].C, centre.Values[2].R, centre.Values[2].I));
        Assert.Equal([37.5, 27.5], centre.Global);
        Assert.Equal(3, result.Result.Statistics["Frames"]);
        Assert.Equal(study.ID.ToString(), result.StudyID);
    }
}
