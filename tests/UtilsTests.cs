/*
 * These tests pin down the behaviour of the library's conversion, comparison, translation and
 * utility helpers by asserting exact outputs for chosen inputs. They run one at a time because the
 * regional settings, the translator's state and the IO progress callback are process-wide. Each
 * test that changes shared state puts it back in a finally block. That way, later tests see the
 * default language, an inactive translator and no progress callback.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using WellaVio.Regional;
using WellaVio.Server;
using WellaVio.Types;
using WellaVio.Types.Trees;
using WellaVio.Types.Enums;
using WellaVio.Types.Enums2;
using WellaVio.Utils;
using Xunit;

namespace WellaVio.Tests
{
    /// <summary>Regional settings and the translator are process-wide: these tests run one at a time.</summary>
    [Collection("bgApplicationBase")]
    public class UtilsTests
    {
        /// <summary>
        /// Every expected string assumes the default language is selected, so a test that changes
        /// the language must restore it first.
        /// </summary>
        [Fact]
        public void NumbersMoneyAndDatesFollowTheRegionalSettings()
        {
            // The default language: "," decimals, "." groups, the euro after the value, d/m/y.
            Assert.Equal("1.234,50", bgConv.ToStr(1234.5, 2));
            // Converting a value to text and back must return the same number, so the group dots
            // are ignored when parsing.
            Assert.Equal(1234.5, bgConv.ToDouble(bgConv.ToStr(1234.5, 2)));
            Assert.Equal("1.234.567,89€", bgConv.MoneyToStr(1234567.891m));
            Assert.Equal("2,34€", bgConv.ToStr(2.341m, -1, true, ""));
            // The midpoint -2.345 rounds away from zero to -2,35.
            Assert.Equal("-2,35", bgConv.ToStr(-2.345m, 2, false, ""));
            Assert.Equal("2,5€", bgConv.GetSymbolToStr(2.5m));
            Assert.Equal(-12.5m, bgConv.StrToMoney("-12,50€"));
            // Non-digit characters inside the text are dropped, so "-4a2" reads as -42.
            Assert.Equal(-42, bgConv.ToInt("-4a2"));

            DateTime d = new DateTime(2024, 3, 5, 14, 3, 7);
            Assert.Equal("05/03/2024", bgConv.DateToStr(d));
            Assert.Equal(d, bgConv.ToDate("05/03/2024 14:03:07"));
            Assert.Equal("14:03", bgConv.TimeToStr(d, "hm"));
            Assert.Equal("20240305140307", bgConv.DateTimeToStr(d));
            Assert.Equal(d, bgConv.ToDateTime("240305140307", true));
            Assert.Equal(new DateTime(2024, 1, 1), bgConv.GetDate(1, 2024, true));
            Assert.Equal(new DateTime(2024, 2, 29), bgConv.GetLastMonthDay(new DateTime(2024, 2, 10)));
            // Hours count the whole span: 1 day 2 hours becomes 24 + 2 = 26.
            Assert.Equal("26:05", CustomFormatter.Format(new TimeSpan(1, 2, 5, 0), "hh:mm"));
            Assert.Equal("05 March 2024", CustomFormatter.Format(d, "dd MMMM yyyy"));
            Assert.Equal(new DateTime(2024, 3, 5), new AssemblyBuildDate("05-03-2024").BuildDate);

            // Changing only the last digit of a passing number makes it fail.
            Assert.True(bgConv.TestaNIF("123456789"));
            Assert.False(bgConv.TestaNIF("123456788"));
            Assert.False(bgConv.TestaNIF("423456789"));
            Assert.Equal(new[] { "1100", "148" }, new[] { bgConv.CodigoPostal("1100-148"), bgConv.CodigoPostalExtensao("1100-148") });
            string barcode = bgConv.EncodeCB("123", 2);
            Assert.Equal(10, barcode.Length);
            Assert.Equal("000001232", bgConv.DecodeCB(barcode, 2));
            // Shifting the first digit by one (9 wraps to 0) makes decoding return an empty
            // string, so the encoded form carries a check over its digits.
            Assert.Equal("", bgConv.DecodeCB((barcode[0] - '0' + 1) % 10 + barcode.Substring(1), 2));
            // The bytes are written lowest first: 0x102 is bytes 02 and 01, giving "0201".
            Assert.Equal("0201", bgConv.GetLongAsHex(0x102));
            // Each pair of hex digits becomes one character, so 41 42 gives "AB".
            Assert.Equal("AB", bgConv.GetHexValAsInt("4142"));
            Assert.Equal(255, bgConvert.HexToLong("FF"));
            Assert.Equal("00FF", bgConvert.LongToHex(255, 4));
            Assert.Equal("Acao e", bgConv.RemoveCaracteres("Ação é"));
            // The exact string is pinned so that stored encoded passwords keep matching.
            Assert.Equal("5F-4D-CC-3B-5A-A7-65-D6-1D-83-27-DE-B8-82-CF-99", bgConv.EncodePasswords("password"));
            Assert.Equal(DaysWeek.Friday, bgConv.Parse("Friday", typeof(DaysWeek), null));
            Assert.Equal(12, bgConv.Parse("12", typeof(int), null));
            Assert.Equal("14:03:07", new bgTime(d).ToString());
        }

        [Fact]
        public void DatesCompareAndPeriodsHoldTheirDays()
        {
            DateTime a = new DateTime(2024, 3, 5, 23, 0, 0), b = new DateTime(2024, 3, 6);
            Assert.Equal(1, bgCompare.Dates(a, b));
            Assert.Equal(0, bgCompare.Dates(a, a.Date));
            Assert.Equal(0, bgCompare.String("Ação", "ACAO"));
            Assert.Equal(-1, bgCompare.String("abc", "abd"));
            // The upper bound is inclusive: 10:00 lies within 9:00 to 10:00.
            Assert.True(bgCompare.TimeHMIn(new DateTime(1, 1, 1, 10, 0, 0), new DateTime(1, 1, 1, 9, 0, 0), new DateTime(1, 1, 1, 10, 0, 0)));
            // From 9:45 to 10:30 is 45 minutes, whichever order the arguments come in.
            Assert.Equal(45, bgCompare.DiferencaTimeM(new DateTime(1, 1, 1, 10, 30, 0), new DateTime(1, 1, 1, 9, 45, 0)));

            DatePeriod march = new DatePeriod(2024, 3);
            Assert.True(march.IsIn(new DateTime(2024, 3, 1, 12, 0, 0)));
            Assert.True(march.IsIn(new DateTime(2024, 3, 31)));
            Assert.False(march.IsIn(new DateTime(2024, 4, 1)));
            // A month period built from year and month lists each of its days, 31 for March 2024.
            Assert.Equal(31, march.Datas.Count);
            DatePeriod day = new DatePeriod(b, b);
            Assert.Equal(new[] { b }, day.Datas);
            Assert.True(new DatePeriodList { day, march }.IsIn(b));
            Assert.False(new DatePeriodList { day }.IsIn(a));

            // 5 March 2024 is a Tuesday and 10 March 2024 is a Sunday, so the weekday set is on
            // for the first and off for the second.
            Assert.True(WeekBool.DaysOfWeek.IsOn(a));
            Assert.False(WeekBool.DaysOfWeek.IsOn(new DateTime(2024, 3, 10)));
            // 1 of 3 gives 33. Results above the whole are capped at 100 (5 of 4), and 0 of 0
            // counts as complete.
            Assert.Equal(33, MathUtils.Percentage(1, 3));
            Assert.Equal(100, MathUtils.Percentage(5L, 4L));
            Assert.Equal(100, MathUtils.Percentage(0, 0));
        }

        [Fact]
        public void TranslatorAsksOnceForEachNewTextAndKeepsItsKeys()
        {
            // The current language and the added language are kept so the finally block can undo
            // both.
            Language before = RegionalSettings.SelectedLanguage;
            Language en = RegionalSettings.Languages.NewLanguage("English", "en", 2002);
            List<string> newKeys = new List<string>();
            Translator.EventNewKey onKey = k => newKeys.Add(k.Text);
            Translator.EventNewTranslation onTranslation = (lang, key) => new NewTranslationResult("[" + key.Text + "]", 0);
            Translator.OnNewKey += onKey;
            try
            {
                Translator.NewKey("Hello", 9001);
                Translator.NewTranslation(2002, 9001, "Hi", 1);
                RegionalSettings.SelectLanguageByExternalID(2002);
                Assert.Same(en, RegionalSettings.SelectedLanguage);
                // A translation exists, but the translator is still inactive, so the source text
                // comes back unchanged.
                Assert.Equal("Hello", Translator.Translate("Hello"));
                Translator.Active = true;
                Assert.Equal("Hi", Translator.Translate("Hello"));

                Translator.OnNewTranslation += onTranslation;
                Assert.Equal("[Bye 1]", Translator.Translate("Bye 1"));
                Translator.OnNewTranslation -= onTranslation;
                Assert.Equal("[Bye 1]", Translator.Translate("Bye 1"));
                Assert.Equal(new[] { "Bye 1" }, newKeys);
                Assert.Single(Translator.Translations.GetTranslationList(2002), t => t.Key.Text == "Bye 1");

                Translator.NewTranslation("Yes 1", "Sim");
                Translator.NewTranslation("No 1", "Não");
                Assert.Equal("Não", Translator.Translate("No 1"));
                // The text is split at '@', each part is translated on its own, and the arguments
                // are filled in afterwards. So "Hello@{0}" becomes "Hi@5".
                Assert.Equal("Hi@5", Translator.TranslateFormat("Hello@{0}", 5));
                // A trailing empty part stays empty but keeps its separator.
                Assert.Equal("Hi@", Translator.TranslateFormat("Hello@"));
                Translator.NewTranslation("Hello all", "Hey everyone");
                Assert.Equal("Hi@Hey everyone", Translator.TranslateFormat("Hello@Hello all"));
                Assert.Same(en, RegionalSettings.FindBySigla("en"));
            }
            finally
            {
                // Restoring the shared state here keeps these changes from leaking into other
                // tests in the collection.
                Translator.Active = false;
                Translator.OnNewKey -= onKey;
                RegionalSettings.SelectedLanguage = before;
                RegionalSettings.Languages.Remove(en);
            }
        }

        /// <summary>
        /// Length throws, so the copy cannot size its work from the source and must read until the
        /// end.
        /// </summary>
        private class NoSeekStream : MemoryStream
        {
            public NoSeekStream(byte[] b) : base(b) { }
            public override bool CanSeek => false;
            public override long Length => throw new NotSupportedException();
        }

        private class TestServer : IServer
        {
            /// <summary>
            /// The event lets the test block until Start has been called, with a timeout.
            /// </summary>
            public readonly System.Threading.ManualResetEvent Started = new System.Threading.ManualResetEvent(false);
            public bool Stopped;
            public bool Start() { Started.Set(); return true; }
            public void Stop() => Stopped = true;
            public DateTime LastKeepAlive => DateTime.Now;
        }

        /// <summary>
        /// The constructor argument sets how often the list reloads. Items exposes the inner list
        /// for the assertions.
        /// </summary>
        private class Reloading : AutoRefreshList<int>
        {
            public Reloading() : base(50) { }
            public List<int> Items => list;
        }

        [Fact]
        public void UtilitiesCopyStreamsBuildResultsAndTrees()
        {
            int loads = 0;
            Reloading reloading = new Reloading { OnLoadList = l => l.Add(++loads) };
            // The first load runs at construction.
            Assert.Equal(new[] { 1 }, reloading.Items);
            System.Threading.Thread.Sleep(300);
            // After the wait the list holds only [2]: the reload cleared the old contents and ran
            // the loader once more.
            Assert.Equal(new[] { 2 }, reloading.Items);

            List<int> progress = new List<int>();
            IOUtils.ProgressDelegate = p => progress.Add(p);
            try
            {
                MemoryStream dest = new MemoryStream();
                IOUtils.CopyStreams(new NoSeekStream(new byte[70000]), dest);
                Assert.Equal(70000, dest.Length);
                // A 70000-byte copy without a known length reports progress once, at 100.
                Assert.Equal(new[] { 100 }, progress);
            }
            finally { IOUtils.ProgressDelegate = null; }

            Assert.Equal("cde", StringUtils.Right("abcde", 2));
            // Both indexes are excluded, so 0 and 3 give the characters at 1 and 2.
            Assert.Equal("bc", StringUtils.BetweenIndexes("abcd", 0, 3));
            Assert.Equal("ab", StringUtils.SafeLeft("ab", 5));
            Assert.Equal(new byte[] { 0x0A, 0xFF }, StringUtils.HexStringToByteArray("0AFF"));
            Assert.Equal("", StringUtils.Capitalize(""));

            // Resource managers share one cache: a name missing from a form's resources stays
            // missing there, and found in the strings.
            Assert.Null(new bgComponentResourceManager(typeof(WellaVio.Forms.Norlezo.frmLogin)).GetObject("_0"));
            // The same name that the form's resources lack resolves here to "0".
            Assert.Equal("0", new bgResourceManager("WellaVio.Strings.bgResources", typeof(WellaVio.Strings.bgResources).Assembly).GetObject("_0"));

            Result r = Result.Error("{0} of {1}", 1, 2);
            Assert.True(r.NotOk);
            Assert.Equal("1 of 2", r.Message);
            Assert.Equal(5, Result<int>.NewOk(5).Value);
            Assert.False(SecurityResult.ErrorDisable("off").Enable);
            Assert.Equal(7, WebResult.NewOk(7).ID);

            List<IEnumItem> items = EnumData.GetEnumList<ApplicationTypes>();
            Assert.Equal(ApplicationTypes.Select, (ApplicationTypes)items[0].Value);
            // The first item is Select, named by its identifier.
            Assert.Equal("Select", items[0].Name);

            Tree<string> tree = new Tree<string>();
            tree.Add("root");
            tree[0].Childs.Add("leaf");
            // Adding to Childs sets the child's Parent to the owning node.
            Assert.Same(tree[0], tree[0].Childs[0].Parent);
            Assert.Equal("leaf", tree[0].FindItem(v => v == "leaf").Value);

            int raised = 0;
            Events.Raise(() => raised++);
            // Raising through a null handler does nothing and does not throw.
            Events.Raise<int>(null, 1);
            Assert.Equal(1, raised);

            TestServer server = new TestServer();
            ServiceThread service = new ServiceThread { Server = server };
            service.Start();
            // Start returns before the server has started, so the test waits up to five seconds
            // for it.
            Assert.True(server.Started.WaitOne(5000));
            service.Stop();
            // Stop is passed on to the server.
            Assert.True(server.Stopped);
        }
    }
}
