/*
 * A form with an empty constructor. It declares a private one-string delegate, three flags left
 * false, and seven string fields set to the empty string.
 */
using WellaVio.Strings;
using System.Windows.Forms;

namespace WellaVio.Licence
{
    public class frmLicenca : Form
    {
        private delegate void DLigarWellaVio(string _Pedido);
        private bool _next;
        private bool _busy;
        private bool _finish;
        private string _ChaveActivacao = "";
        private string _ChaveUtilizacao = "";
        private string _pedido = "";
        private string _NomeComputador = "";
        private string _IP = "";
        private string _sistemaop = "";
        private string _processador = "";

        public frmLicenca()
        {
        }

    }
}
