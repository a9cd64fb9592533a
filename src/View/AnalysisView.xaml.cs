/*
 * Shows one recorded force-platform frame as a 96x96 heatmap and overlays point markers produced
 * by an external analysis script. The constructor builds a single heatmap buffer and subscribes to
 * the test manager: frame-number changes call LoadFrame, which copies the frame into the buffer,
 * redraws markers for checked legend entries and refreshes the plot, while switching to Loaded
 * mode clears the legend. Playback runs a 50 ms timer whose callback moves to the UI thread to
 * advance VM.FrameNumber. Analysis serializes the current test to JSON, pipes it to a Python
 * script and turns the JSON reply into legend checkboxes whose Tag carries the point data.
 */
namespace ForcePlatform.View
{
    using ForcePlatform.Models;
    using ForcePlatform.Serializers;
    using ScottPlot;
    using ScottPlot.Plottables;
    using System;
    using System.Collections.Concurrent;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Text.Json;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media.Imaging;

    /// <summary>
    /// Lógica de interacción para AnalysisView.xaml
    /// </summary>
    public partial class AnalysisView : UserControl
    {
        #region Atributos

        private MainWindow mainWindow;

        /// <summary>
        /// Lista con todos los datos de los mapas termales
        /// </summary>
        private List<double[,]> HeatmapsData = [];

        /// <summary>
        /// Lista de heatmaps
        /// </summary>
        private readonly List<Heatmap> Heatmaps = [];

        /// <summary>
        /// Markers added by FillLayers for the frame on screen, kept so the next call can take them
        /// off the plot before drawing new ones.
        /// </summary>
        private List<Marker> currentFrameMarkers = [];
        /// <summary>
        /// Elapsed fires on a thread-pool thread because no synchronizing object is set, which is
        /// why OnTimerElapsed goes through Dispatcher.Invoke.
        /// </summary>
        private System.Timers.Timer timer = new(50);

        /// <summary>
        /// Modelo de vista asociado al control
        /// </summary>
        private ViewModel.AnalysisVM VM => (ViewModel.AnalysisVM)DataContext;

        #endregion

        #region Constructor

        public AnalysisView(MainWindow mainWindow)
        {
            InitializeComponent();

            this.mainWindow = mainWindow;

            // Crea los datos del mapa termal
            double[,] HeatmapNode = new double[96, 96];
            // Only this one buffer is ever created, and every method reads HeatmapsData[0];
            // FillPressureMap overwrites it in place and LoadFrame calls Update, so the heatmap
            // must keep using this same array.
            HeatmapsData.Add(HeatmapNode);

            // Crea un mapa termal
            Heatmap h = new(HeatmapNode);
            Heatmaps.Add(h);

            // Configura el estilo del gráfico
            PressurePlot.Plot.Axes.Margins(0, 0);
            // With input disabled, pan and zoom cannot shift the fixed grid away from the marker
            // coordinates.
            PressurePlot.UserInputProcessor.IsEnabled = false;
            PressurePlot.Plot.Layout.Frameless();

            // Configura el estilo del mapa termal
            h.Opacity = 0.7;
            h.Smooth = false;
            PressurePlot.Plot.PlottableList.Add(h);
            PressurePlot.Refresh();

            timer.Elapsed += OnTimerElapsed;

            // Clearing the legend on a newly loaded test leaves FillLayers no checked entries from
            // an earlier result, so old markers are gone after the next redraw.
            App.TestManager.OnModeChange += (sender, e) =>
            {
                if (App.TestManager.Mode == TestManager.TestMode.Loaded)
                {
                    Removelayers();
                }
            };
            App.TestManager.OnFrameNumberChange += (sender, e) =>
            {
                LoadFrame(App.TestManager.FrameNumber);
            };
        }

        #endregion

        #region Methods

        /// <summary>
        /// Carga un frameModel de datos particular de los datos del test en el mapa termal
        /// </summary>
        /// <param name="frame"></param>
        private void FillPressureMap(ushort[,] frame)
        {
            // Bounds come from the 96x96 buffer, so the frame must be at least that large or
            // indexing throws; each ushort is widened to double.
            for (int i = 0; i < HeatmapsData[0].GetLength(0); i++)
            {
                for (int j = 0; j < HeatmapsData[0].GetLength(1); j++)
                {
                    HeatmapsData[0][i, j] = frame[i, j];
                }
            }
        }

