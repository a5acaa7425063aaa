/*
 * Bundles what a print run needs: printer settings, a preview flag, the preview window's title and
 * icon, plus a report number, series id, settings type and PDF path. The three constructors differ
 * only in which of title, icon and SerieID they fill. The others are left as an empty title, a
 * null icon or SerieID 0. Only RPTNumber and PDFFile can change after construction.
 */
using System.Drawing.Printing;
using System;
using System.Drawing;

namespace WellaVio.Print
{
    /// <summary>
    /// PrinterSettings is never null: a null PrinterSettings argument is replaced by new
    /// PrinterSettings(), which targets the default printer.
    /// </summary>
    public class ReportSettings
    {
        private string _RPTNumber;
        private SettingsTypes _SettingsTipos;
        private long _serieID;
        private string _Title;
        private Icon _formIcon;
        private PrinterSettings _settings;
        /// <summary>
        /// Read by PrintPreview: false sends the document straight to the printer, and true opens
        /// the preview dialog.
        /// </summary>
        private bool _preview = false;

        public ReportSettings(PrinterSettings settings, bool preview, string Title, Icon formIcon, SettingsTypes tipos = SettingsTypes.Nenhum)
        {
            _settings = settings;
            if (_settings == null) _settings = new PrinterSettings();
            _preview = preview;
            _Title = Title;
            _formIcon = formIcon;
            _SettingsTipos = tipos;
        }


        // Implementation with SerieID
        public ReportSettings(PrinterSettings settings, bool preview, long SerieID, SettingsTypes tipos = SettingsTypes.Nenhum)
        {
            _settings = settings;
            if (_settings == null) _settings = new PrinterSettings();
            _preview = preview;
            _serieID = SerieID;
            // An empty title leaves the preview window's caption blank.
            _Title = "";
            _formIcon =null;
            _SettingsTipos = tipos;
        }

        public ReportSettings(PrinterSettings settings, bool preview, SettingsTypes tipos = SettingsTypes.Nenhum)
        {
            _settings = settings;
            if (_settings == null) _settings = new PrinterSettings();
            _preview = preview;
            _Title = "";
            _formIcon = null;
            _SettingsTipos = tipos;
        }

        public string RPTNumber 
        { 
            get { return _RPTNumber; }
            set { _RPTNumber = value; } 
        }
        public SettingsTypes SettingsTipos { get { return _SettingsTipos; } }

        public long SerieID { get { return _serieID; } }

        public string Title { get { return _Title; } }

        public Icon FormIcon { get { return _formIcon; } }

        public PrinterSettings PrinterSettings { get{ return _settings; } }

        public bool Preview { get { return _preview; } }

        /// <summary>
        /// Static form of the PrinterSettings property that returns null for a null argument
        /// instead of throwing.
        /// </summary>
        public static PrinterSettings GetPrinterSettings(ReportSettings settings) => settings?._settings;

        public String PDFFile { get; set; }
    }
}
