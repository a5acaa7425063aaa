using WellaVio.Forms.NewForms;

namespace WellaVio.Forms.NewForms
{
    /// <summary>
    /// User-selection dialog built on Dialog. The constructor adds no setup of its own.
    /// </summary>
    public class frmUserPicker : Dialog
    {
        public frmUserPicker()
        {
        }
    }
}
