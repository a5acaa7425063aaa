/*
 * Declares a contract for parsing an object from a string and writing it back as a string.
 */
namespace WellaVio.Types {

    public interface IParsable {

        object Parse(string Value);

        string GetString();
    }
}
