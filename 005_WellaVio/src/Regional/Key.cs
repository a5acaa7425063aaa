/*
 * Provides runtime text translation and regional formatting data, kept in static, process-wide
 * lists. Translator.Translate maps a literal to a Key, which is created and reported through
 * OnNewKey the first time the literal is seen. It then looks for that key in
 * RegionalSettings.SelectedLanguage. A missing pair is filled by the OnNewTranslation handler, or
 * by the literal itself when no handler is attached, and is cached. Stored keys and translations
 * are loaded by external ID through Translator.NewKey and Translator.NewTranslation, so keys must
 * be loaded before the translations that refer to them. LanguageSettings and MoneySettings hold
 * separator, date-name and currency defaults.
 */
using System;
using System.Collections.Generic;

namespace WellaVio.Regional
{
    // Represents the literal that is going to be translated, KEY here represents the literal as it appears in the code (in English)
    public class Key
    {
        private string _text;
        private long _externalID;

        public Key(string text, long externalID)
        {
            _text = text;
            _externalID = externalID;
        }

        public string Text
        {
            get { return _text; }
        }

        /// <summary>
        /// Keys indexes a key by the ID it was created with, so setting ExternalID later does not
        /// make GetByExternalID find it under the new value.
        /// </summary>
        public long ExternalID
        {
            get { return _externalID; }
            set { _externalID = value; }
        }
    }
    // A collection of Key Items
    public class Keys : List<Key>
    {
        /// <summary>
        /// Raised only for keys made from an unseen text in GetKey, not for keys loaded through
        /// NewKey(text, externalID).
        /// </summary>
        public event EventNewKey OnNewKey;

        /// <summary>
        /// Dic holds only keys added with an external ID. DicText maps each text to the first key
        /// registered for it. Both must stay in step with the list, so keys should be added through
        /// the NewKey methods rather than List.Add.
        /// </summary>
        private Dictionary<long, Key> Dic = new Dictionary<long, Key>();
        private Dictionary<string, Key> DicText = new Dictionary<string, Key>();

        /// <summary>
        /// A text not seen before gets a new Key with ExternalID 0, which is added to the list and
        /// reported through OnNewKey.
        /// </summary>
        internal Key GetKey(string text)
        {
            // Dictionary.TryGetValue throws ArgumentNullException for a null text.
            DicText.TryGetValue(text, out Key key);
            if (key == null)
                key = NewKey(text);
            return key;
        }

        /// <summary>
        /// The key goes into the list and DicText but not into Dic, so GetByExternalID never finds
        /// it, even after its ExternalID is assigned.
        /// </summary>
        private Key NewKey(string text)
        {
            Key key = new Key(text, 0);
            Add(key);
            DicText.Add(text, key);
            RaiseOnNewKey(key);
            return key;
        }

        private int IndexOf(string text)
        {
            for (int indx = 0; indx < Count; indx++)
                if (this[indx].Text == text) return indx;
            return -1;
        }

        private void RaiseOnNewKey(Key key)
        {
            if (OnNewKey == null) return;
            OnNewKey(key);
        }

        /// <summary>
        /// Dictionary.Add throws ArgumentException when the ID is already present. If the text is
        /// already known, DicText keeps the earlier key, so GetKey and Translate go on using that
        /// one. No OnNewKey is raised here.
        /// </summary>
        internal Key NewKey(string text, long externalID)
        {
            Key key = new Key(text, externalID);
            Add(key);
            Dic.Add(externalID, key);
            if (!DicText.ContainsKey(text))
                DicText.Add(text, key);
            return key;
        }

        internal Key GetByExternalID(long keyID)
        {
            // Returns null for an unknown ID.
            Dic.TryGetValue(keyID, out Key key);
            return key;
        }

        private int IndexOfExternalID(long externalID)
        {
            for (int indx = 0; indx < Count; indx++)
                if (this[indx].ExternalID == externalID) return indx;
            return -1;
        }
        public delegate void EventNewKey(Key key);
    }
    // Used to initialize the Language and the internationalization associated with that Language
    public class Language
    {
        private string _name;
        private string _shortName;
        private long _externalID;
        private LanguageSettings _settings;

