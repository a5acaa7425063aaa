/*
 * Either prints a document at once or shows it in a modal preview window, depending on
 * ReportSettings.Preview. A null settings object counts as no preview. Run opens the preview
 * maximised at 120% zoom, while RunDocument uses a window size given by the caller at 100% zoom.
 */
using System.Resources;
using System.Drawing.Printing;
using System.Drawing;
using System.Windows.Forms;

namespace WellaVio.Print
{
    public static class PrintPreview
    {
        public static void Run(PrintDocument doc, ReportSettings settings)
        {
            if (settings == null || !settings.Preview)
            {
                // Direct printing leaves the document's own printer settings as they are;
                // settings.PrinterSettings is applied only on the preview path.
                doc.Print();
                return;
            }
            PrintPreviewDialog dialog = new PrintPreviewDialog();
            dialog.WindowState = FormWindowState.Maximized;
            dialog.StartPosition = FormStartPosition.CenterParent;
            dialog.Text = settings.Title;
            dialog.Icon = settings.FormIcon;
            dialog.TopLevel = true;
            dialog.ShowIcon = true;
            dialog.Document = doc;
            dialog.Document.PrinterSettings = settings.PrinterSettings;
            dialog.PrintPreviewControl.Zoom = 1.2;
            // ShowDialog is modal, so Run and RunDocument return only after the user closes the
            // preview.
            dialog.ShowDialog();
        }	
        public static void RunDocument(PrintDocument doc, ReportSettings settings, int width, int height)
        {
            if (settings == null || !settings.Preview)
            {
                doc.Print();
                return;
            }
            PrintPreviewDialog dialog = new PrintPreviewDialog();
            dialog.StartPosition = FormStartPosition.CenterParent;
            dialog.Text = settings.Title;
            dialog.Icon = settings.FormIcon;
            dialog.TopLevel = true;
            dialog.ShowIcon = true;
            dialog.Document = doc;
            dialog.Document.PrinterSettings = settings.PrinterSettings;
            dialog.PrintPreviewControl.Zoom = 1;
            // Width and height are in pixels and set the whole dialog, toolbar included, not the
            // page area.
            dialog.Size = new System.Drawing.Size(width, height);
            dialog.ShowDialog();
        }

    }
}
