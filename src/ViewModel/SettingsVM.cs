/*
 * Binds the settings screen to the static SettingsManager, reading and writing device type, serial
 * port, folders, option lists and license user name there directly. Each option list is edited as
 * one multi-line string and split back into entries when set. License status text, colour and
 * button visibility are recomputed from License.IsLicenseValid on every read. NewLicense requests
 * a license asynchronously, saves it and refreshes the status bindings. A lazily created command
 * opens a fixed web address through the shell.
 */
using ForcePlatform.Managers;
using ForcePlatform.Utilities;
using ForcePlatform.Utils;
using System;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO.Ports;
using System.Windows;
using System.Windows.Input;
using static ForcePlatform.Devices.DeviceFactory;

namespace ForcePlatform.ViewModel
{
    class SettingsVM : ViewModelBase
    {
        /// <summary>
        /// Device choices are the names of the DEVICE_TYPES enum members.
        /// </summary>
        public ObservableCollection<string> Availabledevices { get; } = new ObservableCollection<string>(Enum.GetNames(typeof(DEVICE_TYPES)));
        /// <summary>
        /// The port list is captured once, when the view model is created; ports attached later do
        /// not appear.
        /// </summary>
        public ObservableCollection<string> AvailablePorts { get; } = new ObservableCollection<string>(SerialPort.GetPortNames());
        private RelayCommand? openWebsiteCommand;

        public SettingsVM()
        {

        }

        /// <summary>
        /// DeviceType and Port setters write straight through without raising change notifications.
        /// </summary>
        public string DeviceType
        {
            get => SettingsManager.DeviceType;
            set
            {
                SettingsManager.DeviceType = value;
            }
        }

        public string Port
        {
            get => SettingsManager.Port;
            set
            {
                SettingsManager.Port = value;
            }
        }

        public string StudiesFolder
        {
            get => SettingsManager.StudiesFolder;
            set 
            { 
                SettingsManager.StudiesFolder = value;
                OnPropertyChanged("StudiesFolder");
            }
        }
        public string AlgorithmsFolder
        {
            get => SettingsManager.AlgorithmsFolder;
            set
            {
                SettingsManager.AlgorithmsFolder = value;
                OnPropertyChanged("AlgorithmsFolder");
            }
        }

        /// <summary>
        /// The text is split on Environment.NewLine with empty entries removed, so blank lines
        /// vanish: lines "a", "", "b" become two options.
        /// </summary>
        public string OptionsStatic
        {
            get => string.Join(Environment.NewLine, SettingsManager.OptionsStatic);
            set
            {
                SettingsManager.OptionsStatic = value.Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);
                OnPropertyChanged("OptionsStatic");
            }
        }

        public string OptionsDynamic
        {
            get => string.Join(Environment.NewLine, SettingsManager.OptionsDynamic);
            set
            {
                SettingsManager.OptionsDynamic = value.Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);
                OnPropertyChanged("OptionsDynamic");
            }
        }

        public string OptionsGesture
        {
            get => string.Join(Environment.NewLine, SettingsManager.OptionsGesture);
            set
            {
                SettingsManager.OptionsGesture = value.Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);
                OnPropertyChanged("OptionsGesture");
            }
        }

        /// <summary>
        /// Changing the user name also notifies status and button visibility, since both are
        /// computed from it.
        /// </summary>
        public string LicenseUsername
        {
            get => SettingsManager.LicenseUsername;
            set
            {
                SettingsManager.LicenseUsername = value;
                OnPropertyChanged("LicenseUsername");
                OnPropertyChanged("LicenseStatus");
                OnPropertyChanged("LicenseButtonVisibility");
            }
        }

        /// <summary>
        /// Computed on each read, with no license state cached in this class.
        /// </summary>
        public string LicenseStatus
        {
            get => !License.IsLicenseValid(SettingsManager.LicenseUsername) ? "Sin licencia" : "Licencia válida";
        }

        public string LicenseColor
        {
            get => !License.IsLicenseValid(SettingsManager.LicenseUsername) ? "#DBDBDB": "#5EC531";
        }

        public string LicenseButtonVisibility
        {
            get => !License.IsLicenseValid(SettingsManager.LicenseUsername) ? "Visible" : "Hidden";
        }
      
        /// <summary>
        /// Starts the request without awaiting it, and request errors go to the callback as a
        /// message box. The continuation saves a non-empty result and notifies status and button
        /// visibility; a null or empty result changes nothing.
        /// </summary>
        public void NewLicense()
        {
          License.RequestLicenseAsync(SettingsManager.LicenseUsername, error => MessageBox.Show(error, "Error al solicitar licencia", MessageBoxButton.OK, MessageBoxImage.Error)).ContinueWith(task =>
            {
                if (!String.IsNullOrEmpty(task.Result))
                {
                    License.SaveLicense(task.Result);
                    this.OnPropertyChanged("LicenseStatus");
                    this.OnPropertyChanged("LicenseButtonVisibility");
                }
            });
        }

        /// <summary>
        /// Created on first access and reused after that.
        /// </summary>
        public ICommand OpenWebsiteCommand {
            get{
                return openWebsiteCommand ?? (openWebsiteCommand = new RelayCommand(OpenWebsite));
            }
        }

        /// <summary>
        /// UseShellExecute hands the address to the system's default handler, and any exception
        /// from starting it is caught without being shown.
        /// </summary>
        private void OpenWebsite(object commandParameter)
        {
            try
            {
                ProcessStartInfo startInfo = new ProcessStartInfo
                {
                    FileName = "https://daldetec.example",
                    UseShellExecute = true
                };
                Process.Start(startInfo);
            }
            catch (Exception ex)
            {
                // Manejo de errores
            }
        }

    }
}