        /// <summary>
        /// Each language gets its own LanguageSettings with default values. ShortName is the value
        /// RegionalSettings.FindBySigla matches against.
        /// </summary>
        public Language(string name, string shortName, long externalID)
        {
            _name = name;
            _shortName = shortName;
            _externalID = externalID;
            _settings = new LanguageSettings(this);
        }

        public string Name
        {
            get { return _name; }
        }

        public string ShortName
        {
            get { return _shortName; }
        }

        /// <summary>
        /// Languages searches linearly by this value, so a change takes effect on the next lookup.
        /// When two languages share an ID, the first in list order wins.
        /// </summary>
        public long ExternalID
        {
            get { return _externalID; }
            set { _externalID = value; }
        }

        public LanguageSettings Settings
        {
            get { return _settings; }
        }
    }

    public class LanguageSettings
    {
        private Language parent;
        private string _decimalSymbol;
        private string _groupSymbol;
        private string _timeSeparator;
        private string _dateShortFormat;
        private string _dateSeparator;
        private string _dateLongFormat;
        private string[] _dateDaysLong;
        private string[] _dateDays;
        private string[] _dateDaysShort;
        private string[] _dateMonths;
        private string[] _dateMonthsShort;
        private int _moneyDecimal;
        private MoneyFormats _moneyFormat;
        private String _moneySymbol;
        private System.Globalization.DateTimeFormatInfo _DateTimeFormat;

        /// <summary>
        /// Defaults are a comma decimal symbol, dot grouping, colon time separator, slash date
        /// separator, "dmy" for both date formats, two money decimals, MoneyFormats.After and the
        /// euro sign. Day and month names start out in English.
        /// </summary>
        public LanguageSettings(Language parent)
        {
            this.parent = parent;
            _decimalSymbol = ",";
            _groupSymbol = ".";
            _timeSeparator = ":";
            _dateShortFormat = "dmy";
            _dateSeparator = "/";
            _dateLongFormat = "dmy";
            _moneyDecimal = 2;
            _moneyFormat = MoneyFormats.After;
            _moneySymbol = "€";

            InitDays();
            InitMonths();
        }

        public string DecimalSymbol
        {
            get { return _decimalSymbol; }
            set { _decimalSymbol = value; }
        }

        public string GroupSymbol
        {
            get { return _groupSymbol; }
            set { _groupSymbol = value; }
        }

        public string TimeSeparator
        {
            get { return _timeSeparator; }
            set { _timeSeparator = value; }
        }

        public string DateShortFormat
        {
            get { return _dateShortFormat; }
            set { _dateShortFormat = value; }
        }

        public string DateSeparator
        {
            get { return _dateSeparator; }
            set { _dateSeparator = value; }
        }

        public string DateLongFormat
        {
            get { return _dateLongFormat; }
            set { _dateLongFormat = value; }
        }

        public string[] DateDaysLong
        {
            get { return _dateDaysLong; }
            set { _dateDaysLong = value; }
        }

        public string[] DateDays
        {
            get { return _dateDays; }
            set { _dateDays = value; }
        }

        public string[] DateDaysShort
        {
            get { return _dateDaysShort; }
            set { _dateDaysShort = value; }
        }

        public string[] DateMonths
        {
            get { return _dateMonths; }
            set { _dateMonths = value; }
        }

        public string[] DateMonthsShort
        {
            get { return _dateMonthsShort; }
            set { _dateMonthsShort = value; }
        }

        public int MoneyDecimal
        {
            get { return _moneyDecimal; }
            set { _moneyDecimal = value; }
        }

        public MoneyFormats MoneyFormat
        {
            get { return _moneyFormat; }
            set { _moneyFormat = value; }
        }

        public string MoneySymbol
        {
            get { return _moneySymbol; }
            set { _moneySymbol = value; }
        }

