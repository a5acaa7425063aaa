/*
 * Lists the three horizontal text alignments: left, center and right.
 */
namespace WellaVio.Print {
    public enum TextAlign {
        Left,
        Center,
        Right,
    }
}
