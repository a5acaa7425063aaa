/*
 * Derives from ListView with only an empty constructor, adding no behavior of its own.
 */
using System.Windows.Forms;

namespace WellaVio.Forms.Common
{
	public class bgListView : ListView
	{
		public bgListView()
		{
		}
	}
}