        /// <summary>
        /// Index 0 is Sunday, matching System.DayOfWeek numbering and the seven-entry, Sunday-first
        /// layout that DateTimeFormatInfo day-name properties expect.
        /// </summary>
        void InitDays()
        {
            _dateDays = new string[7];
            _dateDays[0] = "Sunday";
            _dateDays[1] = "Monday";
            _dateDays[2] = "Tuesday";
            _dateDays[3] = "Wednesday";
            _dateDays[4] = "Thursday";
            _dateDays[5] = "Friday";
            _dateDays[6] = "Saturday";

            _dateDaysLong = new string[7];
            _dateDaysLong[0] = "Sunday";
            _dateDaysLong[1] = "Monday";
            _dateDaysLong[2] = "Tuesday";
            _dateDaysLong[3] = "Wednesday";
            _dateDaysLong[4] = "Thursday";
            _dateDaysLong[5] = "Friday";
            _dateDaysLong[6] = "Saturday";

            _dateDaysShort = new string[7];
            _dateDaysShort[0] = "Sun";
            _dateDaysShort[1] = "Mon";
            _dateDaysShort[2] = "Tue";
            _dateDaysShort[3] = "Wed";
            _dateDaysShort[4] = "Thu";
            _dateDaysShort[5] = "Fri";
            _dateDaysShort[6] = "Sat";
        }

        /// <summary>
        /// Thirteen entries with an empty last one, because DateTimeFormatInfo month-name setters
        /// require a 13-element array. Index 0 is January.
        /// </summary>
        void InitMonths()
        {
            _dateMonths = new string[13];
            _dateMonths[0] = "January";
            _dateMonths[1] = "February";
            _dateMonths[2] = "March";
            _dateMonths[3] = "April";
            _dateMonths[4] = "May";
            _dateMonths[5] = "June";
            _dateMonths[6] = "July";
            _dateMonths[7] = "August";
            _dateMonths[8] = "September";
            _dateMonths[9] = "October";
            _dateMonths[10] = "November";
            _dateMonths[11] = "December";
            _dateMonths[12] = "";

            _dateMonthsShort = new string[13];
            _dateMonthsShort[0] = "Jan";
            _dateMonthsShort[1] = "Feb";
            _dateMonthsShort[2] = "Mar";
            _dateMonthsShort[3] = "Apr";
            _dateMonthsShort[4] = "May";
            _dateMonthsShort[5] = "Jun";
            _dateMonthsShort[6] = "Jul";
            _dateMonthsShort[7] = "Aug";
            _dateMonthsShort[8] = "Sep";
            _dateMonthsShort[9] = "Oct";
            _dateMonthsShort[10] = "Nov";
            _dateMonthsShort[11] = "Dec";
            _dateMonthsShort[12] = "";
        }
        /// <summary>
        /// Built on the first read from the day and month arrays and the two separators, then
        /// cached. Assigning new arrays or separators afterwards does not change the object
        /// returned. The genitive month names reuse the plain and short names. If building throws,
        /// that call returns a fresh culture-independent DateTimeFormatInfo instead.
        /// </summary>
        public System.Globalization.DateTimeFormatInfo DateTimeFormat
        {
            get
            {
                try
                {
                    if (_DateTimeFormat == null)
                    {
                        _DateTimeFormat = new System.Globalization.DateTimeFormatInfo();
                        _DateTimeFormat.AbbreviatedDayNames = this._dateDaysShort;
                        _DateTimeFormat.AbbreviatedMonthNames = this._dateMonthsShort;
                        _DateTimeFormat.ShortestDayNames = this._dateDaysShort;
                        _DateTimeFormat.MonthGenitiveNames = _dateMonths;
                        _DateTimeFormat.AbbreviatedMonthGenitiveNames = this._dateMonthsShort;
                        _DateTimeFormat.DayNames = this._dateDays;
                        _DateTimeFormat.MonthNames = this._dateMonths;
                        _DateTimeFormat.TimeSeparator = _timeSeparator;
                        _DateTimeFormat.DateSeparator = _dateSeparator;
                    }
                    return _DateTimeFormat;
                }
                catch
                {
                    return new System.Globalization.DateTimeFormatInfo();
                }
            }
        }

        /// <summary>
        /// Rebuilt on every read. With the default 13-entry array it yields 13 Month objects, the
        /// last numbered 13 with an empty name.
        /// </summary>
        public List<object> Months
        {
            get
            {
                return Month.GetLista(this.DateMonths);
            }
        }
    }
    // Money formatting settings
    public class MoneySettings
    {
        private string _decimalSymbol;
        private string _groupSymbol;
        private string _moneySymbol;
        private MoneyFormats _format;
        private int _decimalPlaces;

