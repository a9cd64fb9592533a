/*
 * Lets the user choose and open the studies and algorithms folders and request a license, writing
 * each result into the SettingsVM held in DataContext. Folder choices use the Windows Forms folder
 * dialog and folders open in Windows Explorer. The license request is awaited, so the UI stays
 * responsive while it runs.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using ForcePlatform.Controls;
using ForcePlatform.Utils;
using ForcePlatform.ViewModel;
using MessageBox = System.Windows.MessageBox;
using UserControl = System.Windows.Controls.UserControl;

namespace ForcePlatform.View
{
    public partial class SettingsView : UserControl
    {
        public SettingsView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Opens the dialog at the current studies folder. The view model changes only when the
        /// user confirms with OK, and nothing happens when DataContext is not a SettingsVM.
        /// </summary>
        private void buttonSelectFolder_Click(object sender, RoutedEventArgs e)
        {
            SettingsVM vm = this.DataContext as SettingsVM;
            if (vm != null)
            {
                System.Windows.Forms.FolderBrowserDialog dialog = new System.Windows.Forms.FolderBrowserDialog();
                dialog.SelectedPath = vm.StudiesFolder;
                dialog.Description = "Select the folder to save the files";
                dialog.ShowNewFolderButton = true;

                if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    vm.StudiesFolder = dialog.SelectedPath;
                }
            }
        }

        /// <summary>
        /// Same flow as the studies folder, applied to the algorithms folder.
        /// </summary>
        private void buttonSelectAlgorithmsFolder_Click(object sender, RoutedEventArgs e)
        {
            SettingsVM vm = this.DataContext as SettingsVM;
            if (vm != null)
            {
                System.Windows.Forms.FolderBrowserDialog dialog = new System.Windows.Forms.FolderBrowserDialog();
                dialog.SelectedPath = vm.AlgorithmsFolder;
                dialog.Description = "Select the folder of algorithms";
                dialog.ShowNewFolderButton = true;

                if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    vm.AlgorithmsFolder = dialog.SelectedPath;
                }
            }
        }

        /// <summary>
        /// Launches Explorer only for a non-empty path to a folder that exists. A missing view
        /// model, an empty path and an absent folder all show the same error.
        /// </summary>
        private void buttonOpenFolder_Click(object sender, RoutedEventArgs e)
        {
            SettingsVM vm = this.DataContext as SettingsVM;
            if (vm != null && !string.IsNullOrEmpty(vm.StudiesFolder) && Directory.Exists(vm.StudiesFolder))
            {
                // Abrir la carpeta con el explorador de archivos predeterminado
                Process.Start("explorer.exe", vm.StudiesFolder);
            }
            else
            {
                MessageBox.Show("The selected folder does not exist.", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        /// <summary>
        /// Asks for the license name in a dialog owned by this window, then awaits the request.
        /// Errors reported by the request arrive through the callback and are shown as message
        /// boxes.
        /// </summary>
        private async void getLicenseButton_Click(object sender, RoutedEventArgs e)
        {
            InputDialog dialog = new InputDialog("Licencia");
            dialog.Owner = Window.GetWindow(this);

            if (dialog.ShowDialog() == true)
            {
                string response = await License.RequestLicenseAsync(dialog.ResponseText, message =>
                {
                    MessageBox.Show(message, "Error al solicitar licencia", MessageBoxButton.OK, MessageBoxImage.Error);
                });
                // Only a non-empty response is saved, and only then is the entered name stored as
                // the license user.
                if (response != "")
                {
                    License.SaveLicense(response);
                    SettingsVM vm = this.DataContext as SettingsVM;
                    if (vm != null)
                    {
                        vm.LicenseUsername = dialog.ResponseText;
                    }
                }
            }
        }

        /// <summary>
        /// Applies the same existence check as the studies folder, to the algorithms folder.
        /// </summary>
        private void buttonOpenAlgorithmsFolder_Click(object sender, RoutedEventArgs e)
        {
            SettingsVM vm = this.DataContext as SettingsVM;
            if (vm != null && !string.IsNullOrEmpty(vm.AlgorithmsFolder) && Directory.Exists(vm.AlgorithmsFolder))
            {
                // Abrir la carpeta con el explorador de archivos predeterminado
                Process.Start("explorer.exe", vm.AlgorithmsFolder);
            }
            else
            {
                MessageBox.Show("The selected folder does not exist.", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }
    }
}
