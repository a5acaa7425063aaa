using System.Windows.Forms;

namespace WellaVio.Forms.Norlezo
{
	/// <summary>
	/// Empty user control that holds only its designer setup.
	/// </summary>
	public class UserSelector : System.Windows.Forms.UserControl
	{
     
		#region Code généré par le Concepteur de composants
		private void InitializeComponent()
		{
			this.SuspendLayout();
			// 
			// UserSelector
			// 
			this.Name = "UserSelector";
			this.ResumeLayout(false);

		}
		#endregion
	}
}
