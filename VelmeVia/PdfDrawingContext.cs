/*
 * Renders drawing calls into a PDFsharp XGraphics. Each coordinate is turned from hundredths of an
 * inch into points by multiplying by 0.72 (72 points per inch over 100 units per inch), and
 * MeasureString divides by 0.72 so sizes come back in the caller's units. Before each draw, the
 * static converters turn System.Drawing fonts, brushes, pens and bitmaps into their PDFsharp
 * counterparts. For three named font families, DrawString fakes italic with a skew and bold with
 * widened, redrawn text, and Save/Restore keep those transforms from reaching later calls.
 */
using System;
using PdfSharp;
using PdfSharp.Drawing;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;

namespace VelmeVia
{
    public class PdfDrawingContext : IDrawingContext
    {
        private XGraphics _pdfGraphics;

        public PdfDrawingContext(XGraphics g)
        {
            _pdfGraphics = g;
        }


        /// <summary>
        /// Worked example: the A4 width of 210 mm is 210 / 25.4 = 8.27 in, which gives 826.77
        /// hundredths of an inch or 595.28 points.
        /// </summary>
        public static class UnitConverter
        {
            public const double A4WidthMM = 210.0;
            public const double A4HeightMM = 297.0;

            public static float MillimetersToHundredthsInch(double mm)
            {
                return (float)(mm / 25.4 * 100);
            }



            public static double MillimetersToPoints(double mm)
            {
                return (mm / 25.4) * 72.0;
            }
        }
        /// <summary>
        /// All four values are scaled to points, but the pen stays black and 1 point wide whatever
        /// the scale.
        /// </summary>
        public void DrawRectangle(float x, float y, float width, float height)
        {
            x *= 0.72f;
            y *= 0.72f;
            width *= 0.72f;
            height *= 0.72f;
            XPen pen = new XPen(XColors.Black, 1);
            _pdfGraphics.DrawRectangle(pen, x, y, width, height);
        }

        public void DrawString(string text, string fontFamily, float fontSize, FontStyle style, float x, float y)
        {
            x *= 0.72f;
            y *= 0.72f;
            XFontStyleEx pdfStyle = ConvertFontStyleToXFontStyleEx(style);
            // fontSize is used as given and is not multiplied by 0.72 like the coordinates, so it
            // is taken as points.
            XFont font = new XFont(fontFamily, fontSize, pdfStyle);
            XSolidBrush brush = new XSolidBrush(XColors.Black);

            // 글꼴 높이의 약 70% 정도를 오프셋으로 사용

            double topOffset = _pdfGraphics.MeasureString(text, font).Height * 0.72;
            // Save is paired with the Restore at the end, so the skew and scale set below affect
            // only this string's drawing.
            _pdfGraphics.Save();


            bool applyBoldEffect = false;
            // Only these three families get the simulated styles; for any other family, bold or
            // italic reaches the output only through the XFont style created above.
            if (fontFamily.Equals("Courier", StringComparison.OrdinalIgnoreCase) ||
    fontFamily.Equals("Microsoft Sans Serif", StringComparison.OrdinalIgnoreCase) ||
    fontFamily.Equals("MS Reference Sans Serif", StringComparison.OrdinalIgnoreCase))
            {
                // Italic 스타일이면 텍스트를 10도 기울여서 그림


                if ((style & FontStyle.Italic) == FontStyle.Italic)
                {
                    // The -10 shear is anchored at the point where the first line is drawn, so
                    // that point stays fixed while the glyphs lean.
                    _pdfGraphics.SkewAtTransform(-10, 0, new XPoint(x, y + topOffset));
                }


                // The 1.08 horizontal scale about the same anchor widens glyphs by 8%, and the
                // flag turns on the four offset redraws in the loop.
                if ((style & FontStyle.Bold) == FontStyle.Bold)
                {
                    //둘레에 글씨를 썼다가 가운데 글씨를 쓰고, 늘림

                    _pdfGraphics.ScaleAtTransform(1.08, 1.00, new XPoint(x, y + topOffset));
                    applyBoldEffect = true;
                }

            }
          


            // 비오프셋 y 계산
            double yOffset = y + topOffset;

            // 텍스트에 줄바꿈이 있을 경우 개별 줄로 출력(옵션)
            string[] lines = text.Split(new string[] { "\n" }, StringSplitOptions.None);
            // Line height comes from a fixed sample word, so every line advances by the same
            // amount whatever it contains.
            double lineSpacing = _pdfGraphics.MeasureString("Sample", font).Height; // 폰트 높이

            // Splitting only on \n leaves the \r of any \r\n pair at the end of each line, and an
            // empty text still yields one empty line to draw.
            foreach (var line in lines)
            {
                _pdfGraphics.DrawString(line, font, brush, x, yOffset);
                if (applyBoldEffect)
                {
                    // The four extra copies are shifted 0.2 points right, left, up and down, which
                    // thickens every stroke by about 0.2 points on each side.
                    _pdfGraphics.DrawString(line, font, brush, x + 0.2, yOffset);
                    _pdfGraphics.DrawString(line, font, brush, x - 0.2, yOffset);
                    _pdfGraphics.DrawString(line, font, brush, x, yOffset - 0.2);
                    _pdfGraphics.DrawString(line, font, brush, x, yOffset + 0.2);
                }

                yOffset += lineSpacing;
            }

            _pdfGraphics.Restore();

        }

