/*
 * Defines drawing calls over System.Drawing types, so rendering code can draw rectangles, text,
 * lines and images without depending on one concrete surface.
 */
using System.Drawing;

namespace VelmeVia
{
    public interface IDrawingContext

    {
        void DrawRectangle(float x, float y, float width, float height);
        /// <summary>
        /// This overload takes the font as family, size and style instead of a ready Font and
        /// Brush.
        /// </summary>
        void DrawString(string text, string fontFamily, float fontSize, System.Drawing.FontStyle style, float x, float y);
        void DrawString(string text, Font font, System.Drawing.Brush brush, float x, float y);
        void DrawLine(System.Drawing.Pen pen, float x1, float y1, float x2, float y2);
        void DrawImage(System.Drawing.Bitmap image, System.Drawing.RectangleF rectanglef);
        SizeF MeasureString(string text, Font font);
    }
}
