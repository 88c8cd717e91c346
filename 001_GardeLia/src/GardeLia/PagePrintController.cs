using System;
using System.Drawing;
using System.Drawing.Printing;

namespace GardeLia
{
    // Prints as StandardPrintController does. Under Mono a printer page is drawn in points whatever its
    // page unit, so there the page is scaled to the 1/100 inch that the print layouts use; and Mono's
    // print preview leaves its own controller on the document, which this one replaces before printing.
    public class PagePrintController : StandardPrintController
    {
        public override Graphics OnStartPage(PrintDocument document, PrintPageEventArgs e)
        {
            Graphics graphics = base.OnStartPage(document, e);
            if (Type.GetType("Mono.Runtime") != null)
                graphics.ScaleTransform(0.72f, 0.72f);
            return graphics;
        }
    }
}
