/*
 * Base of the view models that play a recorded study frame by frame. FrameNumber is the
 * TestManager's, so every view shows the same frame, and it is raised again whenever the
 * TestManager's frame number changes.
 */
using System.Linq;

namespace ForcePlatform.Utilities
{
    public class ViewModelPlay : ViewModelBase
    {
        public ViewModelPlay()
        {
            App.TestManager.OnFrameNumberChange += (sender, e) => OnPropertyChanged("FrameNumber");
        }

        public int FrameNumber
        {
            get => App.TestManager.FrameNumber;
            set => App.TestManager.FrameNumber = value;
        }

        public int EndFrame
        {
            get => App.TestManager.Test.Platform.Frames.Count - 1;
        }

        public string FrameTime(int frame)
        {
            int frameMillis = App.TestManager.Test.Platform.Frames.Count > 0 && frame < App.TestManager.Test.Platform.Frames.Count ? (int)(App.TestManager.Test.Platform.Frames[frame].TimeStamp - App.TestManager.Test.Platform.Frames.First().TimeStamp).TotalMilliseconds : 0;
            double frameSeconds = frameMillis / 1000.0;
            return frameSeconds.ToString("F2") + " seg";
        }
    }
}
