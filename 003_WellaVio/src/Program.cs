using System;
using WellaVio.Applications;
using WellaVio.Norlezo.Business;
using WellaVio.Types.Enums2;

namespace WellaVio.Forms
{
    static class Program
    {
        /// <summary>The desktop program: the manager application (Gestor), which its splash shows.</summary>
        [STAThread]
        static void Main()
        {
            bgApplicationBase.Run(new NorlezoAppBase(ApplicationTypes.Gestor));
        }
    }
}
