/*
 * Patient screen code-behind that refreshes PatientVM bindings when loaded and hands navigation to
 * the main window.
 */
using System.Windows;
using System.Windows.Controls;
using ForcePlatform.ViewModel;

namespace ForcePlatform.View
{
    public partial class PatientView : System.Windows.Controls.UserControl
    {
        private MainWindow mainWindow;

        public PatientView(MainWindow mainWindow)
        {
            InitializeComponent();
            this.mainWindow = mainWindow;


        }


        /// <summary>
        /// Only asks the main window to show the test view; nothing is written here.
        /// </summary>
        private void buttonSavePatient_Click(object sender, RoutedEventArgs e)
        {
            mainWindow.showTestView();
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // This code will be executed when the UserControl has finished loading
            PatientVM vm = this.DataContext as PatientVM;
            if (vm != null)
            {
                vm.TriggerAllProperties();
            }
        }
    }
}
