/*
 * Wraps a delegate over items of type T as a command with a name, an icon, a security key and
 * display options. Callers pass any object. Objects that can be converted are converted first and
 * then cast to T, and a failed cast gives null. CheckCanRun and CheckVisivel gate the command
 * through the application's security check for KEY and through the optional CanRun and Visivel
 * predicates. Execute runs Method and turns its outcome into a Result.
 */
using System;
using System.Text;
using System.Drawing;
using WellaVio.Applications;
using System.Windows.Forms;
using WellaVio.Types.Enums;
using WellaVio.Data;

namespace WellaVio.Forms.NewForms
{
    public class Command<T> : ICommand where T : class
    {
        private string _KEY;
        public string KEY
        {
            get => _KEY;
            set => _KEY = value;
        }
        private string _Name;
        public string Name
        {
            get { return _Name; }
            set { _Name = value; }
        }
        private Icon _Icon;
        public Icon Icon
        {
            get { return _Icon; }
            set { _Icon = value; }
        }
        private Func<T, bool> _Method;
        public Func<T, bool> Method
        {
            get { return _Method; }
            set
            {
                _Method = value;
            }
        }
        public Func<T, bool> CanRun { get; set; }
        private bool _ItemCommand = true;
        public bool ItemCommand
        {
            get => _ItemCommand;
            set => _ItemCommand = value;
        }
        /// <summary>
        /// The action sent together with KEY to the security check in CheckCanRun, CheckVisivel and
        /// Available.
        /// </summary>
        public ActionType ActionType = ActionType.Command | ActionType.Execute;
        public Result Execute(object obj)
        {
            try
            {
                if (obj is ICanBeConverted)
                {
                    obj = (obj as ICanBeConverted).Convert();
                }

                // Any exception here, including one from a null Method, is caught below and
                // returned as an error Result holding the full exception text.
                if (Method.Invoke(obj as T))
                {
                    return Result.NewOk();
                }
                else
                {
                    // A false return becomes an error: the entity's own message for IDBEntityBase
                    // objects, otherwise a generic message with the command name.
                    if (obj == null)
                        return Result.Error(WellaVio.Strings.bgResources.Error_to + " " + Name + ".");
                    if (obj is IDBEntityBase)
                        return Result.Error((obj as IDBEntityBase).ErrorMsg());
                    else return Result.Error(WellaVio.Strings.bgResources.Error_to + " " + Name);
                }
            }
            catch (Exception ex)
            {
                return Result.Error(ex.ToString());
            }
        }
        public bool ExecuteNoResult(object obj) => Execute(obj).Ok;
        public bool ExecuteObject(object obj)
        {
            try
            {
                if (obj is ICanBeConverted)
                {
                    obj = (obj as ICanBeConverted).Convert();
                }
                // Unlike Execute, this swallows exceptions and reports them only as false.
                return Method.Invoke(obj as T);
            }
            catch
            {
                return false;
            }
        }
        public bool CheckCanRun(object obj)
        {
            if (obj is ICanBeConverted)
            {
                obj = (obj as ICanBeConverted).Convert();
            }
            // An item command needs a non-null object of type T. When KEY is set, a disabled
            // security result blocks the command before CanRun is asked. With no CanRun, the
            // command can run.
            if ((ItemCommand && obj == null )
                || (ItemCommand && (obj as T) == null)
                || (!string.IsNullOrEmpty(KEY) && !bgApplicationBase.Instance.CheckSecurity(ActionType, KEY).Enable)) return false;
            return CanRun == null || CanRun.Invoke(obj as T);

        }
        public bool CheckVisivel(object obj)
        {
            if (obj is ICanBeConverted)
            {
                obj = (obj as ICanBeConverted).Convert();
            }
            // No item is required here; only security and the Visivel predicate decide.
            if ((!string.IsNullOrEmpty(KEY) && !bgApplicationBase.Instance.CheckSecurity(ActionType, KEY).Enable)) return false;
            return Visivel == null || Visivel.Invoke(obj as T);
        }
        public bool Available
        {
            get
            {
                // In design mode the command always reports as available; otherwise the security
                // check for KEY decides.
                return (bgEnv.InDesignMode || !bgApplicationBase.Instance.CheckSecurity(ActionType, KEY).IsDisabled);
            }
        }
        public bool Prompt { get; set; }

        private bool _StartTransactionIfNotStarted = false;
        public bool StartTransactionIfNotStarted
        {
            get => _StartTransactionIfNotStarted;
            set => _StartTransactionIfNotStarted = value;
        }
        public System.ComponentModel.Component Container { get; internal set; }
        public string ToolTip { get; set; }
        public Func<T, bool> Visivel { get; set; }

        private bool _RefreshLista = false;
        public bool RefreshLista
        {
            get => _RefreshLista;
            set => _RefreshLista = value;
        }

    }
}
