/*
 * Draws rectangles, text, lines and images straight onto the System.Drawing Graphics passed to the
 * constructor. Coordinates and sizes go through unchanged, so callers work in that Graphics' own
 * units, while PdfDrawingContext scales the same calls by 0.72.
 */
using System.Drawing;

namespace VelmeVia
{
    public class GdiDrawingContext : IDrawingContext

    {


        /// <summary>
        /// Stored but never disposed here, so whoever created the Graphics keeps ownership of its
        /// lifetime.
        /// </summary>
        private Graphics _gdiGraphics;

        public GdiDrawingContext(Graphics g)
        {
            _gdiGraphics = g;
        }

        public void DrawRectangle(float x, float y, float width, float height)
        {
            // Always a black pen one unit wide, created and disposed on each call.
            using (Pen pen = new Pen(Color.Black, 1))
            {
                _gdiGraphics.DrawRectangle(pen, x, y, width, height);
            }
        }

        public void DrawString(string text, string fontFamily, float fontSize, FontStyle style, float x, float y)
        {
            // The font and brush live only for this call, and the text is always black.
            using (Font font = new Font(fontFamily, fontSize, style))
            using (SolidBrush brush = new SolidBrush(Color.Black))
            {
                _gdiGraphics.DrawString(text, font, brush, x, y);
            }
        }

        public void DrawString(string text, Font font, Brush brush, float x, float y)
        {
            _gdiGraphics.DrawString(text, font, brush, x, y);
        }

        public void DrawLine(Pen pen, float x1, float y1, float x2, float y2)
        {
            _gdiGraphics.DrawLine(pen, x1, y1, x2, y2);
        }

        public void DrawImage(Bitmap image, RectangleF rectanglef)
        {
          

            _gdiGraphics.DrawImage(image, rectanglef);

          
        }

        public SizeF MeasureString(string text, Font font)
        {
            return _gdiGraphics.MeasureString(text, font);


        }


    }
}