        /// <summary>
        /// Carga los datos de los resultados que estén seleccionados en el frameModel actual
        /// </summary>
        /// <param name="frame">Número de frameModel</param>
        private void FillLayers(int frame)
        {
            // Without removing the previous markers first, every redraw would stack new markers on
            // the old ones.
            foreach (Marker m in currentFrameMarkers)
            {
                PressurePlot.Plot.PlottableList.Remove(m);
            }
            currentFrameMarkers.Clear();


            // The foreach casts every child to CheckBox, so any other control in LegendPanel would
            // throw; only buttonAnalyze_Click adds children.
            foreach (CheckBox checkBox in LegendPanel.Children)
            {
                if (checkBox.IsChecked == true && checkBox.Tag is PointDataModel pointDataModel)
                {
                    //Se pintan los marker de los puntos
                    for (int j = 0; j < pointDataModel.Values.Count; j++)
                    {
                        Point2DIntensity point = pointDataModel.Values[j];
                        if (point.R != null)
                        {
                            if (point.C != null)
                            {
                                if (point.I >= 0)
                                {
                                    // Points with null row or column, negative intensity, or a row
                                    // or column past the buffer size are skipped; negative
                                    // coordinates are not checked.
                                    if (point.R < HeatmapsData[0].GetLength(0) && point.C < HeatmapsData[0].GetLength(1))
                                    {
                                        // X is the column and Y is 95 minus the row so row 0 sits
                                        // at the top; for example R=10, C=20 lands at (20, 85).
                                        // Math.Round rounds halves to even, so 2.5 becomes 2.
                                        Marker m = PressurePlot.Plot.Add.Marker(
                                            (int)Math.Round(point.C.Value),
                                            95 - (int)Math.Round(point.R.Value),
                                            MarkerShape.FilledDiamond, 10);
                                        m.Size = j == frame ? 6 : 3;
                                        m.Shape = j == frame ? MarkerShape.FilledDiamond : MarkerShape.OpenDiamond;
                                        m.LineWidth = 1;
                                        m.MarkerColor = ScottPlot.Color.FromColor(j == frame ? System.Drawing.Color.Orange : System.Drawing.Color.White);
                                        currentFrameMarkers.Add(m);
                                    }
                                    
                                }
                            }
                        }
                    }

                    //Se pinta el punto global
                    if (pointDataModel.Global != null)
                    {
                        // Global is read as a column and row pair, with the row flipped the same
                        // way, and is drawn in green-yellow on every frame.
                        if (pointDataModel.Global.Count == 2)
                        {
                            Marker m = PressurePlot.Plot.Add.Marker(
                                           (int)Math.Round(pointDataModel.Global[0]),
                                           95 - (int)Math.Round(pointDataModel.Global[1]),
                                           MarkerShape.FilledDiamond, 10);
                            m.Size = 6;
                            m.Shape = MarkerShape.FilledDiamond;
                            m.LineWidth = 1;
                            m.MarkerColor = ScottPlot.Color.FromColor(System.Drawing.Color.GreenYellow);
                            currentFrameMarkers.Add(m);
                        }

                    }
                }
                    
            }
        }

        /// <summary>
        /// Carga el frameModel actual
        /// </summary>
        /// <param name="frame">Número del frameModel</param>
        private void LoadFrame(int frame)
        {
            FrameModel? frameModel = App.TestManager.GetFrame(frame);
            // When GetFrame returns null nothing is redrawn and the previous image stays.
            if (frameModel != null)
            {
                FillPressureMap(frameModel.Data);
                FillLayers(frame);


                foreach (Heatmap heatmap in Heatmaps)
                {
                    // Update makes the heatmap recompute its image from the buffer that
                    // FillPressureMap just changed.
                    heatmap.Update();
                }

                PressurePlot.Refresh();
            }
        }

        #endregion

        #region Events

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

                // Pressing play at the last frame restarts from frame 0 instead of stopping right
                // away.
                if (VM.FrameNumber == VM.EndFrame)
                {
                    VM.FrameNumber = 0;
                }

