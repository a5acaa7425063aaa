/*
 * Declares an empty internal class Conv with no fields or methods.
 */
namespace WellaVio
{
    class Conv
    {
    }
}
