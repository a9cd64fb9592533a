using ForcePlatform.Managers;
using ForcePlatform.Models;
using ForcePlatform.Utilities;
using System.Linq;

namespace ForcePlatform.ViewModel
{
#nullable disable
    public class TestVM : ViewModelPlay
    {
        public TestVM()
        {
            // A new, renewed or loaded study brings its own type and tag.
            App.TestManager.OnModeChange += (sender, e) => this.TriggerAllProperties();
            App.TestManager.OnFrameNumberChange += (sender, e) => OnPropertyChanged("Time");
        }

        public string[] TestTypes
        {
            get => TestStrings.TestType;
        }

        public int SelectedTestType
        {
            get => (int)App.TestManager.Test.Type;
            set
            {
                App.TestManager.Test.Type = (TestType)value;
                OnPropertyChanged("SelectedTestType");
                OnPropertyChanged("Evaluations");
            }
        }

        /// <summary>
        /// The evaluations configured for the study's test type.
        /// </summary>
        public string[] Evaluations
        {
            get
            {
                switch (App.TestManager.Test.Type)
                {
                    case TestType.Dynamic:
                        return SettingsManager.OptionsDynamic;
                    case TestType.Gesture:
                        return SettingsManager.OptionsGesture;
                    default:
                        return SettingsManager.OptionsStatic;
                }
            }
        }

        /// <summary>
        /// The study's tag: Tags holds the chosen evaluation alone.
        /// </summary>
        public string SelectedEvaluation
        {
            get => App.TestManager.Test.Tags.FirstOrDefault();
            set
            {
                App.TestManager.Test.Tags.Clear();
                if (value != null)
                    App.TestManager.Test.Tags.Add(value);
                OnPropertyChanged("SelectedEvaluation");
            }
        }

        public string Time
        {
            get => FrameTime(FrameNumber);
        }
    }
#nullable restore
}
