/*
 * Shows the users from NorlezoAppBase.Database in a read-only, single-row grid and passes its
 * selection on: OnLoad fills and binds a UserList, each SelectionChanged raises OnSelectionChange,
 * and listeners then read SelectedUser.
 */
using System;
using System.Windows.Forms;
using WellaVio.Business.Users;
using WellaVio.Norlezo.Business;

namespace WellaVio.Forms.Norlezo
{
	/// <summary>
	/// The users of the database in a grid, one to choose.
	/// </summary>
	public class UserSelector : System.Windows.Forms.UserControl
	{
		private UsersGrid usersGrid1;

		public event SelectionChange OnSelectionChange;

		public UserSelector()
		{
			InitializeComponent();
			usersGrid1.ShowList();
		}

		/// <summary>
		/// Null when no row is selected or when the first selected object is not a User, because of
		/// the as cast.
		/// </summary>
		public User SelectedUser => usersGrid1.SelectedObjects.Count == 0 ? null : usersGrid1.SelectedObjects[0] as User;

		/// <summary>
		/// The users (not deleted) of the database, when the control is first shown.
		/// </summary>
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			UserList users = new UserList(NorlezoAppBase.Database);
			users.SelectAll();
			usersGrid1.DataSource = users;
		}

		private void usersGrid1_SelectionChanged(object sender, EventArgs e)
		{
			if (OnSelectionChange != null) OnSelectionChange();
		}
		#region Code généré par le Concepteur de composants
		private void InitializeComponent()
		{
			this.usersGrid1 = new WellaVio.Forms.Norlezo.UsersGrid();
			this.SuspendLayout();
			// 
			// usersGrid1
			// 
			this.usersGrid1.AllowUserToAddRows = false;
			this.usersGrid1.AutoGenerateColumns = false;
			this.usersGrid1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.usersGrid1.MultiSelect = false;
			this.usersGrid1.Name = "usersGrid1";
			this.usersGrid1.ReadOnly = true;
			this.usersGrid1.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
			this.usersGrid1.SelectionChanged += new System.EventHandler(this.usersGrid1_SelectionChanged);
			// 
			// UserSelector
			// 
			this.Controls.Add(this.usersGrid1);
			this.Name = "UserSelector";
			this.ResumeLayout(false);

		}
		#endregion
	}
}
