/*
 * Saves studies as JSON files in the studies folder and reads them back. The file name is made
 * of the start time, the patient's last and first name and the Duration, so a cut study (a new
 * Duration) gets a new file while a rotated or centred one overwrites its own.
 */
using ForcePlatform.Managers;
using ForcePlatform.Models;
using System.IO;
using System.Text.Json;

namespace ForcePlatform.Serializers
{
    public class TestJsonSerializer
    {
        /// <summary>
        /// Writes the study into the studies folder, created when missing, and sets its FilePath.
        /// </summary>
        public void Serialize(StudyModel test)
        {
            string folder = SettingsManager.StudiesFolder;
            Directory.CreateDirectory(folder);

            string name = $"{test.StartTime:yyyyMMdd_HHmmss}_{test.Patient.LastName}_{test.Patient.FirstName}_{(int)test.Duration}.json";
            string path = Path.Combine(folder, name);
            File.WriteAllText(path, JsonSerializer.Serialize(test, Options(test.Platform.Rows, test.Platform.Columns)));
            test.FilePath = path;
        }

        /// <summary>
        /// Reads the study saved at path; its frames have the size of a new PlatformModel.
        /// </summary>
        public StudyModel Deserialize(string path)
        {
            PlatformModel platform = new PlatformModel();
            StudyModel? test = JsonSerializer.Deserialize<StudyModel>(File.ReadAllText(path), Options(platform.Rows, platform.Columns));
            if (test == null)
                throw new JsonException("El archivo no contiene un estudio: " + path);

            test.FilePath = path;
            return test;
        }

        private static JsonSerializerOptions Options(int rows, int columns)
        {
            JsonSerializerOptions options = new JsonSerializerOptions();
            options.Converters.Add(new Double2DArrayToStringConverter(rows, columns));
            return options;
        }
    }
}
