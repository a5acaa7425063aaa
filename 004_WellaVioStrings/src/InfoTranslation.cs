/*
 * Holds one pair linking a translated text back to its resource key.
 */
namespace WellaVio.Strings
{
    public class InfoTranslation
    {
        public string Key { get; set; }
        public string Value { get; set; }
    }
}
