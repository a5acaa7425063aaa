/*
 * Collects the database, provider, language, application server and update server settings in a
 * two-column table of caption and input pairs. Run then writes them as an XML configuration to the
 * given writer. Each input is named after the key WriteSettings reads back through Value. Run
 * always writes a configuration element and closes the writer, but fills it only when the user
 * pressed Ok; with isService no dialog is shown and the element stays empty. Choosing the MySQL
 * provider also registers its provider factory under system.data.
 */
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using WellaVio.Forms.NewForms;
using WellaVio.Licences;
using WellaVio.Types.Enums;

namespace WellaVio.Forms.Norlezo
{
    /// <summary>
    /// Asks the settings of a new app config and writes it: the database (appSettings DBserver,
    /// DBdatabase, DBUserID, DBPassword, DBClass, and the provider of the NORLEZODB connection
    /// string, which SqlServerProvider names for the update client too), the language, the
    /// application server (AppServer, AppServerPort) and the update server (UpdateURL, UpdateUID).
    /// </summary>
    public class frmCreateAppConfig : Dialog
    {
        /// <summary>
        /// The provider combo's text is compared with this to decide whether the
        /// DbProviderFactories block is written.
        /// </summary>
        private const string MySqlProvider = "MySql.Data.MySqlClient";
        /// <summary>
        /// With two columns, each AddField call fills one row: the caption on the left and the
        /// input on the right, in call order.
        /// </summary>
        private readonly TableLayoutPanel _fields = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 2 };

        public frmCreateAppConfig(SystemTypes system, Services service)
        {
            Text = system + " - " + service;
            StartPosition = FormStartPosition.CenterScreen;
            ClientSize = new Size(380, 360);
            AddField("DBserver", "Database server", new TextBox());
            AddField("DBdatabase", "Database", new TextBox());
            AddField("DBUserID", "User", new TextBox());
            AddField("DBPassword", "Password", new TextBox { UseSystemPasswordChar = true });
            ComboBox provider = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList };
            provider.Items.AddRange(new object[] { "System.Data.SqlClient", MySqlProvider });
            // Selecting index 0 means Value("Provider") is never empty, even if the user leaves
            // the combo untouched.
            provider.SelectedIndex = 0;
            AddField("Provider", "Provider", provider);
            AddField("Language", "Language", new TextBox { Text = System.Globalization.CultureInfo.CurrentUICulture.Name });
            AddField("AppServer", "Application server", new TextBox());
            AddField("AppServerPort", "Port", new TextBox());
            AddField("UpdateURL", "Update server", new TextBox());
            AddField("UpdateUID", "Update ID", new TextBox());
            FlowLayoutPanel bots = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 36, FlowDirection = FlowDirection.RightToLeft };
            Button cancel = new Button { Name = "btnCancel", Text = "Cancel", DialogResult = DialogResult.Cancel };
            Button ok = new Button { Name = "btnOk", Text = "Ok", DialogResult = DialogResult.OK };
            bots.Controls.Add(cancel);
            bots.Controls.Add(ok);
            Controls.Add(_fields);
            Controls.Add(bots);
            AcceptButton = ok;
            CancelButton = cancel;
        }

        /// <summary>
        /// name becomes the control's Name, which Value looks up, so it must be unique and match
        /// the keys WriteSettings asks for.
        /// </summary>
        private void AddField(string name, string caption, Control input)
        {
            input.Name = name;
            input.Width = 220;
            _fields.Controls.Add(new Label { Text = caption, AutoSize = true });
            _fields.Controls.Add(input);
        }

        /// <summary>
        /// The Controls indexer finds the input by its Name; for the drop-down list, Text is the
        /// selected item's text.
        /// </summary>
        private string Value(string name) => _fields.Controls[name].Text;

        /// <summary>
        /// Writes the config (Cancel: one with no settings) and closes the writer; true on Ok.
        /// isService: the program runs without a user, so nothing is asked.
        /// </summary>
        public static bool Run(StreamWriter w, SystemTypes system, bool isService, Services service)
        {
            using (frmCreateAppConfig f = new frmCreateAppConfig(system, service))
            {
                // When isService is true the && stops before ShowDialog, so ok is false and only
                // the empty configuration element is written.
                bool ok = !isService && f.ShowDialog() == DialogResult.OK;
                // Disposing the XmlWriter flushes it but leaves w open, since CloseOutput defaults
                // to false; that is why w is closed separately afterwards.
                using (XmlWriter x = XmlWriter.Create(w, new XmlWriterSettings { Indent = true }))
                {
                    x.WriteStartElement("configuration");
                    if (ok) f.WriteSettings(x);
                    x.WriteEndElement();
                }
                w.Close();
                return ok;
            }
        }

        private void WriteSettings(XmlWriter x)
        {
            x.WriteStartElement("appSettings");
            // Provider is not written in this loop; its value goes out below as SqlServerProvider
            // and as the connection string's providerName.
            foreach (string key in new[] { "DBserver", "DBdatabase", "DBUserID", "DBPassword", "Language", "AppServer", "AppServerPort", "UpdateURL", "UpdateUID" })
                WriteAdd(x, "key", key, "value", Value(key));
            // An empty DBClass: the password is encrypted in place when first read (bgConfigBase).
            WriteAdd(x, "key", "DBClass", "value", "");
            WriteAdd(x, "key", "SqlServerProvider", "value", Value("Provider"));
            x.WriteEndElement();
            x.WriteStartElement("connectionStrings");
            // The connectionString attribute is written empty; only providerName carries the
            // user's choice.
            WriteAdd(x, "name", "NORLEZODB", "connectionString", "", "providerName", Value("Provider"));
            x.WriteEndElement();
            // Any provider other than MySQL ends the method here, leaving the system.data section
            // out.
            if (Value("Provider") != MySqlProvider) return;
            x.WriteStartElement("system.data");
            x.WriteStartElement("DbProviderFactories");
            // Removing the invariant before adding it keeps the add from clashing with an entry
            // already registered under the same name.
            x.WriteStartElement("remove");
            x.WriteAttributeString("invariant", MySqlProvider);
            x.WriteEndElement();
            WriteAdd(x, "name", "MySQL Data Provider", "invariant", MySqlProvider, "description", "MySQL",
                "type", "MySql.Data.MySqlClient.MySqlClientFactory, MySql.Data");
            x.WriteEndElement();
            x.WriteEndElement();
        }

        /// <param name="attributes">name, value, name, value...</param>
        private static void WriteAdd(XmlWriter x, params string[] attributes)
        {
            x.WriteStartElement("add");
            // Arguments are read as name and value pairs, so the count must be even. For example,
            // ("key", "DBClass", "value", "") writes <add key="DBClass" value="" />.
            for (int i = 0; i < attributes.Length; i += 2)
                x.WriteAttributeString(attributes[i], attributes[i + 1]);
            x.WriteEndElement();
        }
    }
}