        /// <summary>
        /// Same money defaults as LanguageSettings, but held in a separate object, so
        /// RegionalSettings.Money does not follow the selected language's settings.
        /// </summary>
        public MoneySettings()
        {
            _decimalSymbol = ",";
            _groupSymbol = ".";
            _moneySymbol = "€";
            _format = MoneyFormats.After;
            _decimalPlaces = 2;
        }

        public string DecimalSymbol
        {
            get { return _decimalSymbol; }
            set { _decimalSymbol = value; }
        }

        public string GroupSymbol
        {
            get { return _groupSymbol; }
            set { _groupSymbol = value; }
        }

        public string MoneySymbol
        {
            get { return _moneySymbol; }
            set { _moneySymbol = value; }
        }

        public MoneyFormats Format
        {
            get { return _format; }
            set { _format = value; }
        }

        public int DecimalPlaces
        {
            get { return _decimalPlaces; }
            set { _decimalPlaces = value; }
        }
    }
    // A month with its number (starting at 1) and name
    public class Month
    {
        private int _Number;
        private string _Name;

        public Month(int number, string name)
        {
            _Number = number;
            _Name = name;
        }

        public int Number
        {
            get { return _Number; }
        }

        public string Name
        {
            get { return _Name; }
        }

        /// <summary>
        /// Numbers entries from 1 by array position: meses[0] becomes Month 1 and meses[11] becomes
        /// Month 12. Items are typed object, so callers must cast them to Month. A null array
        /// throws NullReferenceException at meses.Length.
        /// </summary>
        public static List<object> GetLista(string[] meses)
        {
            List<object> lista = new List<object>();
            for (int indx = 0; indx < meses.Length; indx++)
                lista.Add(new Month(indx + 1, meses[indx]));
            return lista;
        }
    }
    // A collection of Languages
    public class Languages : List<Language>
    {
        /// <summary>
        /// Appends without checking for an existing ShortName or ExternalID.
        /// </summary>
        public Language NewLanguage(string nome, string sigla, long externalID)
        {
            Language idioma = new Language(nome, sigla, externalID);
            this.Add(idioma);
            return idioma;
        }

        internal Language GetByExtexnalID(long langID)
        {
            // Returns the first language with that ExternalID, or null when there is none.
            int indx = IndexOfExternalID(langID);
            return (indx == -1) ? null : this[indx];
        }

        private int IndexOfExternalID(long externalID)
        {
            for (int indx = 0; indx < this.Count; indx++)
                if (this[indx].ExternalID == externalID) return indx;
            return -1;
        }
    }
    // This is called by the Translator to provide translations on the fly
    public class NewTranslationResult
    {
        private string _text;
        private long _externalID;

        public NewTranslationResult(string text, long extertnalID)
        {
            _text = text;
            _externalID = extertnalID;
        }

        public string Text
        {
            get { return _text; }
        }

        public long ExternalID
        {
            get { return _externalID; }
        }
    }
    public static class RegionalSettings
    {
        private static Languages list = new Languages();
        /// <summary>
        /// Null means no explicit choice. SelectedLanguage then resolves to the first language and
        /// stores it here.
        /// </summary>
        private static Language _selected;
        private static MoneySettings _money = new MoneySettings();

        public static Languages Languages { get { return list; } }

        public static Language SelectedLanguage
        {
            get { return GetSelected(); }
            set { _selected = value; }
        }

        /// <summary>
        /// With exactly one language, it is returned whatever sigla is passed. With several, an
        /// unmatched sigla falls back to the first. For example, with list [pt, en], "fr" gives pt
        /// and "en" gives en. The lookup does not change SelectedLanguage.
        /// </summary>
        public static Language FindBySigla(string sigla)
        {
            if (list.Count == 0)
                list.NewLanguage("Português", "pt", 0);
            Language language;
            if (list.Count != 1)
                language = list.Find(p => p.ShortName == sigla) ?? list[0];
            else
                language = list[0];
            return language;
        }

