/*
 * Starts the program. Fonts for PDF export are registered first, then visual styles are switched
 * on and frmMain runs as the main form on a single-threaded apartment thread, which Windows Forms
 * dialogs need.
 */
using System;
using System.Windows.Forms;

namespace GardeLia
{
    public static class Program
    {
        [STAThread]
        static void Main()
        {
            RegisterFonts();
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new frmMain());
        }

        // The PDF fonts: the project's resolver, and for the families it does not know (under Mono a
        // System.Drawing font reports the family fontconfig substituted) PDFsharp's failsafe resolver
        public static void RegisterFonts()
        {
            // Set once at start-up so that every PDF drawn later, such as the invoice export,
            // resolves its fonts through these global resolvers.
            PdfSharp.Fonts.GlobalFontSettings.FontResolver = new VelmeVia.CustomFontResolver();
            PdfSharp.Fonts.GlobalFontSettings.FallbackFontResolver = new PdfSharp.Snippets.Font.FailsafeFontResolver();
        }
    }
}
