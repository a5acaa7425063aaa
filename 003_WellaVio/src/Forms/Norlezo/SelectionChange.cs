/*
 * Declares a delegate type for handlers that take no arguments and return nothing.
 */
namespace WellaVio.Forms.Norlezo
{
    public delegate void SelectionChange();
}