        /// <summary>
        /// Uses the same layout steps as the overload above, but the font and brush come from
        /// System.Drawing objects; any brush other than a SolidBrush makes ConvertToXSolidBrush
        /// throw.
        /// </summary>
        public void DrawString(string text, System.Drawing.Font font, Brush brush, float x, float y)
        {
            x *= 0.72f;
            y *= 0.72f;
            XFont pdfFont = ConvertXFont(font);
            XSolidBrush pdfBrush = ConvertToXSolidBrush(brush);
            // 글꼴 높이의 약 70% 정도를 오프셋으로 사용

            double topOffset = _pdfGraphics.MeasureString(text, pdfFont).Height * 0.72;
            _pdfGraphics.Save();

            // The family check reads the System.Drawing font's name, so the skew and scale are
            // added on top of the bold and italic that ConvertXFont already put into pdfFont.
            string fontFamily = font.FontFamily.Name;

            System.Drawing.FontStyle style = font.Style;
            bool applyBoldEffect = false;
            if (fontFamily.Equals("Courier", StringComparison.OrdinalIgnoreCase) ||
    fontFamily.Equals("Microsoft Sans Serif", StringComparison.OrdinalIgnoreCase) ||
    fontFamily.Equals("MS Reference Sans Serif", StringComparison.OrdinalIgnoreCase))
            {
                // Italic 스타일이면 텍스트를 10도 기울여서 그림


                if ((style & FontStyle.Italic) == FontStyle.Italic)
                {
                    _pdfGraphics.SkewAtTransform(-10, 0, new XPoint(x, y + topOffset));
                }


                if ((style & FontStyle.Bold) == FontStyle.Bold)
                {
                    //둘레에 글씨를 썼다가 가운데 글씨를 쓰고, 늘림

                    _pdfGraphics.ScaleAtTransform(1.08, 1.00, new XPoint(x, y + topOffset));
                    applyBoldEffect = true;



                }

            }



            // 비오프셋 y 계산

            double yOffset = y + topOffset;

            // 텍스트에 줄바꿈이 있을 경우 개별 줄로 출력(옵션)
            string[] lines = text.Split(new string[] { "\n" }, StringSplitOptions.None);
            double lineSpacing = _pdfGraphics.MeasureString("Sample", pdfFont).Height; // 폰트 높이

            foreach (var line in lines)
            {
                _pdfGraphics.DrawString(line, pdfFont, pdfBrush, x, yOffset);
                if (applyBoldEffect)
                {
                    _pdfGraphics.DrawString(line, pdfFont, pdfBrush, x + 0.2, yOffset);
                    _pdfGraphics.DrawString(line, pdfFont, pdfBrush, x - 0.2, yOffset);
                    _pdfGraphics.DrawString(line, pdfFont, pdfBrush, x, yOffset - 0.2);
                    _pdfGraphics.DrawString(line, pdfFont, pdfBrush, x, yOffset + 0.2);
                }
                yOffset += lineSpacing;
            }

            _pdfGraphics.Restore();
        }