        private static Language GetSelected()
        {
            if (_selected == null)
                _selected = GetFirstLanguage();
            return _selected;
        }

        private static Language GetFirstLanguage()
        {
            if (list.Count > 0)
                return list[0];
            // Adds the same Portuguese default, with ID 0, as FindBySigla. Each path adds it only
            // when the list is empty, so it is never created twice.
            list.NewLanguage("Português", "pt", 0);
            return list[0];
        }

        public static MoneySettings Money { get { return _money; } }

        /// <summary>
        /// An unknown ID sets _selected to null, so the next SelectedLanguage read falls back to
        /// the first language.
        /// </summary>
        public static void SelectLanguageByExternalID(long externalID) => _selected = list.GetByExtexnalID(externalID);
    }

    public class Translation
    {
        private Language _language;
        private Key _key;
        private string _text;
        private long _externalID;

        /// <summary>
        /// With a null result, the key's literal text is used and ExternalID is 0.
        /// </summary>
        public Translation(Language lang, Key key, NewTranslationResult result)
        {
            _language = lang;
            _key = key;

            // If a user-defined function provided translations for the Texts use those
            if (result == null)
            {
                _text = key.Text;
                _externalID = 0;
            }
            else
            {
                _text = result.Text;
                _externalID = result.ExternalID;
            }
        }

        public Language Language
        {
            get { return _language; }
        }

        public Key Key
        {
            get { return _key; }
        }

        public string Text
        {
            get { return _text; }
        }

        public long ExternalID
        {
            get { return _externalID; }
            set { _externalID = value; }
        }
    }
    public class Translations : List<Translation>
    {
        public delegate NewTranslationResult EventNewTranslation(Language lang, Key key);

        public event EventNewTranslation OnNewTranslation;

        /// <summary>
        /// Language and Key do not override Equals, so matching compares instances. An unmatched
        /// pair gets a new translation through OnNewTranslation.
        /// </summary>
        internal string Translate(Language language, Key key)
        {
            // Linear scan over every cached translation, returning the first pair that matches.
            int indx = IndexOf(language, key);
            if (indx > -1)
                return this[indx].Text;
            // The new translation is stored, so the handler runs only once for each language and
            // key pair.
            return NewTranslation(language, key).Text;
        }

        private Translation NewTranslation(Language language, Key key) 
        {
            // The handler runs before anything is added, so if it throws, the list is left
            // unchanged.
            Translation trans = new Translation(language, key, RaiseOnNewTranslation(language, key));
            Add(trans);
            return trans;
        }

        private int IndexOf(Language language, Key key)
        {
            for (int indx = 0; indx < Count; indx++)
                if (this[indx].Language.Equals(language) && this[indx].Key.Equals(key))
                    return indx;
            return -1;
        }

        /// <summary>
        /// For the instance that Translator owns, a subscriber is attached at creation, so
        /// Translator.t_OnNewTranslation decides the result.
        /// </summary>
        private NewTranslationResult RaiseOnNewTranslation(Language lang, Key key) => OnNewTranslation == null ? new NewTranslationResult(key.Text, 0) : OnNewTranslation(lang, key);

        /// <summary>
        /// Both IDs are resolved first. An unknown language or key ID makes the call do nothing,
        /// which is why keys must be registered with Translator.NewKey beforehand. The key is found
        /// by external ID, so if two keys share a text, a translation loaded for the second is not
        /// the one Translate reaches through GetKey.
        /// </summary>
        internal void NewTranslation(long langID, long keyID, string text, long externalID) => NewTranslation(RegionalSettings.Languages.GetByExtexnalID(langID), Translator.Keys.GetByExternalID(keyID), text, externalID);

        internal void NewTranslation(Language lang, Key key, string text, long externalID)
        {
            // Existing pairs are not checked. Adding a pair twice keeps both, and Translate
            // returns whichever comes first in the list.
            if (lang == null || key == null) return;
            Add(new Translation(lang, key, new NewTranslationResult(text, externalID)));
        }

