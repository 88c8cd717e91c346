/*
 * Wraps the standard controller so a print job behaves the same on .NET and Mono. OnStartPrint
 * resets the job state and, on Mono only, points the job at a temporary spool file. OnStartPage
 * returns each page's Graphics, rebuilt to layout units on Mono. OnEndPage collects page
 * cancellations, and OnEndPrint sends or drops the job and deletes the spool file. The graphics,
 * spool and cancelled fields carry state between these calls, so one instance serves one job at a
 * time, started before its pages and ended after them.
 */
using System;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;

namespace GardeLia
{
    // Prints as StandardPrintController does. Under Mono a printer page takes text in points whatever its page
    // unit and hands the same Graphics to every page, so there each page is set anew to points scaled to the
    // 1/100 inch that the print layouts use; a job with a cancelled page is dropped, as on .NET, instead of
    // being sent. Mono's print preview leaves its own controller on the document, which this one replaces.
    public class PagePrintController : StandardPrintController
    {
        /// <summary>
        /// Evaluated once per process. The Mono runtime defines a type named Mono.Runtime and .NET
        /// Framework does not, so every other runtime check reads this flag.
        /// </summary>
        static readonly bool mono = Type.GetType("Mono.Runtime") != null;
        Graphics graphics;
        string spool;
        bool cancelled;

        public override void OnStartPrint(PrintDocument document, PrintEventArgs e)
        {
            // Cleared first on both runtimes so that a cancellation from an earlier job on the
            // same instance cannot drop this one.
            cancelled = false;
            if (!mono)
            {
                base.OnStartPrint(document, e);
                return;
            }
            // Mono sends the job from a file when it ends; this one is named here so that a dropped job leaves none
            PrinterSettings settings = document.PrinterSettings;
            // The user's print-to-file choice and file name are kept here and put back right after
            // the base call. Only the job started there is redirected, and the document's settings
            // look unchanged afterwards.
            bool printToFile = settings.PrintToFile;
            string printFileName = settings.PrintFileName;
            settings.PrintToFile = true;
            settings.PrintFileName = spool = Path.GetTempFileName();
            base.OnStartPrint(document, e);
            settings.PrintToFile = printToFile;
            settings.PrintFileName = printFileName;
        }

        public override Graphics OnStartPage(PrintDocument document, PrintPageEventArgs e)
        {
            // Kept in a field so OnEndPrint can dispose it when a Mono job is dropped.
            graphics = base.OnStartPage(document, e);
            if (mono)
            {
                // The transform is reset first because Mono hands the same Graphics to every page,
                // and scaling an already scaled object would compound. 0.72 maps 100 layout units,
                // one inch at 1/100 inch, to 72 points, which is also one inch.
                graphics.ResetTransform();
                graphics.PageUnit = GraphicsUnit.Point;
                graphics.ScaleTransform(0.72f, 0.72f);
            }
            return graphics;
        }

        public override void OnEndPage(PrintDocument document, PrintPageEventArgs e)
        {
            // OR-ed, so one cancelled page marks the whole job and a later page cannot clear it.
            cancelled |= e.Cancel;
            base.OnEndPage(document, e);
        }

        public override void OnEndPrint(PrintDocument document, PrintEventArgs e)
        {
            // On Mono a cancelled job skips the base end-of-print, so the spooled output is never
            // sent and only the page Graphics is released. Otherwise the base call ends the job
            // normally.
            if (mono && cancelled)
                graphics.Dispose();
            else
                base.OnEndPrint(document, e);
            // Runs whether the job was sent or dropped. spool is only ever set on the Mono path.
            if (spool != null)
                File.Delete(spool);
        }
    }
}
