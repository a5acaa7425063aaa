/*
 * Derives from MaskedTextBox with only an empty constructor, adding no behavior of its own.
 */
using System.Windows.Forms;

namespace WellaVio.Forms.Common
{
	public class bgMaskedTextBox : MaskedTextBox
	{
		public bgMaskedTextBox()
		{
		}
	}
}