        /// <summary>
        /// Matches on the language's ExternalID rather than the instance, so every language sharing
        /// that ID is included, in list order.
        /// </summary>
        public List<Translation> GetTranslationList(long LanguageID)
        {
            List<Translation> l = new List<Translation>();
            for (int i = 0; i < Count; i++)
                if (this[i].Language.ExternalID == LanguageID)
                    l.Add(this[i]);
            return l;
        }
    }
    public static class Translator
    {
        public delegate void EventNewKey(Key key);

        public delegate NewTranslationResult EventNewTranslation(Language lang, Key key);

        public static event EventNewKey OnNewKey;

        public static event EventNewTranslation OnNewTranslation;

        /// <summary>
        /// Static field initializers run in textual order, so both handlers are attached before any
        /// caller can reach Keys or Translations.
        /// </summary>
        private static Keys _keys = InitKeys();
        private static Translations _trans = InitTranslations();
        /// <summary>
        /// Starts inactive. Until Active is set, Translate and TranslateFormat return their input
        /// and create no keys.
        /// </summary>
        private static bool _active = false;

        public static Keys Keys { get { return _keys; } }

        private static Keys InitKeys()
        {
            Keys keys = new Keys();
            keys.OnNewKey += new Keys.EventNewKey(k_OnNewKey);
            return keys;
        }

        /// <summary>
        /// Registers a key from stored data. No OnNewKey event is raised for it.
        /// </summary>
        public static Key NewKey(string key, long externalID) => _keys.NewKey(key, externalID);

        public static Translations Translations { get { return _trans; } }

        private static Translations InitTranslations()
        {
            Translations t = new Translations();
            t.OnNewTranslation += new Translations.EventNewTranslation(t_OnNewTranslation);
            return t;
        }

        public static void NewTranslation(long langID, long keyID, string text, long externalID) => _trans.NewTranslation(langID, keyID, text, externalID);

        /// <summary>
        /// Uses the key of that text, made with ExternalID 0 when new. The text is attached to the
        /// language selected at call time.
        /// </summary>
        public static void NewTranslation(string Key, string text) => _trans.NewTranslation(RegionalSettings.SelectedLanguage, _keys.GetKey(Key), text, 0);

        public static Boolean Active { get { return _active; } set { _active = value; } }

        public static string Translate(string text)
        {
            // Null and empty input give "" even when Active is false, whereas any other input is
            // returned unchanged in that state.
            if (string.IsNullOrEmpty(text))
                return "";
            if (!_active)
                return text;
            Key key = _keys.GetKey(text);
            return _trans.Translate(RegionalSettings.SelectedLanguage, key);
        }

        /// <summary>
        /// Example: "Total@ of {0}" with pars {5} splits into "Total" and " of {0}". Each part is
        /// translated as its own literal, the parts are rejoined with '@', and the result is
        /// formatted, giving "Total@ of 5" when neither part has a different translation. The '@'
        /// stays in the output. Placeholders are filled after translation, so translated parts must
        /// keep their {n} markers, and string.Format throws FormatException for an index beyond
        /// pars. When inactive, the text is returned with its placeholders unfilled.
        /// </summary>
        public static string TranslateFormat(string text, params object[] pars)
        {
            if (string.IsNullOrEmpty(text))
                return "";
            if (!_active)
                return text;
            string[] values = text.Split(new char[] { '@' });
            for (int i = 0; i < values.Length; i++)
                if (values[i] != "") values[i] = GetTranslation(values[i]);
            text = string.Join("@", values);
            text = string.Format(text, pars);
            return text;
        }

        /// <summary>
        /// Translates even while Active is false. A null text throws from the key lookup.
        /// </summary>
        public static string GetTranslation(string text)
        {
            Key key = _keys.GetKey(text);
            return _trans.Translate(RegionalSettings.SelectedLanguage, key);
        }

        private static void k_OnNewKey(Key key)
        {
            if (OnNewKey == null) return;
            OnNewKey(key);
        }

        /// <summary>
        /// Without a subscriber, the literal itself is used with ExternalID 0 and is then cached
        /// like any other translation.
        /// </summary>
        private static NewTranslationResult t_OnNewTranslation(Language lang, Key key) => OnNewTranslation == null ? new NewTranslationResult(key.Text, 0) : OnNewTranslation(lang, key);
    }
}
