// Stand-in for PerpetuumSoft Instrumentation, a commercial gauge renderer that no registry serves.
// It holds only the members GpsMap calls and draws its elements as plain boxes and texts,
// so that the real PerpetuumSoft.Instrumentation.dll can replace it.
using System.Collections.Generic;
using System.Drawing;
using PerpetuumSoft.Framework.Drawing;

namespace PerpetuumSoft.Framework.Drawing
{
    public enum FontStyleMode
    {
        No,
        Yes
    }

    public class LabelFont
    {
        public FontStyleMode Underline { get; set; }
    }
}

namespace PerpetuumSoft.Instrumentation.Model
{
    /// <summary>A part of the bezel: a box with a caption.</summary>
    public class Element
    {
        public string Name { get; set; }
        public Rectangle Bounds { get; set; }
        public string Text { get; set; } = string.Empty;
        public Color Fill { get; set; } = Color.DimGray;

        public virtual void Draw(Graphics g)
        {
            using (Brush fill = new SolidBrush(Fill))
            {
                g.FillRectangle(fill, Bounds);
            }
            g.DrawRectangle(Pens.Black, Bounds);
            TextRenderer.Draw(g, Text, FontStyleMode.No, Bounds);
        }
    }

    /// <summary>A text on the bezel.</summary>
    public class Label : Element
    {
        public LabelFont Font { get; } = new LabelFont();

        public override void Draw(Graphics g)
        {
            TextRenderer.Draw(g, Text, Font.Underline, Bounds);
        }
    }

    internal static class TextRenderer
    {
        public static void Draw(Graphics g, string text, FontStyleMode underline, Rectangle bounds)
        {
            StringFormat center = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center };
            Font font = SystemFonts.DefaultFont;
            g.DrawString(text, font, Brushes.White, bounds, center);
            if (underline == FontStyleMode.Yes)
            {
                SizeF size = g.MeasureString(text, font, bounds.Width, center);
                float middle = bounds.X + bounds.Width / 2f, bottom = bounds.Y + (bounds.Height + size.Height) / 2f;
                g.DrawLine(Pens.White, middle - size.Width / 2, bottom, middle + size.Width / 2, bottom);
            }
        }
    }
}

namespace PerpetuumSoft.Instrumentation.Windows.Forms
{
    using PerpetuumSoft.Instrumentation.Model;

    public class Widget : System.Windows.Forms.Control
    {
        /// <summary>The elements, drawn in order: the last one is on top.</summary>
        public readonly List<Element> Elements = new List<Element>();

        public Widget()
        {
            DoubleBuffered = true;
        }

        public Element GetElementAt(int x, int y)
        {
            for (int i = Elements.Count - 1; i >= 0; i--)
            {
                if (Elements[i].Bounds.Contains(x, y))
                {
                    return Elements[i];
                }
            }
            return null;
        }

        protected override void OnPaint(System.Windows.Forms.PaintEventArgs e)
        {
            foreach (Element element in Elements)
            {
                element.Draw(e.Graphics);
            }
        }
    }
}