        public void DrawLine(Pen pen, float x1, float y1, float x2, float y2)
        {


            // Only the endpoints are scaled; the pen width from ConvertToXPen stays as given and
            // is read as points.
            float scale = 0.72f;


            var pdfPen = ConvertToXPen(pen);
            _pdfGraphics.DrawLine(pdfPen, x1 * scale, y1 * scale, x2 * scale, y2 * scale);
        }

        public void DrawImage(Bitmap image, RectangleF rectanglef)
        {
            // The bitmap is encoded to PNG again on every call, and the target rectangle is scaled
            // to points like other coordinates.
            var ximg = ConvertImageToXImage(image);
            _pdfGraphics.DrawImage(ximg, rectanglef.X * 0.72, rectanglef.Y * 0.72, rectanglef.Width * 0.72, rectanglef.Height * 0.72);
        }

        public SizeF MeasureString(string text, Font font)
        {
            float scale = 0.72f;

            XFont pdfFont = ConvertXFont(font);
            XSize size = _pdfGraphics.MeasureString(text, pdfFont);

            // Dividing by 0.72 returns hundredths of an inch: a string 36 points wide reports
            // width 50, the same unit the draw methods take.
            return new SizeF { Width = (float)size.Width / scale, Height = (float)size.Height / scale };




        }


        /// <summary>
        /// Starts from Regular so an empty style stays Regular, and carries all four System.Drawing
        /// style flags across.
        /// </summary>
        public XFontStyleEx ConvertFontStyleToXFontStyleEx(FontStyle style)
        {
            XFontStyleEx pdfSharpStyle = XFontStyleEx.Regular;
            if ((style & FontStyle.Bold) == FontStyle.Bold)
                pdfSharpStyle |= XFontStyleEx.Bold;
            if ((style & FontStyle.Italic) == FontStyle.Italic)
                pdfSharpStyle |= XFontStyleEx.Italic;
            if ((style & FontStyle.Underline) == FontStyle.Underline)
                pdfSharpStyle |= XFontStyleEx.Underline;
            if ((style & FontStyle.Strikeout) == FontStyle.Strikeout)
                pdfSharpStyle |= XFontStyleEx.Strikeout;
            return pdfSharpStyle;
        }



        /// <summary>
        /// PNG keeps the alpha channel, so transparent pixels in the bitmap stay transparent when
        /// PDFsharp reads the bytes.
        /// </summary>
        public static XImage ConvertImageToXImage(System.Drawing.Bitmap image)
        {
            using (var ms = new MemoryStream())
            {
                // 원본 Bitmap을 PNG로 저장 (무손실 압축)
                image.Save(ms, System.Drawing.Imaging.ImageFormat.Png);

                // MemoryStream의 위치를 처음으로 되돌림
                ms.Seek(0, SeekOrigin.Begin);

                // PDFSharp에서 해당 Stream을 사용하여 XImage 생성
                XImage ximg = XImage.FromStream(ms);
                return ximg;
            }
        }




