/*
 * Shows recorded pressure frames of the loaded test as a 96 by 96 heatmap and lets the user play,
 * step, trim, rotate and recenter them. Frames reach the screen either live, through the data
 * manager's new-frame event, or by number, through LoadFrame. Both paths end in Display_Results,
 * which refills one shared grid in place. The step, scroll and range handlers only move the
 * EditorVM frame number or end frame, while the timer advances the number during playback. Cut,
 * rotate and center rewrite the test's frames in memory and save them through TestJsonSerializer:
 * cut only when something was removed, and center only after the user agrees.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using Microsoft.Win32;
using System.IO;
using ScottPlot;
using System.Timers;
using Application = System.Windows.Application;
using MessageBox = System.Windows.MessageBox;
using ForcePlatform.ViewModel;
using ForcePlatform.Models;
using ForcePlatform.Serializers;


namespace ForcePlatform.View
{
    /// <summary>
    /// Lógica de interacción para EditorView.xaml
    /// </summary>
    public partial class EditorView : System.Windows.Controls.UserControl
    {
        private MainWindow mainWindow;
        /// <summary>
        /// Built once from HeatmapData. Display_Results refills that same array and calls Update
        /// rather than creating a new heatmap.
        /// </summary>
        readonly ScottPlot.Plottables.Heatmap Heatmap;
        /// <summary>
        /// Fixed at 96 by 96 in the constructor. Its bounds drive the copy in Display_Results, so
        /// every frame's Data must be at least that size.
        /// </summary>
        double[,] HeatmapData;

        /// <summary>
        /// Ticks every 50 ms during playback, about 20 frames per second. It starts stopped and is
        /// toggled by PlayButton_Click, and its Elapsed event is raised off the UI thread.
        /// </summary>
        System.Timers.Timer timer = new System.Timers.Timer(50);

        public EditorView(MainWindow mainWindow)
        {
            InitializeComponent();
            this.mainWindow = mainWindow;
            HeatmapData = new double[96, 96];
            Heatmap = new ScottPlot.Plottables.Heatmap(HeatmapData);

            // Zero margins, disabled mouse input and a frameless layout make the heatmap fill the
            // control, with no axes and no pan or zoom.
            PressurePlot.Plot.Axes.Margins(0, 0);
            PressurePlot.UserInputProcessor.IsEnabled = false;
            PressurePlot.Plot.Layout.Frameless();

            // Partly transparent, and with Smooth off each cell is drawn as a flat block instead
            // of being blended with its neighbours.
            Heatmap.Opacity = .7;
            Heatmap.Smooth = false;
            PressurePlot.Plot.PlottableList.Add(Heatmap);
            PressurePlot.Refresh();

            // Listen to new frames
            App.TestManager.DataManager.NewFrameEvent += Display_Results;

            timer.Elapsed += OnTimerElapsed;
            // Any change of the test manager's frame number reloads and shows that frame.
            App.TestManager.OnFrameNumberChange += (sender, e) =>
            {
                LoadFrame(App.TestManager.FrameNumber);
            };
        }

        /// <summary>
        /// Copies a frame's raw ushort readings into the double grid cell by cell, bounded by the
        /// grid's size, then redraws. Used by the live event, LoadFrame and playback.
        /// </summary>
        private void Display_Results(FrameModel frame)
        {
            for (int row = 0; row < HeatmapData.GetLength(0); row++)
            {
                for (int col = 0; col < HeatmapData.GetLength(1); col++)
                {
                    HeatmapData[row, col] = frame.Data[row, col];
                }
            }
            // Update regenerates the heatmap from the refilled array, and Refresh then redraws the
            // control.
            Heatmap.Update();
            PressurePlot.Refresh();
        }

        /// <summary>
        /// Toggles playback and swaps the button image to match. If play is pressed while already
        /// on the selected end frame, playback first rewinds to the selected start frame, so the
        /// range replays instead of stopping on the first tick.
        /// </summary>
        private void PlayButton_Click(object sender, RoutedEventArgs e)
        {
            if (timer.Enabled)
            {
                timer.Stop();
                imageButtonPlay.Source = new BitmapImage(new Uri("/Assets/Images/img_media_play.png", UriKind.Relative));
            }
            else
            {
                imageButtonPlay.Source = new BitmapImage(new Uri("/Assets/Images/img_media_pause.png", UriKind.Relative));
                if (((EditorVM)DataContext).FrameNumber == ((EditorVM)DataContext).SelectedEndFrame)
                {
                    ((EditorVM)DataContext).FrameNumber = ((EditorVM)DataContext).SelectedStartFrame;
                }
                timer.Start();
            }
        }

        private void buttonEditPatient_Click(object sender, RoutedEventArgs e)
        {
            mainWindow.showPatientView();
        }

        /// <summary>
        /// Fetches a frame from the test manager by number and shows it. A null result leaves the
        /// current image on screen.
        /// </summary>
        void LoadFrame(int frame)
        {
            FrameModel nextFrame = App.TestManager.GetFrame(frame);
            if (nextFrame != null)
            {
                Display_Results(nextFrame);
            }
        }

        /// <summary>
        /// The scroll value is a double and is truncated to an int frame number. Only the view
        /// model is updated here.
        /// </summary>
        private void scrollBar_Scroll(object sender, System.Windows.Controls.Primitives.ScrollEventArgs e)
        {
            ((EditorVM)DataContext).FrameNumber = (int)e.NewValue;
        }

        /// <summary>
        /// Runs on a timer thread, so all work is marshalled to the UI thread with
        /// Dispatcher.Invoke, which blocks the tick until the work is done.
        /// </summary>
        private void OnTimerElapsed(Object sender, ElapsedEventArgs e)
        {
            // Acceder a la interfaz gráfica desde el hilo del timer
            Dispatcher.Invoke(() =>
            {
                // Advances one frame per tick while below the selected end. Playback stops and the
                // play image returns when the end frame is reached or the next frame is null.
                // Example: with start 10 and end 12, starting from 10, ticks show 11 and then 12,
                // and the third tick stops.
                if (((EditorVM)DataContext).FrameNumber < ((EditorVM)DataContext).SelectedEndFrame)
                {
                    ((EditorVM)DataContext).FrameNumber++;
                    FrameModel nextFrame = App.TestManager.GetFrame(((EditorVM)DataContext).FrameNumber);
                    if (nextFrame != null)
                    {
                        Display_Results(nextFrame);
                    }
                    else
                    {
                        timer.Stop();
                        imageButtonPlay.Source = new BitmapImage(new Uri("/Assets/Images/img_media_play.png", UriKind.Relative));
                    }
                }
                else
                {
                    timer.Stop();
                    imageButtonPlay.Source = new BitmapImage(new Uri("/Assets/Images/img_media_play.png", UriKind.Relative));
                }
    

            });
        }

        /// <summary>
        /// Steps one frame back, never below the selected start. Only the view model's number
        /// changes here.
        /// </summary>
        private void buttonBack_Click(object sender, RoutedEventArgs e)
        {
            if (((EditorVM)DataContext).FrameNumber > ((EditorVM)DataContext).SelectedStartFrame)
            {
                ((EditorVM)DataContext).FrameNumber--;
            }
        }

        /// <summary>
        /// Steps one frame forward, never past the selected end frame.
        /// </summary>
        private void buttonFoward_Click(object sender, RoutedEventArgs e)
        {
            if (((EditorVM)DataContext).FrameNumber < ((EditorVM)DataContext).SelectedEndFrame)
            {
                ((EditorVM)DataContext).FrameNumber++;
            }
        }

        /// <summary>
        /// Refreshes every view-model binding once the control is shown. The other handlers cast
        /// DataContext straight to EditorVM, so they assume it holds one.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // This code will be executed when the UserControl has finished loading
            EditorVM vm = this.DataContext as EditorVM;
            if (vm != null)
            {
                vm.TriggerAllProperties();
            }
        }

        /// <summary>
        /// Copies the range control's new end into the view model. Playback, stepping and cutting
        /// all use it as their limit.
        /// </summary>
        private void endFrameValueChanged(object sender, RoutedPropertyChangedEventArgs<int> e)
        {
            ((EditorVM)DataContext).SelectedEndFrame = e.NewValue;
        }

        /// <summary>
        /// Keeps only the frames from the selected start to the selected end, inclusive, then
        /// recomputes the duration and saves.
        /// </summary>
        private void buttonCut_Click(object sender, RoutedEventArgs e)
        {
            string oldFilePath = App.TestManager.Test.FilePath;

            bool changed = false;
            // Cut from EndFrame to End
            int endFrame = ((EditorVM)DataContext).SelectedEndFrame;
            int startFrame = ((EditorVM)DataContext).SelectedStartFrame;
            // The tail is removed first so that startFrame and endFrame are still the original
            // indices. Example: with 10 frames, start 2 and end 6, RemoveRange(7, 3) drops indices
            // 7 to 9, then RemoveRange(0, 2) leaves the five original frames 2 to 6.
            if (endFrame < App.TestManager.Test.Platform.Frames.Count - 1)
            {
                App.TestManager.Test.Platform.Frames.RemoveRange(endFrame + 1, App.TestManager.Test.Platform.Frames.Count - 1 - endFrame);
                changed = true;
            }

            // Cut from Begin to StartFrame
            if (startFrame > 0)
            {
                App.TestManager.Test.Platform.Frames.RemoveRange(0, startFrame);
                changed = true;
            }

            // Nothing is saved when the range already covers every frame.
            if (changed)
            {
                // Change duration
                int duration = (int)(App.TestManager.Test.Platform.Frames.Last().TimeStamp - App.TestManager.Test.Platform.Frames.First().TimeStamp).TotalMilliseconds;
                // The duration is the time from the first to the last kept frame in whole
                // milliseconds, truncated. A single kept frame gives 0.
                App.TestManager.Test.Duration = duration;

                TestJsonSerializer serializer = new TestJsonSerializer();
                // Test.FilePath is read again after Serialize, and the deletion check below
                // compares it with the path saved before.
                serializer.Serialize(App.TestManager.Test);

                ((EditorVM)DataContext).TriggerAllProperties();

                MessageBox.Show("Test cutted successfully.", "Success", MessageBoxButton.OK, MessageBoxImage.Information);

                // Borrar archivo original
                if (oldFilePath != null && oldFilePath != App.TestManager.Test.FilePath && File.Exists(oldFilePath))
                {
                    // Deletion is offered only when the save went to a different path and the old
                    // file still exists. A failed delete is silently ignored.
                    if (MessageBox.Show("Quieres borrar el archivo original ?", "Borrar", MessageBoxButton.YesNo, MessageBoxImage.Warning) == MessageBoxResult.Yes)
                    {
                        try
                        {
                            File.Delete(oldFilePath);
                        } catch (Exception)
                        {
                                // Ignorar error
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Rotates every frame's grid a quarter turn in place, reading from a clone so earlier
        /// writes don't affect later reads, then redraws and saves.
        /// </summary>
        private void buttonRotate_Click(object sender, RoutedEventArgs e)
        {
            // Rota las imágenes en 90 grados a la derecha
            foreach (var frame in App.TestManager.Test.Platform.Frames)
            {
                ushort[,] originalData = (ushort[,])frame.Data.Clone();

                for (int row = 0; row < frame.Data.GetLength(0); row++)
                {
                    for (int col = 0; col < frame.Data.GetLength(1); col++)
                    {
                        // Cell [row, col] is set from the original at [col, 95 - row], written
                        // here with the indices swapped, which ties this step to a 96-wide square
                        // grid. Example: the original value at [0, 95] lands at [0, 0], and the
                        // one at [0, 0] lands at [95, 0].
                        frame.Data[col, row] = originalData[row, 95 - col];
                    }
                }
            }
            LoadFrame(((EditorVM)DataContext).FrameNumber);

            // Unlike cut, rotation is always saved. The same path check then decides whether to
            // offer deleting the old file.
            string oldFilePath = App.TestManager.Test.FilePath;
            TestJsonSerializer serializer = new TestJsonSerializer();
            serializer.Serialize(App.TestManager.Test);

            // Borrar archivo original
            if (oldFilePath != null && oldFilePath != App.TestManager.Test.FilePath && File.Exists(oldFilePath))
            {
                if (MessageBox.Show("Quieres borrar el archivo original ?", "Borrar", MessageBoxButton.YesNo, MessageBoxImage.Warning) == MessageBoxResult.Yes)
                {
                    try
                    {
                        File.Delete(oldFilePath);
                        }
                        catch (Exception)
                    {
                        // Ignorar error
                    }
                }
            }
        }

        /// <summary>
        /// Finds the centroid of the nonzero cells in the current frame and shifts every frame by
        /// the same offset, so that this point sits at cell (48, 48).
        /// </summary>
        private void buttonCenter_Click(object sender, RoutedEventArgs e)
        {
            // Centra las imágenes en el promedio
            if (App.TestManager.Test.Platform.Frames.Count > 0)
            {
                // The current frame number is used directly as an index into the frame list.
                ushort[,] data = App.TestManager.Test.Platform.Frames[((EditorVM)DataContext).FrameNumber].Data;
                double averageX = 0;
                double averageY = 0;
                int length = 0;
                for (int row = 0; row < data.GetLength(0); row++)
                {
                    for (int col = 0; col < data.GetLength(1); col++)
                    {
                        if (data[row, col] > 0)
                        {
                            averageX += col;
                            averageY += row;
                            length += 1;
                        }
                    }
                }
                // A frame with no nonzero cells gives no centroid, so nothing is moved or saved.
                if (length > 0)
                {
                    averageX /= length;
                    averageY /= length;
                    for (int f = 0; f < App.TestManager.Test.Platform.Frames.Count; f++)
                    {
                        data = (ushort[,])App.TestManager.Test.Platform.Frames[f].Data.Clone();
                        // Each frame is cleared before its cells are copied back from the clone,
                        // so cells vacated by the shift become zero.
                        Array.Clear(App.TestManager.Test.Platform.Frames[f].Data);
                        for (int row = 0; row < data.GetLength(0); row++)
                        {
                            for (int col = 0; col < data.GetLength(1); col++)
                            {
                                // Positions are truncated to int after the centroid offset is
                                // applied. Example: averageX 30.4 gives newCol = (int)(col +
                                // 17.6), so col 0 goes to 17. Cells shifted outside the grid are
                                // dropped.
                                int newCol = (int)(col - averageX + 48);
                                int newRow = (int)(row - averageY + 48);
                                if (newCol >= 0 && newCol < data.GetLength(1) && newRow >= 0 && newRow < data.GetLength(0))
                                {
                                    App.TestManager.Test.Platform.Frames[f].Data[newRow, newCol] = data[row, col];
                                }
                            }
                        }
                    }
                    LoadFrame(((EditorVM)DataContext).FrameNumber);

                    // Saving is optional, but the shifted frames stay in memory either way.
                    if (MessageBox.Show("Quieres sobreescribir el archivo original ?", "Borrar", MessageBoxButton.YesNo, MessageBoxImage.Warning) == MessageBoxResult.Yes)
                    {
                        TestJsonSerializer serializer = new TestJsonSerializer();
                        serializer.Serialize(App.TestManager.Test);
                    }
                }
            }
        }
    }
}
