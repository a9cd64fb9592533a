/*
 * Shows 96 by 96 pressure frames as a heatmap and drives capture, recording, saving and playback
 * through the shared App.TestManager. Frames reach Display_Results from two sources: the data
 * manager's NewFrameEvent during live capture, and LoadFrame for playback, scrollbar moves, step
 * buttons and mode changes. Display_Results coalesces bursts, so only one render runs at a time
 * and the latest frame requested meanwhile is drawn when it finishes. Playback uses a 50 ms timer
 * whose ticks advance the view model's FrameNumber on the UI thread until the last frame. When a
 * test becomes Loaded, the mode-change handler jumps to frame 0 and resizes the scrollbar.
 */
using ForcePlatform.Models;
using ForcePlatform.Serializers;
using ForcePlatform.Utilities;
using ForcePlatform.ViewModel;
using ScottPlot;
using ScottPlot.Plottables;
using System;
using System.Threading;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;

namespace ForcePlatform.View
{
    // Summary =================================================================
    // This file contains the code-behind part that interact with the UI.
    // It contains the logic for displaying the pressure frames as a heatmap
    // and the control interaction for capturing, recording and playback.
    public partial class TestView : UserControl
    {
        // Global Declaration ==================================================
        private readonly Heatmap Heatmap;
        /// <summary>
        /// Playback clock with a 50 ms interval, about 20 frames per second; Elapsed is raised off
        /// the UI thread, which is why OnTimerElapsed goes through the Dispatcher.
        /// </summary>
        private System.Timers.Timer timer = new System.Timers.Timer(50);
        private MainWindow mainWindow;
        /// <summary>
        /// The heatmap is constructed over this array, and each render overwrites its cells in
        /// place rather than building a new heatmap.
        /// </summary>
        private double[,] HeatmapData;
        /// <summary>
        /// Render-in-progress flag, 0 or 1, changed only through Interlocked.Exchange so two
        /// threads can never both start a render.
        /// </summary>
        private int isDrawing = 0;
        /// <summary>
        /// Newest frame requested, checked after each render to decide whether another pass is
        /// needed.
        /// </summary>
        private FrameModel? lastFrame;

        public TestView(MainWindow mainWindow)
        {
            InitializeComponent();
            this.mainWindow = mainWindow;
            this.HeatmapData = new double[96, 96];
            this.Heatmap = new Heatmap(HeatmapData);

            // Zero margins, disabled mouse input and a frameless layout make the heatmap fill the
            // control as a fixed image.
            PressurePlot.Plot.Axes.Margins(0, 0);
            PressurePlot.UserInputProcessor.IsEnabled = false;
            PressurePlot.Plot.Layout.Frameless();

            Heatmap.Opacity = 0.7;
            Heatmap.Smooth = false;
            PressurePlot.Plot.PlottableList.Add(Heatmap);
            PressurePlot.Refresh();

            // Live frames from the data manager feed the same render path as playback.
            App.TestManager.DataManager.NewFrameEvent += Display_Results;
            timer.Elapsed += OnTimerElapsed;

            App.TestManager.OnModeChange += (sender, e) =>
            {
                if(App.TestManager.Mode == TestManager.TestMode.Loaded)
                {
                    this.LoadFrame(0);
                }
                // Frames.Count - 1 is the last valid index; with no frames the maximum becomes -1.
                scrollBar.Maximum = App.TestManager.Test.Platform.Frames.Count - 1;
            };
        }

