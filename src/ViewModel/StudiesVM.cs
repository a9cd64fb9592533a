using ForcePlatform.Managers;
using ForcePlatform.Utilities;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;

namespace ForcePlatform.ViewModel
{
#nullable disable
    public class StudiesVM : ViewModelBase
    {
        private const int PageSize = 10;

        private List<FileInfo> _allFiles = new List<FileInfo>();
        private int _currentPage = 1;

        /// <summary>
        /// The studies of the current page, newest first.
        /// </summary>
        public ObservableCollection<FileInfo> Files { get; } = new ObservableCollection<FileInfo>();

        public int CurrentPage
        {
            get => _currentPage;
            set
            {
                _currentPage = value;
                Files.Clear();
                foreach (FileInfo file in _allFiles.Skip((_currentPage - 1) * PageSize).Take(PageSize))
                {
                    Files.Add(file);
                }
                OnPropertyChanged("CurrentPage");
            }
        }

        public int TotalPages
        {
            get => Math.Max(1, (_allFiles.Count + PageSize - 1) / PageSize);
        }

        /// <summary>
        /// Reads the studies folder again, created when missing, and keeps the page within range.
        /// </summary>
        public void LoadFiles()
        {
            string folder = SettingsManager.StudiesFolder;
            Directory.CreateDirectory(folder);

            _allFiles = Directory.GetFiles(folder, "*.json")
                .Select(path => new FileInfo { FilePath = path, Name = Path.GetFileNameWithoutExtension(path), Date = File.GetLastWriteTime(path) })
                .OrderByDescending(file => file.Date)
                .ToList();

            CurrentPage = Math.Min(_currentPage, TotalPages);
            OnPropertyChanged("TotalPages");
        }

        public class FileInfo
        {
            public string FilePath { get; set; }
            public string Name { get; set; }
            public DateTime Date { get; set; }
        }
    }
#nullable restore
}
