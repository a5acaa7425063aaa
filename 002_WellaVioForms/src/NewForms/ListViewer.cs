using System.Drawing;
using System.Windows.Forms;
using WellaVio.Applications;
using WellaVio.Data;
using WellaVio.Forms.Data;

namespace WellaVio.Forms.NewForms
{
    /// <summary>
    /// Dialog that shows every record of an entity list in a grid; subclasses add their own tools.
    /// </summary>
    public class ListViewer : Dialog
    {
        protected bgDataGridView Grid;

        public ListViewer()
        {
            Grid = new bgDataGridView
            {
                Dock = DockStyle.Fill,
                ReadOnly = true,
                AllowUserToAddRows = false,
                AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill
            };
            Controls.Add(Grid);
            ClientSize = new Size(640, 420);
        }

        /// <summary>
        /// Loads all records of list type T from the application's database and shows them in a
        /// new lv, modally.
        /// </summary>
        public static void ShowAll<lv, T>() where lv : ListViewer, new() where T : IDBEntityListBase
        {
            IDBEntityListBase list = bgApplicationBase.Instance.Database.CreateListInstanceFromListType(typeof(T));
            list.SelectAll();
            using (var f = new lv())
            {
                f.Text = list.ItemType.Name;
                f.Grid.DataSource = list;
                f.ShowDialog();
            }
        }
    }
}
