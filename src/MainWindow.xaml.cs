/*
 * The main window. It creates each view once with its view model, since both subscribe to the
 * TestManager's events when they are built, and shows one view at a time.
 */
using ForcePlatform.View;
using ForcePlatform.ViewModel;
using System.Windows;

namespace ForcePlatform
{
    public partial class MainWindow : Window
    {
        private readonly TestView testView;
        private readonly PatientView patientView;
        private readonly StudiesView studiesView;
        private readonly EditorView editorView;
        private readonly AnalysisView analysisView;
        private readonly SettingsView settingsView;

        public MainWindow()
        {
            InitializeComponent();
            testView = new TestView(this) { DataContext = new TestVM() };
            patientView = new PatientView(this) { DataContext = new PatientVM() };
            studiesView = new StudiesView(this) { DataContext = new StudiesVM() };
            editorView = new EditorView(this) { DataContext = new EditorVM() };
            analysisView = new AnalysisView(this) { DataContext = new AnalysisVM() };
            settingsView = new SettingsView { DataContext = new SettingsVM() };
            showTestView();
        }

        public void showTestView()
        {
            contentView.Content = testView;
        }

        public void showPatientView()
        {
            contentView.Content = patientView;
        }

        public void showStudiesView()
        {
            contentView.Content = studiesView;
        }

        public void showEditorView()
        {
            contentView.Content = editorView;
        }

        public void showAnalysisView()
        {
            contentView.Content = analysisView;
        }

        private void buttonSettings_Click(object sender, RoutedEventArgs e)
        {
            contentView.Content = settingsView;
        }

        private void buttonTest_Click(object sender, RoutedEventArgs e)
        {
            showTestView();
        }
    }
}