                timer.Start();
            }
        }
        private void scrollBar_Scroll(object sender, System.Windows.Controls.Primitives.ScrollEventArgs e)
        {
            VM.FrameNumber = (int)scrollBar.Value;
        }
        private void OnTimerElapsed(object? sender, System.Timers.ElapsedEventArgs e)
        {
            // Invoke blocks the timer thread until the UI thread has run the step. For example,
            // with EndFrame 100 and frame 99, the frame becomes 100, the timer stops and the play
            // icon returns.
            Dispatcher.Invoke(() =>
            {
                VM.FrameNumber++;
                if (VM.FrameNumber >= VM.EndFrame)
                {
                    timer.Stop();
                    imageButtonPlay.Source = new BitmapImage(new Uri("/Assets/Images/img_media_play.png", UriKind.Relative));
                }
            });
        }
        #endregion

        private void buttonBack_Click(object sender, RoutedEventArgs e)
        {
            // The back and forward buttons keep the frame within 0 to EndFrame.
            if(VM.FrameNumber > 0)
            {
                VM.FrameNumber--;
            }
        }

        private void buttonFoward_Click(object sender, RoutedEventArgs e)
        {
            if (VM.FrameNumber < VM.EndFrame)
            {
                VM.FrameNumber++;
            }
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // The soft cast guards against a DataContext that is unset or of another type when the
            // control loads, unlike the VM property, which would throw.
            ViewModel.AnalysisVM? vm = DataContext as ViewModel.AnalysisVM;
            if (vm != null)
            {
                vm.TriggerAllProperties();  
            }
        }

        private void Removelayers()
        {
            LegendPanel.Children.Clear();
        }

        private void buttonAnalyze_Click(object sender, RoutedEventArgs e)
        {
            // A null or empty script path is rejected before anything is serialized.
            if (VM.SelectedAlgorithm == null || VM.SelectedAlgorithm == string.Empty)
            {
                labelResult.Text = "Por favor, seleccione un algoritmo para analizar.";
                return;
            }
            labelResult.Text = "Ejecutando análisis...";
            try
            {
                // Runs python found on the PATH with only the script's file name; the working
                // directory is set to the script's folder so that name resolves.
                ProcessStartInfo start = new()
                {
                    FileName = "python",
                    Arguments = $"\"{System.IO.Path.GetFileName(VM.SelectedAlgorithm)}\"",
                };

                start.WorkingDirectory = System.IO.Path.GetDirectoryName(VM.SelectedAlgorithm ?? "");
                start.RedirectStandardInput = true;
                start.RedirectStandardOutput = true;
                start.RedirectStandardError = true;
                // Redirecting the standard streams requires UseShellExecute to be false.
                start.UseShellExecute = false;
                start.CreateNoWindow = true;


                JsonSerializerOptions options = new();
                // The converter is given the platform's row and column counts to serialize the
                // test's two-dimensional arrays.
                options.Converters.Add(new Double2DArrayToStringConverter(App.TestManager.Test.Platform.Rows, App.TestManager.Test.Platform.Columns));
                string jsonString = JsonSerializer.Serialize(App.TestManager.Test, options);
                DateTime time = DateTime.Now;

                using (Process? process = Process.Start(start))
                {
                    // El error se lee a la vez que la salida, para que un error largo no bloquee al script
                    var errorsRead = process.StandardError.ReadToEndAsync();
                    // Disposing the writer closes standard input, so a script reading to end of
                    // input can finish; this must happen before reading standard output to the
                    // end, or both sides would wait on each other.
                    using (var stdin = process.StandardInput)
                    {
                        stdin.Write(jsonString);
                    }

                    string response = process.StandardOutput.ReadToEnd();
                    // Result waits until the script closes its error stream.
                    string errors = errorsRead.Result;

                    process.WaitForExit();

                    // Timing starts after serialization, so it covers process start, the data
                    // exchange and exit.
                    TimeSpan span = DateTime.Now - time;
                    VM.CalculationTime = $"{span.TotalSeconds:F2} seg";

                    // Standard output is parsed only on exit code 0; otherwise the collected error
                    // text is shown.
                    if (process.ExitCode == 0)
                    {
                        try
                        {
                            // The legend is cleared before deserializing, so a malformed reply
                            // leaves it empty.
                            Removelayers();
                            ResultModel Result = JsonSerializer.Deserialize<ResultModel>(response);

                            VM.Result = Result;


                            foreach (PointDataModel p in Result.Result.PointData)
                            {
                                // Each point series becomes a checkbox, checked from the start,
                                // whose Tag is the model FillLayers reads.
                                System.Windows.Controls.CheckBox checkBox = new()
                                {
                                    Content = p.Name,
                                    IsChecked = true,
                                    Tag = p,
                                    Foreground = System.Windows.Media.Brushes.White,
                                    Background = System.Windows.Media.Brushes.Transparent
                                };
                                checkBox.Click += CheckBox_Click;
                                LegendPanel.Children.Add(checkBox);
                            }

                            // Redraws the current frame at once so the new markers appear without
                            // changing frames.
                            LoadFrame(VM.FrameNumber);

                            labelResult.Text = "Análisis completado exitosamente.";
                        }
                        catch (System.Text.Json.JsonException ex)
                        {
                            labelResult.Text = $"Error al procesar el resultado del análisis:{Environment.NewLine}{ex.Message}";
                        }
                    }
                    else
                    {
                        labelResult.Text = $"Error al ejecutar el script:{Environment.NewLine}{errors}";
                    }
                }
            }
            catch (Exception ex)
            {
                labelResult.Text = $"Error al ejecutar el script:{Environment.NewLine}{ex.Message}";
            }
        }

        private void CheckBox_Click(object sender, RoutedEventArgs e)
        {
            // Checking or unchecking any entry redraws the current frame so the markers match the
            // checked boxes.
            LoadFrame(VM.FrameNumber);
        }
    }
}
