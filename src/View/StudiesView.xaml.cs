/*
 * Lists saved studies through StudiesVM with paging, and opens or deletes the chosen one. Opening
 * deserializes the file into the shared test manager in loaded mode at frame 0. The main window
 * then switches to the editor or analysis view.
 */
using ForcePlatform.Serializers;
using ForcePlatform.ViewModel;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using static ForcePlatform.ViewModel.StudiesVM;
using Button = System.Windows.Controls.Button;
using FileInfo = ForcePlatform.ViewModel.StudiesVM.FileInfo;
using MessageBox = System.Windows.MessageBox;
using UserControl = System.Windows.Controls.UserControl;

namespace ForcePlatform.View
{
    public partial class StudiesView : UserControl
    {
        private MainWindow mainWindow;

        public StudiesView(MainWindow mainWindow)
        {
            InitializeComponent();
            this.mainWindow = mainWindow;
        }

        /// <summary>
        /// Refreshes the bindings and then reloads the file list each time the control is loaded.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // This code will be executed when the UserControl has finished loading
            StudiesVM vm = this.DataContext as StudiesVM;
            if (vm != null)
            {
                vm.TriggerAllProperties();
                vm.LoadFiles();
            }
        }

        /// <summary>
        /// Pages are counted from 1, and these two handlers keep CurrentPage between 1 and
        /// TotalPages.
        /// </summary>
        private void PreviousPage_Click(object sender, RoutedEventArgs e)
        {
            var vm = DataContext as StudiesVM;
            if (vm != null && vm.CurrentPage > 1)
            {
                vm.CurrentPage--;
            }
        }

        private void NextPage_Click(object sender, RoutedEventArgs e)
        {
            var vm = DataContext as StudiesVM;
            if (vm != null && vm.CurrentPage < vm.TotalPages)
            {
                vm.CurrentPage++;
            }
        }

        /// <summary>
        /// Does nothing for a null selection. The manager is reset before the deserialized test is
        /// assigned, and the frame number is set last, to 0.
        /// </summary>
        void OpenStudy(object selectedFile)
        {
            if (selectedFile != null)
            {
                var fileInfo = selectedFile as FileInfo;
                string filePath = fileInfo.FilePath;
                App.TestManager.Reset();
                var serializer = new TestJsonSerializer();
                App.TestManager.Test = serializer.Deserialize(filePath);
                App.TestManager.Mode = TestManager.TestMode.Loaded;
                App.TestManager.FrameNumber = 0;
            }
        }

        /// <summary>
        /// Both buttons and the double click show their view even when nothing is selected, and in
        /// that case the test manager keeps what it already held.
        /// </summary>
        private void buttonOpenEdit_Click(object sender, RoutedEventArgs e)
        {
            OpenStudy(dataGridStudies.SelectedItem);
            mainWindow.showEditorView();
        }

        private void buttonOpenAnalize_Click(object sender, RoutedEventArgs e)
        {
            OpenStudy(dataGridStudies.SelectedItem);
            mainWindow.showAnalysisView();
        }

        private void dataGridStudies_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            OpenStudy(dataGridStudies.SelectedItem);
            mainWindow.showAnalysisView();
        }

        /// <summary>
        /// Each row's delete button carries its FileInfo as CommandParameter. After confirmation
        /// the file is removed from disk and the list is reloaded, so the paging reflects the
        /// deletion.
        /// </summary>
        private void DeleteButton_Click(object sender, RoutedEventArgs e)
        {
            if (sender is Button button)
            {
                if (button.CommandParameter is FileInfo fileInfo)
                {
                    var res = MessageBox.Show("¿Está seguro que desea borrar el estudio?", "Borrar estudio", MessageBoxButton.YesNo, MessageBoxImage.Warning);
                    if (res == MessageBoxResult.Yes)
                    {
                        File.Delete(fileInfo.FilePath);

                        // Obtén el ViewModel del DataContext
                        var vm = DataContext as StudiesVM;
                        if (vm != null)
                        {
                            vm.LoadFiles(); // Actualiza la lista de archivos
                        }
                    }
                }
            }
        }
    }
}
