/*
 * Keeps per-thread state in named thread data slots: a temporary ticket width, a force-print flag
 * and a list of PDF byte arrays. The static constructor obtains the slots once, and every setter
 * and getter then reads or writes only the calling thread's value. Code that stores PDFs and code
 * that collects them must therefore run on the same thread. The getters fall back to defaults:
 * width -1, flag false, and an empty list created on demand. It also turns an image into PNG
 * bytes.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Threading;

namespace WellaVio.Norlezo.Reports
{
    // Static extension class
    public static class ExtensionMethods
    {
        /// <summary>
        /// GetNamedDataSlot reuses an existing slot of the same name, so the slot is shared
        /// process-wide while its value still differs per thread.
        /// </summary>
        static ExtensionMethods()
        {
            ForcePrintPdfDataStoreSlot = Thread.GetNamedDataSlot(nameof(ForcePrintPdfDataStoreSlot));
            PdfDataStoreSlot = Thread.GetNamedDataSlot(nameof(PdfDataStoreSlot));
            PdfDataStoreWidthSlot = Thread.GetNamedDataSlot(nameof(PdfDataStoreWidthSlot));
        }

        public static LocalDataStoreSlot PdfDataStoreWidthSlot { get; set; }

        public static byte[] ImageToArray(Image img)
        {
            using (var stream = new MemoryStream())
            {
                // The output is always PNG, whatever format the source image had.
                img.Save(stream, ImageFormat.Png);
                return stream.ToArray();
            }
        }

        public static LocalDataStoreSlot PdfDataStoreSlot { get; set; }
        public static LocalDataStoreSlot ForcePrintPdfDataStoreSlot { get; set; }

        public static void SetTemporaryTicketWidth(int width)
        {
            Thread.SetData(PdfDataStoreWidthSlot, width);
        }
        public static int GetTemporaryTicketWidth()
        {
            // An unset slot holds null, so the pattern fails and -1 means no width was set.
            return Thread.GetData(PdfDataStoreWidthSlot) is int ret ? ret : -1;
        }
        public static void SetForcePrintPdf(bool forcePrint)
        {
            Thread.SetData(ForcePrintPdfDataStoreSlot, forcePrint);
        }
        public static bool ShouldPrintForcedPdf()
        {
            // An unset slot or a non-bool value reads as false.
            return Thread.GetData(ForcePrintPdfDataStoreSlot) is bool force && force;
        }
        public static void PreparePdfStore()
        {
            // An existing list is kept, so PDFs stored earlier on this thread survive repeated
            // calls.
            if (Thread.GetData(PdfDataStoreSlot) is List<byte[]>)
                return;

            Thread.SetData(PdfDataStoreSlot, new List<byte[]>());
        }
        public static void ClearPdfStore()
        {
            var data = Thread.GetData(PdfDataStoreSlot);
            // A missing list is replaced by a new empty one, while an existing list is cleared in
            // place, so references already taken from GetPdfStore also see it empty.
            if (!(data is List<byte[]>))
                Thread.SetData(PdfDataStoreSlot, new List<byte[]>());

            if (data is List<byte[]> list)
                list.Clear();
        }
        public static List<byte[]> GetPdfStore()
        {
            PreparePdfStore();
            return Thread.GetData(PdfDataStoreSlot) as List<byte[]>;
        }
        public static void StorePdfFile(byte[] pdfBytes)
        {
            var pdfList = GetPdfStore();
            // The list is the thread's live store, so the bytes accumulate until ClearPdfStore
            // runs.
            pdfList?.Add(pdfBytes);
        }
    }

}