        /// <summary>
        /// If a render is already running, the frame is only stored in lastFrame and the method
        /// returns. Otherwise a pool thread copies frame.Data cell by cell into HeatmapData, then
        /// updates and refreshes the plot on the UI thread. In finally the flag is cleared and, if
        /// lastFrame changed meanwhile, the method runs again with it. Example: frame A is
        /// rendering while B and then C arrive; both return early, lastFrame ends as C, so after A
        /// the method draws C and B is never shown.
        /// </summary>
        private void Display_Results(FrameModel frame)
        {
            // El último cuadro pedido se dibuja al acabar el renderizado en curso
            lastFrame = frame;
            // Uso correcto de Interlocked.Exchange para actualizar isDrawing
            if (Interlocked.Exchange(ref isDrawing, 1) == 1)
                return; // Ya hay renderizado en curso

            ThreadPool.QueueUserWorkItem(_ =>
            {
                try
                {
                    // Copia eficiente de datos
                    for (int y = 0; y < HeatmapData.GetLength(0); y++)
                    {
                        // Loop bounds come from HeatmapData, so frame.Data must be at least 96 by
                        // 96.
                        for (int x = 0; x < HeatmapData.GetLength(1); x++)
                        {
                            HeatmapData[y, x] = frame.Data[y, x];
                        }
                    }

                    // Actualización en el dispatcher
                    Dispatcher.Invoke(() =>
                    {
                        // Invoke blocks the worker until Update and Refresh finish on the UI
                        // thread, so the flag stays set for the whole render.
                        Heatmap.Update();
                        PressurePlot.Refresh();
                    });
                }
                finally
                {
                    Interlocked.Exchange(ref isDrawing, 0);
                    // Reference comparison: a different frame object triggers another pass, and if
                    // the frame just drawn is still the latest, the chain stops.
                    if (lastFrame is FrameModel next && next != frame)
                        Display_Results(next);
                }
            });
        }

        private void NuevoButton_Click(object sender, RoutedEventArgs e)
        {
            var result = MessageBox.Show("¿Desea iniciar un nuevo estudio?", "Nuevo Estudio", MessageBoxButton.YesNo);
            if (result == MessageBoxResult.Yes)
            {
                App.TestManager.Reset();
                mainWindow.showPatientView();
            }
        }

        /// <summary>
        /// Same reset as the new-study button, but it goes on to the studies list instead of the
        /// patient view.
        /// </summary>
        private void AbrirButton_Click(object sender, RoutedEventArgs e)
        {
            var result = MessageBox.Show("¿Desea abrir un nuevo estudio?", "Nuevo Estudio", MessageBoxButton.YesNo);
            if (result == MessageBoxResult.Yes)
            {
                App.TestManager.Reset();
                mainWindow.showStudiesView();
            }
        }

        /// <summary>
        /// One button toggles live capture. A loaded test is renewed first. Then Ready or Loaded
        /// starts a new test, and a failed start shows the data manager's LastError. Any other mode
        /// stops the test. Exceptions thrown along the way are shown in a message box.
        /// </summary>
        private void CapturarButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Renew runs before the mode check, so the check sees the mode that Renew leaves
                // behind.
                if (App.TestManager.Mode == TestManager.TestMode.Loaded)
                {
                    App.TestManager.Renew();
                }

                if (App.TestManager.Mode == TestManager.TestMode.Ready || App.TestManager.Mode == TestManager.TestMode.Loaded)
                {
                    if (!App.TestManager.NewTest()) // Start test
                    {
                        MessageBox.Show(App.TestManager.DataManager.LastError, "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                    }
                }
                else
                {
                    App.TestManager.Stop();
                }
            }
            catch (System.Exception ex)
            {
                MessageBox.Show("Error opening/writing to serial port :: " + ex.Message, "Error!");
            }
        }

        /// <summary>
        /// Second toggle: while capturing it starts recording, and while recording it stops, saves,
        /// and widens the scrollbar to cover the recorded frames. In any other mode it does
        /// nothing.
        /// </summary>
        private void GrabarButton_Click(object sender, RoutedEventArgs e)
        {
            if (App.TestManager.Mode == TestManager.TestMode.Capturing)
            {
                App.TestManager.Start();
            }
            else if (App.TestManager.Mode == TestManager.TestMode.Recording)
            {
                this.StopAndSaveStudy();
                MessageBox.Show("Estudio guardado correctamente", "Información", MessageBoxButton.OK, MessageBoxImage.Information);
                scrollBar.Maximum = App.TestManager.Test.Platform.Frames.Count - 1;
            }
        }

        /// <summary>
        /// Acts only from Recording or Capturing. The mode is set to Loaded before serialization.
        /// If Test is null, the test is stopped but nothing is saved and the mode is left as Stop
        /// set it.
        /// </summary>
        private void StopAndSaveStudy()
        {
            if (App.TestManager.Mode == TestManager.TestMode.Recording || App.TestManager.Mode == TestManager.TestMode.Capturing)
            {
                App.TestManager.Stop();
                var serializer = new TestJsonSerializer();

                if (App.TestManager.Test != null)
                {
                    App.TestManager.Mode = TestManager.TestMode.Loaded;
                    serializer.Serialize(App.TestManager.Test);
                }
            }
        }

