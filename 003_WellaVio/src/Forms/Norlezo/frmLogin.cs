/*
 * Runs a borderless modal login dialog and reports the result to the caller as a DialogResult. Run
 * builds the form, stores it in the static Form property and shows it modally. Login is tried in
 * order: the built-in "admin" or "wellavio" accounts, then a database user matched by login,
 * password and operator. On success CloseThis may show the password-expiry dialog and the licence
 * warning, then sets DialogResult, which closes the dialog. FormClosing can still turn OK into
 * Cancel. The static Operator property and bgApplication's static event are shared between every
 * instance.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;
using WellaVio.Forms.Common;
using WellaVio.Business.Config.Operators;
using WellaVio.Norlezo.Business;

namespace WellaVio.Forms.Norlezo
{
    public class frmLogin : Form
    {
        /// <summary>
        /// List of login types (Card or normal)
        /// </summary>
        public enum LoginTypes
        {
            /// <summary>
            /// Normal login
            /// </summary>
            Normal = 0,
            /// <summary>
            /// Login where card is used. In the comchining screen if the card or the pin are wrong then goes to the normal login
            /// </summary>
            Cartao = 1
        };

        /// <summary>
        /// Static backing fields, so every instance and every Run call reads and overwrites the
        /// same values.
        /// </summary>
        static string _adminText;
        static bool _runMain;
        static Operator _operator;
        static frmLogin _form;
        static bool isAdminLogin;

        /// <summary>
        /// The AdminText is the text for the label in the login with administration
        /// </summary>
        public static string AdminText { get => _adminText; set => _adminText = value; }
        public static Operator Operator { get => _operator; set => _operator = value; }

        /// <summary>
        /// Boolean that indicates if the execution after the login is successfull should autostart the main screen of the desired application
        /// </summary>
        public static bool RunMain { get => _runMain; set => _runMain = value; }
        public static frmLogin Form { get => _form; set => _form = value; }

        // Função para pedir o utilizador
        forgot_username frmForgotUsername = new forgot_username();
        //Função para pedir a password
        forgot frmForgot = new forgot();

        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// The login type argument goes no further than this constructor; setup matches the
        /// single-argument constructor.
        /// </summary>
        public frmLogin(Types.Enums2.ApplicationTypes tipo, LoginTypes tipologin)
        {
            InitializeComponent();
            this.FormClosing += frmLogin_FormClosing;
            Init(tipo);
            AtribuirNomes();
        }

        /// <summary>
        /// Atribuir os nomes de todas as labels do forms
        /// </summary>
        private void AtribuirNomes()
        {
            this.btnCancel.Text = "Cancel";
            this.btnAccess.Text = "Login";
            this.bgLbPassword.Text = "Password";
            this.mioLbUtilizador.Text = "User";
            this.lAdministracao.Text = "WellaVio - Administration";
            this.lbEntidade.Text = "Entity";
        }

        /// <summary>
        /// Runs on every close, including after a successful login. It fires after CloseThis has
        /// done its work, on Run's dialog and on the application's (bgApplicationBase) alike.
        /// </summary>
        private void frmLogin_FormClosing(object sender, FormClosingEventArgs e)
        {
            // resetar a seguranca default
            SecurityNS.Securities.ReturnToOperatorByDefault();
            if (DialogResult == DialogResult.OK)
            {
                // This check runs when the dialog closes with OK, so the expiry dialog and
                // the licence warning have already run. The caller still receives Cancel.
                if (OpAccessDenied())
                {
                    DialogResult = DialogResult.Cancel;
                    MessageBox.Show("Access denied", "Erro", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
        }

        /// <summary>
        /// Construtor principal para a aplicacao em questao
        /// </summary>
        /// <param name="type">Application Type</param>
        public frmLogin(Types.Enums2.ApplicationTypes type)
        {
            InitializeComponent();
            this.FormClosing += frmLogin_FormClosing;
            Init(type);
            AtribuirNomes();
        }

        /// <summary>
        /// Inicia as variaveis
        /// </summary>
        void Init(Types.Enums2.ApplicationTypes type)
        {
            // The handler is on a static event, so it is removed again in frmLogin_FormClosed to
            // stop a closed form from handling later password requests.
            WellaVio.Business.bgApplication.OnSetPassword += bgApplication_OnSetPassword;

            App = new WellaVio.Norlezo.Application.Application(type);

            // Init runs after InitializeComponent, so this overrides the designer's DefaultButton
            // = false.
            btnAccess.DefaultButton = true;
            Load += new EventHandler(frmLogin_Load);
            FormClosed += new FormClosedEventHandler(frmLogin_FormClosed);
            BackgroundImageLayout = ImageLayout.Stretch;
            // Replaces the designer caption with the application's name.
            Text = App.GetAppName();
            FormBorderStyle = FormBorderStyle.None;
        }

        private void tbOperator_TextChanged(object sender, EventArgs e)
        {
            CheckLoginPassword();
        }

        void CheckLoginPassword()
        {
            // The button is enabled only when both fields are non-empty: user "abc" with an empty
            // password leaves it disabled.
            btnAccess.Enabled = (tbOperator.Text.Length > 0 && tbPassword.Text.Length > 0);
        }

        private void btnAccess_Click(object sender, EventArgs e)
        {
            // Disabled before the attempt so a second click cannot start another login. Only the
            // cursor is restored in finally; the button state is left to DoLogin and the
            // text-change handlers.
            btnAccess.Enabled = false;
            this.Cursor = Cursors.WaitCursor;
            try
            {
                DoLogin();
            }
            finally
            {
                this.Cursor = Cursors.Default;
            }
        }

        void DoLogin()
        {
            DoLogin(false);
        }

        void DoLogin(bool AutoLogin)
        {
            // Lower-cased, so "Admin" and "ADMIN" both match the built-in account names below.
            string login = tbOperator.Text.ToLower();
            // Short-circuit: AdmLogin or WellaVioLogin is called only when the login text equals
            // that account's name.
            if ((login == "admin" && WellaVio.Business.bgApplication.AdmLogin(tbPassword.Text))
                || (login == "wellavio" && WellaVio.Business.bgApplication.WellaVioLogin(tbPassword.Text)))
            {
                // The attempt is recorded with the "ADM" tag and success true, and the operator
                // held by bgApplication is copied into the static Operator.
                WellaVio.Business.RegistrationAccessInfo.RegisterLogin.Add(login, "ADM", WellaVio.Business.bgApplication.Aplicacao.Name, true);
                Operator = WellaVio.Business.bgApplication.Operator;
                CloseThis(DialogResult.OK, false);
            }
            else
            {
                lbError.Text = "";
                WellaVio.Business.Users.User user = new WellaVio.Business.Users.User(NorlezoAppBase.Database);
                // The static Operator is replaced before the checks, so after a failed attempt it
                // holds this unselected instance.
                Operator = new Operator(NorlezoAppBase.Database);
                if (WellaVio.Business.bgApplication.Params.AutenticacaoUA && !AutoLogin)
                {
                }
                else if (WellaVio.Business.bgApplication.Params.LDAPUsa && !AutoLogin)
                {
                    WellaVio.Applications.bgApplicationBase.Log("X2", EventLogEntryType.Error);
                }
                else if (user.SelectByLogin(login) && user.CheckPassword(tbPassword.Text) && Operator.SelectByUser(user))
                {
                    // Reached only when all three checks pass, in order: no password is checked if
                    // the login is not found.
                    WellaVio.Business.RegistrationAccessInfo.RegisterLogin.Add(login, "USR", WellaVio.Business.bgApplication.Aplicacao.Name, true);
                    WellaVio.Business.bgApplication.Login(Operator, tbPassword.Text);
                    CloseThis(DialogResult.OK, AutoLogin);
                }
                else
                {
                    // Failure is recorded with success false. Re-enabling the button and then
                    // clearing both fields fires the TextChanged handlers, which disable it again
                    // because the fields are now empty.
                    WellaVio.Business.RegistrationAccessInfo.RegisterLogin.Add(login, "USR", WellaVio.Business.bgApplication.Aplicacao.Name, false);
                    btnAccess.Enabled = true;
                    tbOperator.Text = "";
                    tbPassword.Text = "";
                    tbOperator.Focus();
                }
            }
        }

        /// <summary>
        /// Comeca a correr o form onde vai ser pedido o login
        /// </summary>
        public static DialogResult Run(Types.Enums2.ApplicationTypes type, LoginTypes typelogin)
        {
            return Run(type, false);
        }

        /// <summary>
        /// Comeca a correr o form onde vai ser pedido o login. 
        /// Este metodo é para aplicacoes sem licenca determinada. Serve apenas para pedir o username e a password.
        /// </summary>
        public static DialogResult Run(Types.Enums2.ApplicationTypes type)
        {
            // Passes false, so the administration label stays hidden.
            return Run(type, false);
        }

        /// <summary>
        /// Comeca a correr o form onde vai ser pedido o login. 
        /// Este metodo é para aplicacoes sem licenca determinada. Serve apenas para pedir o username e a password.
        /// </summary>
        /// <param name="Admin">Se o login è feito em modo ADM. Se true aparece uma label a dizer que é para administracao</param>
        public static DialogResult Run(Types.Enums2.ApplicationTypes type, bool Admin)
        {
            // Each call replaces the static Form with a new instance, which subscribes to the
            // password event again in Init.
            Form = new frmLogin(type);
            isAdminLogin = Admin;
            if (Admin)
            {
                isAdminLogin = true;
                // A null or empty AdminText leaves the label with the text set by AtribuirNomes.
                if (AdminText != null && AdminText.Length > 0)
                    Form.lAdministracao.Text = AdminText;
                Form.lAdministracao.Visible = true;
                Form.tbOperator.Text = "";
            }
            // Returns after the dialog closes, with any Cancel set by frmLogin_FormClosing.
            return Form.ShowDialog();
        }

        static bool OpAccessDenied()
        {
            // True only when bgApplication has an operator, that operator's PostoFilterActive is
            // set, and computer info is present.
            return (WellaVio.Business.bgApplication.Operator != null && WellaVio.Business.bgApplication.Operator.PostoFilterActive && NorlezoAppBase.Info.Computer != null);
        }

        private void tbPassword_TextChanged(object sender, EventArgs e)
        {
            CheckLoginPassword();
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            CloseThis(DialogResult.Cancel);
        }

        private void frmLogin_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Ignored while the button is disabled, so empty fields never submit. This path calls
            // DoLogin directly, without disabling the button or showing the wait cursor.
            if (e.KeyChar == (char)Keys.Enter && btnAccess.Enabled) // enter
            {
                DoLogin();
            }
        }

        /// <summary>
        /// Funcao para escrever que foi explirada a licenca do produto ou que esta prestes a expirar (10 dias)
        /// </summary>
        public Func<bool> ShowWarningLicence { get; set; }

        private void bgApplication_OnSetPassword(WellaVio.Business.Users.User ut)
        {
            // A null user opens the admin variant of the password-set form; otherwise that user's
            // password is set.
            if (ut == null)
            {
                WellaVio.Norlezo.Manager.Users.PIN.frmPasswordSet.RunAdmin();
            }
            else
            {
                WellaVio.Norlezo.Manager.Users.PIN.frmPasswordSet.Run(ut);
            }
        }

        private void frmLogin_FormClosed(object sender, FormClosedEventArgs e)
        {
            WellaVio.Business.bgApplication.OnSetPassword -= bgApplication_OnSetPassword;
        }

        private void frmLogin_Load(object sender, EventArgs e)
        {
            // Brings the button state in line with any text already in the fields when the form
            // loads.
            CheckLoginPassword();
        }

        private void linkLabel1_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            signupForm signup = new signupForm();
            // A new signup form is created and shown modally on each click.
            signup.ShowDialog();
        }

        private void linkLabel2_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {         
            // The same instance, created with the form, is reused on every click.
            frmForgotUsername.ShowDialog();
        }

        private void linkLabel3_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // Opened modeless, so the login form stays usable while this window is open. The same
            // instance is shown until it is closed.
            if (frmForgot.IsDisposed) frmForgot = new forgot();
            frmForgot.Show();
        }

        private void Login_FormClosing(object sender, FormClosingEventArgs e)
        {
        }

        private void Login_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == (char)Keys.Enter && btnAccess.Enabled) // enter
            {
                DoLogin();
            }
        }

        void CloseThis(DialogResult result, bool autoLogin = false)
        {
            // A normal login goes through the expiry check. An auto-login instead hands the
            // configured auto-login value to SetOperator2.
            if (autoLogin == false)
            {
                //verifica se as passwords estão expiradas
                if (result == DialogResult.OK && Operator != null && Operator.User != null && Operator.User.DataAlteracaoPassword.Date.AddDays(180) < NorlezoAppBase.Now.Date && !String.IsNullOrEmpty(Operator.User.Password) && !WellaVio.Business.bgApplication.Params.LDAPUsa)
                {
                    // Shown only for an OK result with a loaded user, a non-empty stored password
                    // and LDAP off. A password changed 181 days ago gives a change date plus 180
                    // of yesterday, which is earlier than today, so it has expired. One changed
                    // exactly 180 days ago gives today, which is not earlier, so it has not.
                    WellaVio.Norlezo.Manager.Users.PIN.frmPasswordExpired.Run(Operator.User);
                }
            }

            else
                WellaVio.Business.bgApplication.SetOperator2(WellaVio.Business.bgApplication.Params.AutoLogin);

            //se o result for ok então abre o aviso para relembrar as licencas prestes a expirar
            //feito depois do login para fazer as alteracoes necessaria reste sentido
            if (result == DialogResult.OK)
            {
                // The warning runs only when a caller has set the delegate; its bool result is
                // discarded.
                if (ShowWarningLicence != null)
                    ShowWarningLicence();
            }

            // Set last, so both dialogs above run while the login form is still open. Assigning
            // DialogResult closes the modal form and raises FormClosing.
            this.DialogResult = result;
        }

        protected override void Dispose(bool disposing)
        {
            // Disposes the designer's component container, which owns the two combo boxes created
            // with it.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(WellaVio.Forms.Norlezo.frmLogin));
            this.linkLabel1 = new System.Windows.Forms.LinkLabel();
            this.bgLblHaventAccountYet = new WellaVio.Forms.Common.bgLabel();
            this.bgLblForgot = new WellaVio.Forms.Common.bgLabel();
            this.linkLabel2 = new System.Windows.Forms.LinkLabel();
            this.linkLabel3 = new System.Windows.Forms.LinkLabel();
            this.btnCancel = new WellaVio.Forms.Common.bgButton();
            this.btnAccess = new WellaVio.Forms.Common.bgButton();
            this.tbPassword = new WellaVio.Forms.Common.bgTextBox();
            this.bgLbPassword = new WellaVio.Forms.Common.bgLabel();
            this.tbOperator = new WellaVio.Forms.Common.bgTextBox();
            this.mioLbUtilizador = new WellaVio.Forms.Common.bgLabel();
            this.lAdministracao = new WellaVio.Forms.Common.bgLabel();
            this.lLicence = new WellaVio.Forms.Common.bgLabel();
            this.lbError = new WellaVio.Forms.Common.bgLabel();
            this.cmbEntidade = new WellaVio.Forms.NewForms.CommonControls.CComboBox(this.components);
            this.lbEntidade = new WellaVio.Forms.Common.bgLabel();
            this.lbPosto = new WellaVio.Forms.Common.bgLabel();
            this.cPosto = new WellaVio.Forms.NewForms.CommonControls.CComboBox(this.components);
            this.bgLabel1 = new WellaVio.Forms.Common.bgLabel();
            this.SuspendLayout();
            // 
            // linkLabel1
            // 
            this.linkLabel1.AutoSize = true;
            this.linkLabel1.BackColor = System.Drawing.Color.Transparent;
            this.linkLabel1.Cursor = System.Windows.Forms.Cursors.Hand;
            this.linkLabel1.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.linkLabel1.Location = new System.Drawing.Point(145, 253);
            this.linkLabel1.Name = "linkLabel1";
            this.linkLabel1.Size = new System.Drawing.Size(61, 15);
            this.linkLabel1.TabIndex = 8;
            this.linkLabel1.TabStop = true;
            this.linkLabel1.Text = "Click here";
            this.linkLabel1.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabel1_LinkClicked);
            // 
            // bgLblHaventAccountYet
            // 
            this.bgLblHaventAccountYet.AutoEllipsis = true;
            this.bgLblHaventAccountYet.AutoSize = true;
            this.bgLblHaventAccountYet.BackColor = System.Drawing.Color.Transparent;
            this.bgLblHaventAccountYet.DoNotTranslate = false;
            this.bgLblHaventAccountYet.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.bgLblHaventAccountYet.IsTranslated = false;
            this.bgLblHaventAccountYet.Location = new System.Drawing.Point(8, 253);
            this.bgLblHaventAccountYet.Name = "bgLblHaventAccountYet";
            this.bgLblHaventAccountYet.Size = new System.Drawing.Size(137, 15);
            this.bgLblHaventAccountYet.TabIndex = 9;
            this.bgLblHaventAccountYet.Text = "Haven´t an account yet?";
            // 
            // bgLblForgot
            // 
            this.bgLblForgot.AutoEllipsis = true;
            this.bgLblForgot.AutoSize = true;
            this.bgLblForgot.DoNotTranslate = false;
            this.bgLblForgot.Font = new System.Drawing.Font("Arial", 8.5F);
            this.bgLblForgot.IsTranslated = false;
            this.bgLblForgot.Location = new System.Drawing.Point(312, 255);
            this.bgLblForgot.Name = "bgLblForgot";
            this.bgLblForgot.Size = new System.Drawing.Size(120, 15);
            this.bgLblForgot.TabIndex = 10;
            this.bgLblForgot.Text = "Forgot:                       | ";
            // 
            // linkLabel2
            // 
            this.linkLabel2.AutoSize = true;
            this.linkLabel2.BackColor = System.Drawing.Color.Transparent;
            this.linkLabel2.Cursor = System.Windows.Forms.Cursors.Hand;
            this.linkLabel2.Font = new System.Drawing.Font("Arial", 8.5F);
            this.linkLabel2.Location = new System.Drawing.Point(355, 255);
            this.linkLabel2.Name = "linkLabel2";
            this.linkLabel2.Size = new System.Drawing.Size(66, 15);
            this.linkLabel2.TabIndex = 11;
            this.linkLabel2.TabStop = true;
            this.linkLabel2.Text = "Username";
            this.linkLabel2.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabel2_LinkClicked);
            // 
            // linkLabel3
            // 
            this.linkLabel3.AutoSize = true;
            this.linkLabel3.BackColor = System.Drawing.Color.Transparent;
            this.linkLabel3.Cursor = System.Windows.Forms.Cursors.Hand;
            this.linkLabel3.Font = new System.Drawing.Font("Arial", 8.5F);
            this.linkLabel3.Location = new System.Drawing.Point(428, 255);
            this.linkLabel3.Name = "linkLabel3";
            this.linkLabel3.Size = new System.Drawing.Size(63, 15);
            this.linkLabel3.TabIndex = 12;
            this.linkLabel3.TabStop = true;
            this.linkLabel3.Text = "Password";
            this.linkLabel3.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabel3_LinkClicked);
            // 
            // btnCancel
            // 
            this.btnCancel.BackColor = System.Drawing.SystemColors.Control;
            this.btnCancel.CheckPermission = false;
            this.btnCancel.CommandID = ((long)(0));
            this.btnCancel.CommandKey = "";
            this.btnCancel.DefaultButton = false;
            this.btnCancel.Enabled2 = true;
            this.btnCancel.Formato = WellaVio.Forms.Common.bgButton.Formatos.Normal;
            this.btnCancel.Hash = "Cancel";
            this.btnCancel.Icone = ((System.Drawing.Icon)(resources.GetObject("btnCancel.Icone")));
            this.btnCancel.IconKey = null;
            this.btnCancel.Image = ((System.Drawing.Image)(resources.GetObject("btnCancel.Image")));
            this.btnCancel.IsTranslated = false;
            this.btnCancel.Location = new System.Drawing.Point(411, 174);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.ShortcutText = "";
            this.btnCancel.ShowShortcut = false;
            this.btnCancel.Size = new System.Drawing.Size(75, 28);
            this.btnCancel.TabIndex = 3;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnCancel.Tipo = WellaVio.Forms.Common.bgButton.Tipos.Default;
            this.btnCancel.UseVisualStyleBackColor = false;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // btnAccess
            // 
            this.btnAccess.BackColor = System.Drawing.SystemColors.Control;
            this.btnAccess.CheckPermission = true;
            this.btnAccess.CommandID = ((long)(0));
            this.btnAccess.CommandKey = "";
            this.btnAccess.DefaultButton = false;
            this.btnAccess.Enabled = false;
            this.btnAccess.Enabled2 = true;
            this.btnAccess.Formato = WellaVio.Forms.Common.bgButton.Formatos.Normal;
            this.btnAccess.Hash = null;
            this.btnAccess.Icone = ((System.Drawing.Icon)(resources.GetObject("btnAccess.Icone")));
            this.btnAccess.IconKey = null;
            this.btnAccess.Image = ((System.Drawing.Image)(resources.GetObject("btnAccess.Image")));
            this.btnAccess.IsTranslated = false;
            this.btnAccess.Location = new System.Drawing.Point(326, 174);
            this.btnAccess.Name = "btnAccess";
            this.btnAccess.ShortcutText = "";
            this.btnAccess.ShowShortcut = false;
            this.btnAccess.Size = new System.Drawing.Size(75, 28);
            this.btnAccess.TabIndex = 2;
            this.btnAccess.Text = "Login";
            this.btnAccess.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnAccess.Tipo = WellaVio.Forms.Common.bgButton.Tipos.Default;
            this.btnAccess.UseVisualStyleBackColor = false;
            this.btnAccess.Click += new System.EventHandler(this.btnAccess_Click);
            // 
            // tbPassword
            // 
            this.tbPassword.DataType = WellaVio.Forms.Common.bgTextBox.DataTypes._string;
            this.tbPassword.DecimalPlaces = 2;
            this.tbPassword.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.tbPassword.HasSearchDelay = false;
            this.tbPassword.HourFormat = "HH:MM";
            this.tbPassword.Location = new System.Drawing.Point(326, 141);
            this.tbPassword.Name = "tbPassword";
            this.tbPassword.PasswordChar = '*';
            this.tbPassword.Size = new System.Drawing.Size(165, 20);
            this.tbPassword.TabIndex = 1;
            this.tbPassword.TextChanged += new System.EventHandler(this.tbPassword_TextChanged);
            // 
            // bgLbPassword
            // 
            this.bgLbPassword.AutoEllipsis = true;
            this.bgLbPassword.AutoSize = true;
            this.bgLbPassword.BackColor = System.Drawing.Color.Transparent;
            this.bgLbPassword.DoNotTranslate = false;
            this.bgLbPassword.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.bgLbPassword.ForeColor = System.Drawing.Color.White;
            this.bgLbPassword.IsTranslated = false;
            this.bgLbPassword.Location = new System.Drawing.Point(233, 143);
            this.bgLbPassword.Name = "bgLbPassword";
            this.bgLbPassword.Size = new System.Drawing.Size(65, 15);
            this.bgLbPassword.TabIndex = 10;
            this.bgLbPassword.Text = "Password";
            // 
            // tbOperator
            // 
            this.tbOperator.DataType = WellaVio.Forms.Common.bgTextBox.DataTypes._string;
            this.tbOperator.DecimalPlaces = 2;
            this.tbOperator.HasSearchDelay = false;
            this.tbOperator.HourFormat = "HH:MM";
            this.tbOperator.Location = new System.Drawing.Point(326, 115);
            this.tbOperator.Name = "tbOperator";
            this.tbOperator.Size = new System.Drawing.Size(165, 20);
            this.tbOperator.TabIndex = 0;
            this.tbOperator.TextChanged += new System.EventHandler(this.tbOperator_TextChanged);
            // 
            // mioLbUtilizador
            // 
            this.mioLbUtilizador.AutoEllipsis = true;
            this.mioLbUtilizador.AutoSize = true;
            this.mioLbUtilizador.BackColor = System.Drawing.Color.Transparent;
            this.mioLbUtilizador.DoNotTranslate = false;
            this.mioLbUtilizador.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.mioLbUtilizador.ForeColor = System.Drawing.Color.White;
            this.mioLbUtilizador.IsTranslated = false;
            this.mioLbUtilizador.Location = new System.Drawing.Point(233, 117);
            this.mioLbUtilizador.Name = "mioLbUtilizador";
            this.mioLbUtilizador.Size = new System.Drawing.Size(60, 15);
            this.mioLbUtilizador.TabIndex = 8;
            this.mioLbUtilizador.Text = "Utilizador";
            // 
            // lAdministracao
            // 
            this.lAdministracao.AutoEllipsis = true;
            this.lAdministracao.AutoSize = true;
            this.lAdministracao.BackColor = System.Drawing.Color.Transparent;
            this.lAdministracao.DoNotTranslate = false;
            this.lAdministracao.Font = new System.Drawing.Font("Microsoft Sans Serif", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lAdministracao.ForeColor = System.Drawing.Color.White;
            this.lAdministracao.IsTranslated = false;
            this.lAdministracao.Location = new System.Drawing.Point(271, 9);
            this.lAdministracao.Name = "lAdministracao";
            this.lAdministracao.Size = new System.Drawing.Size(216, 25);
            this.lAdministracao.TabIndex = 12;
            this.lAdministracao.Text = "SIGE - Administração";
            this.lAdministracao.Visible = false;
            // 
            // lLicence
            // 
            this.lLicence.AutoEllipsis = true;
            this.lLicence.AutoSize = true;
            this.lLicence.BackColor = System.Drawing.Color.Transparent;
            this.lLicence.DoNotTranslate = false;
            this.lLicence.ForeColor = System.Drawing.Color.White;
            this.lLicence.IsTranslated = false;
            this.lLicence.Location = new System.Drawing.Point(12, 258);
            this.lLicence.Name = "lLicence";
            this.lLicence.Size = new System.Drawing.Size(67, 13);
            this.lLicence.TabIndex = 13;
            this.lLicence.Text = "licenciado_a";
            // 
            // lbError
            // 
            this.lbError.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.lbError.AutoEllipsis = true;
            this.lbError.BackColor = System.Drawing.Color.Transparent;
            this.lbError.DoNotTranslate = false;
            this.lbError.ForeColor = System.Drawing.Color.White;
            this.lbError.IsTranslated = false;
            this.lbError.Location = new System.Drawing.Point(276, 243);
            this.lbError.Name = "lbError";
            this.lbError.Size = new System.Drawing.Size(215, 23);
            this.lbError.TabIndex = 14;
            this.lbError.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // cmbEntidade
            // 
            this.cmbEntidade.AutoSort = true;
            this.cmbEntidade.CanHaveNull = false;
            this.cmbEntidade.ConstrutorVazio = false;
            this.cmbEntidade.DisableSearch = false;
            this.cmbEntidade.FormattingEnabled = true;
            this.cmbEntidade.InListRefresh = false;
            this.cmbEntidade.Location = new System.Drawing.Point(326, 87);
            this.cmbEntidade.Name = "cmbEntidade";
            this.cmbEntidade.NullName = null;
            this.cmbEntidade.Size = new System.Drawing.Size(164, 21);
            this.cmbEntidade.TabIndex = 14;
            this.cmbEntidade.Visible = false;
            // 
            // lbEntidade
            // 
            this.lbEntidade.AutoEllipsis = true;
            this.lbEntidade.AutoSize = true;
            this.lbEntidade.BackColor = System.Drawing.Color.Transparent;
            this.lbEntidade.DoNotTranslate = false;
            this.lbEntidade.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lbEntidade.ForeColor = System.Drawing.Color.White;
            this.lbEntidade.IsTranslated = false;
            this.lbEntidade.Location = new System.Drawing.Point(233, 93);
            this.lbEntidade.Name = "lbEntidade";
            this.lbEntidade.Size = new System.Drawing.Size(56, 15);
            this.lbEntidade.TabIndex = 15;
            this.lbEntidade.Text = "Entidade";
            this.lbEntidade.Visible = false;
            // 
            // lbPosto
            // 
            this.lbPosto.AutoEllipsis = true;
            this.lbPosto.AutoSize = true;
            this.lbPosto.BackColor = System.Drawing.Color.Transparent;
            this.lbPosto.DoNotTranslate = false;
            this.lbPosto.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lbPosto.ForeColor = System.Drawing.Color.White;
            this.lbPosto.IsTranslated = false;
            this.lbPosto.Location = new System.Drawing.Point(233, 94);
            this.lbPosto.Name = "lbPosto";
            this.lbPosto.Size = new System.Drawing.Size(40, 15);
            this.lbPosto.TabIndex = 17;
            this.lbPosto.Text = "Posto";
            this.lbPosto.Visible = false;
            // 
            // cPosto
            // 
            this.cPosto.AutoSort = true;
            this.cPosto.CanHaveNull = false;
            this.cPosto.ConstrutorVazio = false;
            this.cPosto.DisableSearch = false;
            this.cPosto.FormattingEnabled = true;
            this.cPosto.InListRefresh = false;
            this.cPosto.Location = new System.Drawing.Point(326, 88);
            this.cPosto.Name = "cPosto";
            this.cPosto.NullName = null;
            this.cPosto.Size = new System.Drawing.Size(164, 21);
            this.cPosto.TabIndex = 16;
            this.cPosto.Visible = false;
            // 
            // bgLabel1
            // 
            this.bgLabel1.AutoEllipsis = true;
            this.bgLabel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.bgLabel1.DoNotTranslate = false;
            this.bgLabel1.IsTranslated = false;
            this.bgLabel1.Location = new System.Drawing.Point(0, 0);
            this.bgLabel1.Name = "bgLabel1";
            this.bgLabel1.Size = new System.Drawing.Size(500, 34);
            this.bgLabel1.TabIndex = 18;
            this.bgLabel1.Text = "-";
            this.bgLabel1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // frmLogin
            // 
            this.AcceptButton = this.btnAccess;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Control;
            this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.ClientSize = new System.Drawing.Size(500, 275);
            this.ControlBox = false;
            this.Controls.Add(this.linkLabel3);
            this.Controls.Add(this.linkLabel2);
            this.Controls.Add(this.bgLblForgot);
            this.Controls.Add(this.bgLblHaventAccountYet);
            this.Controls.Add(this.linkLabel1);
            this.Controls.Add(this.bgLabel1);
            this.Controls.Add(this.lbPosto);
            this.Controls.Add(this.cPosto);
            this.Controls.Add(this.lbError);
            this.Controls.Add(this.lbEntidade);
            this.Controls.Add(this.cmbEntidade);
            this.Controls.Add(this.lLicence);
            this.Controls.Add(this.lAdministracao);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnAccess);
            this.Controls.Add(this.tbPassword);
            this.Controls.Add(this.bgLbPassword);
            this.Controls.Add(this.tbOperator);
            this.Controls.Add(this.mioLbUtilizador);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "frmLogin";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Manager - Login";
            this.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.frmLogin_KeyPress);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private Common.bgButton btnCancel;
        private Common.bgButton btnAccess;
        private Common.bgTextBox tbPassword;
        private Common.bgLabel bgLbPassword;
        private Common.bgTextBox tbOperator;
        private Common.bgLabel mioLbUtilizador;
        private System.Windows.Forms.LinkLabel linkLabel1;
        private Common.bgLabel bgLblHaventAccountYet;
        private Common.bgLabel bgLblForgot;
        private System.Windows.Forms.LinkLabel linkLabel2;
        private System.Windows.Forms.LinkLabel linkLabel3;
        private Common.bgLabel lAdministracao;
        private Common.bgLabel lLicence;
        private Common.bgLabel lbError;
        /// <summary>
        /// Created in Init for the chosen application type and used there for the window title.
        /// </summary>
        private WellaVio.Norlezo.Application.Application App;
        /// <summary>
        /// Hidden by the designer, as are lbEntidade, cPosto and lbPosto.
        /// </summary>
        private NewForms.CommonControls.CComboBox cmbEntidade;
        private WellaVio.Forms.Common.bgLabel lbEntidade;
        private NewForms.CommonControls.CComboBox cPosto;
        private WellaVio.Forms.Common.bgLabel lbPosto;
        private WellaVio.Forms.Common.bgLabel bgLabel1;

        #endregion
    }
}
