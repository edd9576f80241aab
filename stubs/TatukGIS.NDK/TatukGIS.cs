// Stand-in for the TatukGIS Developer Kernel, a commercial GIS renderer that no registry serves.
// It holds only the members GpsMap calls and draws the layers with a plain flat projection,
// so that the real TatukGIS.NDK.dll can replace it.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace TatukGIS.NDK
{
    /// <summary>A map point: X is the longitude, Y the latitude, in degrees.</summary>
    public struct TGIS_Point
    {
        public double X;
        public double Y;

        public TGIS_Point(double x, double y)
        {
            X = x;
            Y = y;
        }
    }

    /// <summary>A rectangle of the map in degrees.</summary>
    public struct TGIS_Extent
    {
        public double XMin, YMin, XMax, YMax;

        public TGIS_Extent(double xMin, double yMin, double xMax, double yMax)
        {
            XMin = xMin;
            YMin = yMin;
            XMax = xMax;
            YMax = yMax;
        }
    }

    public abstract class TGIS_LayerAbstract
    {
        public string Name { get; set; }
        public bool Active { get; set; } = true;
        public Color Color { get; set; } = Color.White;

        /// <summary>Draws the layer; project turns a map point into a point of the viewer.</summary>
        public abstract void Draw(Graphics g, Func<TGIS_Point, PointF> project);
    }

    /// <summary>Points, each with an optional label, and lines.</summary>
    public class TGIS_LayerVector : TGIS_LayerAbstract
    {
        public readonly List<KeyValuePair<TGIS_Point, string>> Points = new List<KeyValuePair<TGIS_Point, string>>();
        public readonly List<TGIS_Point[]> Lines = new List<TGIS_Point[]>();

        public void AddPoint(TGIS_Point point, string label)
        {
            Points.Add(new KeyValuePair<TGIS_Point, string>(point, label));
        }

        public void AddLine(params TGIS_Point[] points)
        {
            Lines.Add(points);
        }

        public void Clear()
        {
            Points.Clear();
            Lines.Clear();
        }

        public override void Draw(Graphics g, Func<TGIS_Point, PointF> project)
        {
            using (Pen pen = new Pen(Color, 2))
            using (Brush brush = new SolidBrush(Color))
            {
                foreach (TGIS_Point[] line in Lines)
                {
                    if (line.Length > 1)
                    {
                        g.DrawLines(pen, Array.ConvertAll(line, p => project(p)));
                    }
                }
                foreach (KeyValuePair<TGIS_Point, string> point in Points)
                {
                    PointF at = project(point.Key);
                    if (string.IsNullOrEmpty(point.Value))
                    {
                        g.FillRectangle(brush, at.X - 3, at.Y - 3, 6, 6);
                    }
                    else
                    {
                        g.DrawString(point.Value, SystemFonts.DefaultFont, brush, at.X + 4, at.Y - 6);
                    }
                }
            }
        }
    }

    /// <summary>An image file stretched over an extent.</summary>
    public class TGIS_LayerPixel : TGIS_LayerAbstract
    {
        private readonly Image image;
        public TGIS_Extent Extent { get; set; }

        public TGIS_LayerPixel(string path, TGIS_Extent extent)
        {
            Extent = extent;
            if (File.Exists(path))
            {
                image = Image.FromFile(path);
            }
        }

        public override void Draw(Graphics g, Func<TGIS_Point, PointF> project)
        {
            if (image != null)
            {
                PointF a = project(new TGIS_Point(Extent.XMin, Extent.YMax));
                PointF b = project(new TGIS_Point(Extent.XMax, Extent.YMax));
                PointF c = project(new TGIS_Point(Extent.XMin, Extent.YMin));
                g.DrawImage(image, new[] { a, b, c });
            }
        }
    }

    public class TGIS_Viewer : Control
    {
        public readonly List<TGIS_LayerAbstract> Items = new List<TGIS_LayerAbstract>();
        public TGIS_Extent VisibleExtent { get; set; } = new TGIS_Extent(-1, -1, 1, 1);
        /// <summary>Degrees clockwise that the map turns, so that this bearing points up.</summary>
        public double RotationAngle { get; set; }

        public TGIS_Viewer()
        {
            DoubleBuffered = true;
            BackColor = Color.Black;
        }

        public void Add(TGIS_LayerAbstract layer)
        {
            Items.Add(layer);
        }

        /// <summary>
        /// Empty in this stub, so nothing is held back. In TatukGIS, Lock suspends the viewer's
        /// redrawing until the matching Unlock.
        /// </summary>
        public void Lock()
        {
        }

        public void Unlock()
        {
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            TGIS_Extent x = VisibleExtent;
            double centerX = (x.XMin + x.XMax) / 2, centerY = (x.YMin + x.YMax) / 2;
            double shrink = Math.Cos(centerY * Math.PI / 180);
            double scale = Math.Min(Width / ((x.XMax - x.XMin) * shrink), Height / (x.YMax - x.YMin));
            e.Graphics.TranslateTransform(Width / 2f, Height / 2f);
            e.Graphics.RotateTransform((float)-RotationAngle);
            Func<TGIS_Point, PointF> project = p => new PointF(
                (float)((p.X - centerX) * shrink * scale), (float)((centerY - p.Y) * scale));
            foreach (TGIS_LayerAbstract layer in Items)
            {
                if (layer.Active)
                {
                    layer.Draw(e.Graphics, project);
                }
            }
        }
    }
}

namespace TatukGIS.NDK.WinForms
{
    public class TGIS_ViewerWnd : TGIS_Viewer
    {
    }
}
