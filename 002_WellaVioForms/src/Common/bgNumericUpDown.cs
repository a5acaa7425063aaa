using System;
using System.Windows.Forms;

namespace WellaVio.Forms.Common
{
	/// <summary>
	/// A number box that clamps its value to its limits when it loses focus.
	/// </summary>
	public class bgNumericUpDown : NumericUpDown
	{
		protected override void OnKeyPress(System.Windows.Forms.KeyPressEventArgs e)
		{
		}

		/// <summary>
		/// Base handling runs first, then any out-of-range Value is clamped to Maximum or Minimum.
		/// </summary>
		protected override void OnLostFocus(EventArgs e)
		{
			base.OnLostFocus(e);
			if (Value > Maximum)
				Value = Maximum;
			else if (Value < Minimum)
				Value = Minimum;
			// Resyncs the shown text with Value after any clamping.
			ValidateEditText();
		}
	}
}
