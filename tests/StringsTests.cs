/*
 * Checks that the resource class returns its invariant-culture texts and that Translator maps
 * texts to resource values and resource keys back.
 */
using System.Globalization;
using WellaVio.Strings;
using Xunit;

namespace WellaVio.Tests
{
    public class StringsTests
    {
        [Fact]
        public void ResourcesGiveTheirTextsAndTranslatorMapsThemBothWays()
        {
            // Pinning the UI culture to invariant makes the resource lookups return the neutral
            // texts these assertions expect.
            CultureInfo.CurrentUICulture = CultureInfo.InvariantCulture;
            Assert.Equal("&Open", bgResources._Open);
            Assert.Equal("Show only the products of the chosen supplier", bgResources.ShowOnlyProductsSupplierChosen);
            // The resource text is compared with plain "\n" line endings after its "\r\n" pairs
            // are replaced, and string.Format fills 1 and 2 into its two placeholders.
            Assert.Equal("Incorrect version of BD 1, must be 2!\nPlease update Norlezo.\n",
                string.Format(bgResources.IncorrectBDVersion.Replace("\r\n", "\n"), 1, 2));

            // Translate strips the special characters before looking the key up; unknown keys come back as given.
            Assert.Equal(bgResources.Ok, Translator.Translate("O.k"));
            Assert.Equal("no such key", Translator.Translate("no such key"));

            // SetTranslations runs first. GetChave then maps the shown text "&Open" back to the
            // key "_Open", and it returns a text with no match unchanged.
            Translator.SetTranslations();
            Assert.Equal("_Open", Translator.GetChave("&Open"));
            Assert.Equal("not a translation", Translator.GetChave("not a translation"));
        }
    }
}