        public static XFont ConvertXFont(System.Drawing.Font font)
        {
         

            string fontFamilyName = font.FontFamily.Name;
            // SizeInPoints converts whatever unit the Font was built in, so a font made in pixels
            // or inches still gets the matching point size.
            double size = font.SizeInPoints;

            // Only bold and italic are carried over; underline and strikeout on the source font
            // are not passed on, unlike in ConvertFontStyleToXFontStyleEx.
            XFontStyleEx pdfStyle = XFontStyleEx.Regular;
            if (font.Bold)
                pdfStyle |= XFontStyleEx.Bold;
            if (font.Italic)
                pdfStyle |= XFontStyleEx.Italic;

            // An InvalidOperationException from the XFont constructor is rethrown with the family
            // name in the message, and the original is kept as the inner exception.
            try
            {
                XFont pdfFont = new XFont(fontFamilyName, size, pdfStyle);
                return pdfFont;
            }
            catch (InvalidOperationException ex)
            {
                // 위에서 설명한 대로 IFontResolver가 호출되지 않거나, 폰트 파일이 누락된 경우 발생 가능함.
                throw new InvalidOperationException(
                    $"Failed to create XFont for '{fontFamilyName}'. " +
                    $"Ensure IFontResolver is correctly set and the font file is available.", ex);
            }
        }

        public static XSolidBrush ConvertToXSolidBrush(Brush brush)
        {
            if (brush is System.Drawing.SolidBrush solidBrush)
            {
                // System.Drawing.Color → XColor 변환 (ARGB 값을 활용)
                System.Drawing.Color drawingColor = solidBrush.Color;
                // Alpha is copied as well, so a half-transparent brush stays half-transparent.
                XColor xColor = XColor.FromArgb(drawingColor.A, drawingColor.R, drawingColor.G, drawingColor.B);
                return new XSolidBrush(xColor);
            }
            else
            {
                throw new ArgumentException("Only SolidBrush can be converted to XSolidBrush.");
            }
        }

        public static XPen ConvertToXPen(Pen pen)
        {
            // System.Drawing.Color → XColor 변환 (ARGB 값을 활용)
            XColor xColor = XColor.FromArgb(pen.Color.A, pen.Color.R, pen.Color.G, pen.Color.B);

            // 펜 두께 변환 (System.Drawing.Pen.Width는 float 형식)
            double width = pen.Width;
            // The width is passed through unconverted, so the PDF reads it directly as points.
            XPen xPen = new XPen(xColor, width);

            // DashStyle 매핑
            switch (pen.DashStyle)
            {
                case DashStyle.Solid:
                    // 기본값이므로 별도 설정 없이 사용
                    break;
                case DashStyle.Dash:
                    xPen.DashStyle = PdfSharp.Drawing.XDashStyle.Dash;
                    break;
                case DashStyle.Dot:
                    xPen.DashStyle = PdfSharp.Drawing.XDashStyle.Dot;
                    break;
                case DashStyle.DashDot:
                    xPen.DashStyle = PdfSharp.Drawing.XDashStyle.DashDot;
                    break;
                case DashStyle.DashDotDot:
                    xPen.DashStyle = PdfSharp.Drawing.XDashStyle.DashDotDot;
                    break;
                // With a null or empty pattern, the pen is left with its default solid style.
                case DashStyle.Custom:
                    // Custom 스타일의 경우 DashPattern을 사용하여 사용자 정의 패턴 적용
                    if (pen.DashPattern != null && pen.DashPattern.Length > 0)
                    {
                        // System.Drawing.Pen.DashPattern은 float[] 형식이며,
                        // 각 값은 패턴의 간격을 나타냅니다.
                        // PDFSharp의 XPen.DashPattern은 double[] 형식이므로 변환이 필요합니다.
                        double[] pattern = new double[pen.DashPattern.Length];
                        for (int i = 0; i < pen.DashPattern.Length; i++)
                        {
                            // Each float is widened to double, keeping the same order of dash and
                            // gap lengths.
                            pattern[i] = pen.DashPattern[i];
                        }
                        xPen.DashPattern = pattern;
                        xPen.DashStyle = PdfSharp.Drawing.XDashStyle.Custom;
                    }
                    break;
            }

            return xPen;
        }









    }
}
