/*
 * Paints intensity-weighted soft white spots into a fixed 400 by 400 offscreen bitmap and
 * stretches that bitmap over the control. Callers queue points with AddHeatPoint, call Render to
 * redraw from every queued point, and call Clear to empty the queue. Points persist across renders
 * until cleared.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace ForcePlatform.Controls
{
    public struct HeatPoint
    {
        /// <summary>
        /// X and Y are pixel positions in the 400 by 400 bitmap, not control coordinates.
        /// </summary>
        public int X, Y;
        public byte Intensity; // 0–255

        public HeatPoint(int x, int y, byte intensity)
        {
            X = x; Y = y; Intensity = intensity;
        }
    }

    public class HeatMap : FrameworkElement
    {
        const int GradientNumber = 256;
        
        readonly RadialGradientBrush[] m_brushes;

        RenderTargetBitmap m_render_target;
        List<Visual> m_heat_map_visuals = new List<Visual>();
        List<HeatPoint> m_heat_points = new List<HeatPoint>();

        public HeatMap()
        {
            m_render_target = new RenderTargetBitmap(400, 400, 96, 96, PixelFormats.Pbgra32);

            m_brushes = new RadialGradientBrush[GradientNumber];
            for (int i = 0; i < m_brushes.Length; i++)
            {
                // Brush i fades from white at alpha i in the centre to fully transparent at the
                // edge, one brush per possible Intensity.
                m_brushes[i] = new RadialGradientBrush(
                    Color.FromArgb((byte)i, 0xFF, 0xFF, 0xFF),
                    Color.FromArgb(0x00, 0xFF, 0xFF, 0xFF)
                );
            }
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            base.OnRender(drawingContext);
            drawingContext.DrawImage(m_render_target, new Rect(0, 0, this.ActualWidth, this.ActualHeight));
        }

        // === API ===
        public void AddHeatPoint(HeatPoint in_heat_point)
        {
            m_heat_points.Add(in_heat_point);
        }

        public void Clear()
        {
            // Only empties the queue; the bitmap keeps its last image until Render runs.
            m_heat_points.Clear();   
        }

        public void Render()
        {
            m_heat_map_visuals.Clear();

            double dSize;
            var heatVisual = new DrawingVisual();
            using (var dc = heatVisual.RenderOpen())
            {
                // The side length is Intensity / 5 in integer division: 255 gives a 51-pixel
                // square, and anything below 5 gives size 0 and draws nothing.
                foreach (var p in m_heat_points)
                {
                    // tamaño proporcional a la intensidad
                    dSize = p.Intensity / 5;

                    // usar pincel según intensidad
                    dc.DrawRectangle(m_brushes[p.Intensity], null,
                        new Rect(p.X - dSize / 2, p.Y - dSize / 2, dSize, dSize));                        
                }
            }

            m_render_target.Clear();
            m_render_target.Render(heatVisual);
            this.InvalidateVisual();
        }
    }
}
