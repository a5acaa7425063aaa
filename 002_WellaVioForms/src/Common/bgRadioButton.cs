using System.Windows.Forms;

namespace WellaVio.Forms.Common
{
	/// <summary>
	/// A radio button that stores a numerical value.
	/// </summary>
	public class bgRadioButton : RadioButton
	{
		// ----- public variables

		public int Value
		{
			// Returns -1 until set; any int is accepted, with no range check.
			get { return _value; }
			set { _value = value; }
		}

		// ----- private variables

		private int _value = -1;
	}
}
