/*
 * Lists the Python algorithm scripts in the configured algorithms folder and exposes the selected
 * algorithm, calculation time and result statistics for binding. When the test manager switches to
 * Loaded mode, the file list is rebuilt and every property notification is raised again. Assigning
 * Result also raises all notifications, so the Statistics text, which is computed on each read,
 * refreshes.
 */
using ForcePlatform.Managers;
using ForcePlatform.Models;
using ForcePlatform.Utilities;
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Windows;

namespace ForcePlatform.ViewModel
{
    class AnalysisVM : ViewModelPlay
    {
        private ResultModel _result;

        private ObservableCollection<FileInfo> _allFiles = new ObservableCollection<FileInfo>();

        /// <summary>
        /// Preformatted display text rather than a number, starting with a comma as its decimal
        /// separator.
        /// </summary>
        private string _calculationTime = "0,00";

        private string _selectedAlgorithm = string.Empty;

        public AnalysisVM() {
            App.TestManager.OnModeChange += (sender, e) =>
            {
                if (App.TestManager.Mode == TestManager.TestMode.Loaded)
                {
                    this.LoadFiles();
                    this.TriggerAllProperties();
                }
            };
        }

        public string CalculationTime
        {
            get => _calculationTime;
            set
            {
                _calculationTime = value;
                OnPropertyChanged("CalculationTime");

            }
        }

        public ObservableCollection<FileInfo> AlgorithmsFiles
        {
            get => _allFiles;
            set
            {
                _allFiles = value;
                OnPropertyChanged("AlgorithmsFiles");
            }
        }

        public string SelectedAlgorithm
        {
            get => _selectedAlgorithm;
            set
            {
                _selectedAlgorithm = value;
                OnPropertyChanged("SelectedAlgorithm");
            }
        }

        /// <summary>
        /// The setter raises notifications for all properties, and that is how the computed
        /// Statistics text updates.
        /// </summary>
        public ResultModel? Result
        {
            get => _result;
            set {
                _result = value;
                this.TriggerAllProperties();
            }
        }

        /// <summary>
        /// Three cases: no result gives an empty string, and an empty statistics map gives a fixed
        /// message. Otherwise each entry becomes one "key: value" line with two decimals, so a
        /// value of 3.14159 shows as 3.14 in the current culture's format.
        /// </summary>
        public string Statistics
        {
            get => Result == null ? string.Empty : Result.Result.Statistics.Count > 0 ? string.Join(Environment.NewLine, Result.Result.Statistics.Select(kv => $"{kv.Key}: {kv.Value:F2}")) : "No statistics available.";
        }

        /// <summary>
        /// Creates the folder if it is missing, then lists the *.py files in it. A folder error is
        /// shown and leaves the list empty. The bound collection is cleared and refilled in place
        /// rather than replaced, so AlgorithmsFiles keeps the same instance.
        /// </summary>
        public void LoadFiles()
        {
            string[] filesFound = Array.Empty<string>();

            // Read .py files from folder
            try
            {
                string path = SettingsManager.AlgorithmsFolder;
                Directory.CreateDirectory(path);
                filesFound = Directory.GetFiles(path, "*.py");
            }
            catch (Exception ex)
            {
                MessageBox.Show("Error loading files: " + ex.Message, "Error", MessageBoxButton.OK, MessageBoxImage.Error);
            }

            _allFiles.Clear();
            foreach (var file in filesFound)
            {
                try
                {
                    // Get the name of the file
                    string name = Path.GetFileNameWithoutExtension(file);
                    //Create and add FileInfo to collection
                    FileInfo fileInfo = new FileInfo { FilePath = file, Name = name };
                    _allFiles.Add(fileInfo);
                }
                catch (Exception ex)
                {
                    continue;
                }
            }
        }

        /// <summary>
        /// Nested struct, so inside this class the name FileInfo means this type rather than
        /// System.IO.FileInfo; Name is the file name without its extension.
        /// </summary>
        public struct FileInfo
        {
            public string FilePath { get; set; }

            public string Name { get; set; }

        }

    }

}
