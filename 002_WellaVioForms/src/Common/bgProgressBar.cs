using System.Windows.Forms;

namespace WellaVio.Forms.Common
{
	/// <summary>
	/// Base progress bar class that allows style to be set for an entire application.
	/// </summary>
	public class bgProgressBar : ProgressBar
	{
		/// <summary>
		/// Adds no behaviour over ProgressBar; the constructor only runs the base one.
		/// </summary>
		public bgProgressBar()
		{
		}
	}
}
