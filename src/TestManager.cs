/*
 * Holds the study in progress and drives its device. NewTest starts capturing: frames from the
 * DataManager are shown but not kept. Start records: from then on every frame is appended to the
 * study until Stop, which sets the study's Duration. Mode and FrameNumber raise their events on
 * every set, so the views follow them.
 */
using ForcePlatform.Managers;
using ForcePlatform.Models;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ForcePlatform
{
#nullable disable
    public class TestManager
    {
        public enum TestMode
        {
            Ready,
            Capturing,
            Recording,
            Loaded
        }

        public event EventHandler OnModeChange;
        public event EventHandler OnFrameNumberChange;

        /// <summary>
        /// Guards the recorded frames and the mode against the device's threads.
        /// </summary>
        private readonly object frameLock = new object();

        private TestMode _mode = TestMode.Ready;
        public TestMode Mode
        {
            get => _mode;
            set
            {
                lock (frameLock)
                {
                    _mode = value;
                }
                OnModeChange?.Invoke(this, EventArgs.Empty);
            }
        }

        private int _frameNumber = 0;
        public int FrameNumber
        {
            get => _frameNumber;
            set
            {
                _frameNumber = value;
                OnFrameNumberChange?.Invoke(this, EventArgs.Empty);
            }
        }

        public StudyModel Test { get; set; } = new StudyModel();

        public DataManager DataManager { get; } = new DataManager();

        public TestManager()
        {
            DataManager.NewFrameEvent += OnNewFrame;
        }

        private void OnNewFrame(FrameModel frame)
        {
            lock (frameLock)
            {
                if (_mode == TestMode.Recording)
                {
                    Test.Platform.Frames.Add(frame);
                }
            }
        }

        /// <summary>
        /// The recorded frame at that index, or null when there is none.
        /// </summary>
        public FrameModel GetFrame(int index)
        {
            lock (frameLock)
            {
                List<FrameModel> frames = Test.Platform.Frames;
                return index >= 0 && index < frames.Count ? frames[index] : null;
            }
        }

        /// <summary>
        /// Starts the device chosen in the settings and captures without recording. False, with
        /// DataManager.LastError saying why, when the device does not start.
        /// </summary>
        public bool NewTest()
        {
            if (!DataManager.Start())
                return false;

            Test.Platform.DeviceName = DataManager.Device.Name;
            Test.Platform.Rows = DataManager.Device.Rows;
            Test.Platform.Columns = DataManager.Device.Columns;
            Mode = TestMode.Capturing;
            return true;
        }

        public void Start()
        {
            lock (frameLock)
            {
                Test.Platform.Frames.Clear();
            }
            Test.StartTime = DateTime.Now;
            Mode = TestMode.Recording;
        }

        /// <summary>
        /// Stops the device; Duration is the milliseconds from the first to the last recorded frame.
        /// </summary>
        public void Stop()
        {
            DataManager.Stop();
            lock (frameLock)
            {
                List<FrameModel> frames = Test.Platform.Frames;
                Test.Duration = frames.Count > 0 ? (int)(frames.Last().TimeStamp - frames.First().TimeStamp).TotalMilliseconds : 0;
                // Set under the lock, so no late frame is appended after Duration is taken.
                Mode = TestMode.Ready;
            }
        }

        /// <summary>
        /// Stops a running device and starts over with an empty study.
        /// </summary>
        public void Reset()
        {
            DataManager.Stop();
            Test = new StudyModel();
            FrameNumber = 0;
            Mode = TestMode.Ready;
        }

        /// <summary>
        /// A new study for the same patient.
        /// </summary>
        public void Renew()
        {
            Test.Renew();
        }
    }
#nullable restore
}
