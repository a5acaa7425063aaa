using WellaVio.Forms.Data;

namespace WellaVio.Forms.NewForms.CommonControls
{
    /// <summary>
    /// The framework grid (bgDataGridView formatting) for the newer forms.
    /// </summary>
    public class CDataGrid : bgDataGridView
    {
    }
}