        /// <summary>
        /// Toggles playback and its icon. Starting from the last frame rewinds to frame 0, since
        /// otherwise the first tick would stop at once.
        /// </summary>
        private void PlayButton_Click(object sender, RoutedEventArgs e)
        {
            if (timer.Enabled)
            {
                timer.Stop();
                imageButtonPlay.Source = new BitmapImage(new System.Uri("/Assets/Images/img_media_play.png", UriKind.Relative));
            }
            else
            {
                imageButtonPlay.Source = new BitmapImage(new System.Uri("/Assets/Images/img_media_pause.png", UriKind.Relative));
                if (((TestVM)DataContext).FrameNumber == App.TestManager.Test.Platform.Frames.Count - 1)
                    ((TestVM)DataContext).FrameNumber = 0;

                timer.Start();
            }
        }

        private void buttonEditPatient_Click(object sender, RoutedEventArgs e)
        {
            mainWindow.showPatientView();
        }

        /// <summary>
        /// Shows the frame at the given index and moves the scrollbar to it; when GetFrame returns
        /// null, both the display and the scrollbar stay unchanged.
        /// </summary>
        private void LoadFrame(int frame)
        {
            var loadedFrame = App.TestManager.GetFrame(frame);
            if (loadedFrame != null)
            {
                Display_Results(loadedFrame);
                scrollBar.Value = frame;
            }
        }

        /// <summary>
        /// FrameNumber is set before loading, so the view model and the displayed frame follow the
        /// thumb together.
        /// </summary>
        private void scrollBar_Scroll(object sender, System.Windows.Controls.Primitives.ScrollEventArgs e)
        {
            ((TestVM)DataContext).FrameNumber = (int)scrollBar.Value;
            this.LoadFrame((int)scrollBar.Value);
        }

        /// <summary>
        /// Raised on a timer thread, so all work, including reading DataContext, runs inside
        /// Dispatcher.Invoke. Each tick advances one frame. Reaching the last index, or getting no
        /// frame back, stops the timer and restores the play icon.
        /// </summary>
        private void OnTimerElapsed(object? sender, ElapsedEventArgs e)
        {
            Dispatcher.Invoke(
                () =>
                {
                    if (((TestVM)DataContext).FrameNumber < App.TestManager.Test.Platform.Frames.Count - 1)
                    {
                        ((TestVM)DataContext).FrameNumber++;
                        var frame = App.TestManager.GetFrame(((TestVM)DataContext).FrameNumber);
                        if (frame != null)
                        {
                            this.Display_Results(frame);
                        }
                        else
                        {
                            timer.Stop();
                            imageButtonPlay.Source = new BitmapImage(new System.Uri("/Assets/Images/img_media_play.png", UriKind.Relative));
                        }
                    }
                    else
                    {
                        timer.Stop();
                        imageButtonPlay.Source = new BitmapImage(new System.Uri("/Assets/Images/img_media_play.png", UriKind.Relative));
                    }
                }
            );
        }

        /// <summary>
        /// Step buttons change FrameNumber first and then load that index; the display changes only
        /// if GetFrame returns a frame.
        /// </summary>
        private void buttonBack_Click(object sender, RoutedEventArgs e)
        {
            ((TestVM)DataContext).FrameNumber--;
            this.LoadFrame(((TestVM)DataContext).FrameNumber);
        }

        /// <summary>
        /// Forward counterpart of buttonBack_Click.
        /// </summary>
        private void buttonFoward_Click(object sender, RoutedEventArgs e)
        {
            ((TestVM)DataContext).FrameNumber++;
            this.LoadFrame(((TestVM)DataContext).FrameNumber);
        }

        /// <summary>
        /// Raises change notifications for every view model property so bindings read current
        /// values when the control loads; a DataContext that is not a TestVM is ignored.
        /// </summary>
        private void UserControl_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            var vm = DataContext as TestVM;
            if (vm != null)
            {
                vm.TriggerAllProperties();
            }
        }
    }
}
