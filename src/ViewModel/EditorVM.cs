/*
 * Keeps a start and end frame selection over the loaded test's frames and derives display strings
 * from it: start time, end time, duration in frames and duration in seconds. Each frame setter
 * checks its value against the other bound, moves the inherited playback FrameNumber into the
 * range, and recomputes the derived strings. When the test manager switches to Loaded mode, the
 * selection is reset to span the whole recording.
 */
using ForcePlatform.Utilities;
using Microsoft.Win32;
using System.Linq;

namespace ForcePlatform.ViewModel
{
    public class EditorVM : ViewModelPlay
    {
        /// <summary>
        /// The setters keep start below end; both stay 0 until a test loads.
        /// </summary>
        private int _selectedEndFrame = 0;
        private int _selectedStartFrame = 0;
        private string _selectedEndTime = "0 seg";
        private string _selectedStartTime = "0 seg";
        private string _selectedDurationFrame = "0";
        private string _selectedDurationTime = "0 seg";
        public EditorVM() {
            App.TestManager.OnModeChange += (sender, e) =>
            {
                if (App.TestManager.Mode == TestManager.TestMode.Loaded)
                {
                    this.SelectedStartFrame = 0;
                    this.SelectedEndFrame = App.TestManager.Test.Platform.Frames.Count - 1;
                    this.TriggerAllProperties();
                }
            };
        }

        /// <summary>
        /// Returns the time between two frames' timestamps, truncated to whole milliseconds and
        /// shown as seconds. Example: 1234.9 ms becomes 1234 and then "1.23 seg" in the current
        /// culture's format. An end index at or past the frame count yields "0.00 seg".
        /// </summary>
        public string FrameTimeDiff(int endFrame, int startFrame)
        {
            int frameMillis = endFrame < App.TestManager.Test.Platform.Frames.Count ? (int)(App.TestManager.Test.Platform.Frames[endFrame].TimeStamp - App.TestManager.Test.Platform.Frames[startFrame].TimeStamp).TotalMilliseconds : 0;
            double frameSeconds = frameMillis / 1000.0;
            return frameSeconds.ToString("F2") + " seg";
        }

        /// <summary>
        /// Accepted only when strictly above the start and no greater than the last index; any
        /// other value is ignored with no notification. Example: with start 10, setting end to 40
        /// gives a duration of "30".
        /// </summary>
        public int SelectedEndFrame
        {
            get => _selectedEndFrame;
            set
            {
                if (value <= _selectedStartFrame || value > App.TestManager.Test.Platform.Frames.Count - 1)
                    return;

                _selectedEndFrame = value;

                // Pulls the playhead back inside the selection.
                if(this.FrameNumber > _selectedEndFrame)
                {
                    this.FrameNumber = _selectedEndFrame;
                }

                this.SelectedEndTime = this.FrameTime(_selectedEndFrame);
                this.SelectedDurationFrame = (_selectedEndFrame - _selectedStartFrame).ToString();
                this.SelectedDurationTime = FrameTimeDiff(_selectedEndFrame, _selectedStartFrame);

                OnPropertyChanged("SelectedEndFrame");
            }
        }

        public string SelectedEndTime
        {
            get => _selectedEndTime;
            set
            {
                _selectedEndTime = value;
                OnPropertyChanged("SelectedEndTime");
            }
        }

        /// <summary>
        /// Accepted only from 0 up to one below the current end; rejected values are ignored
        /// without notification.
        /// </summary>
        public int SelectedStartFrame
        {
            get => _selectedStartFrame;
            set
            {
                if (value < 0 || value >= _selectedEndFrame)
                    return;

                _selectedStartFrame = value;

                // Moves the playhead forward to the new start if it lies before it.
                if (this.FrameNumber < _selectedStartFrame)
                {
                    this.FrameNumber = _selectedStartFrame;
                }

                this.SelectedStartTime = this.FrameTime(_selectedStartFrame);
                this.SelectedDurationFrame = (_selectedEndFrame - _selectedStartFrame).ToString();
                this.SelectedDurationTime = FrameTimeDiff(_selectedEndFrame, _selectedStartFrame);

                OnPropertyChanged("SelectedStartFrame");
            }
        }

        public string SelectedStartTime
        {
            get => _selectedStartTime;
            set
            {
                _selectedStartTime = value;
                OnPropertyChanged("SelectedStartTime");
            }
        }
        public string SelectedDurationFrame
        {
            get => _selectedDurationFrame;
            set
            {
                _selectedDurationFrame = value;
                OnPropertyChanged("SelectedDurationFrame");
            }
        }
        public string SelectedDurationTime
        {
            get => _selectedDurationTime;
            set
            {
                _selectedDurationTime = value;
                OnPropertyChanged("SelectedDurationTime");
            }
        }
    }
}
