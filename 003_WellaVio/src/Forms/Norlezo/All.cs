/*
 * Defines four enum values, explicitly numbered 0 through 3.
 */
namespace WellaVio.Forms.Norlezo
{
    public enum All { Groups=0, Turmas=1, WithoutGroup=2, SemTurma=3 };
}
