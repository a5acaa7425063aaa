/*
 * A TreeView whose UseDefaultTreeSorter switch installs a TreeDefaultSorter, sorting nodes by
 * text. Turning it on keeps any sorter already assigned, and turning it off only clears the flag,
 * leaving the current sorter in place; the click overrides pass straight to the base control.
 */
#region Using directives
using System.Windows.Forms;
using System;
#endregion
    namespace WellaVio.Forms.Common
    {
        public class bgTreeView : System.Windows.Forms.TreeView
        {
            bool _useDefaultTreeSorter = false;

            public bool UseDefaultTreeSorter
            {
                get { return _useDefaultTreeSorter; }
                set { SetUseDefaultTreeSorter(value); }

            }

            /// <summary>
            /// Assigning TreeViewNodeSorter makes the TreeView sort its nodes at once with that
            /// comparer, so switching on sorts the existing tree too.
            /// </summary>
            void SetUseDefaultTreeSorter(bool value)
            {
                _useDefaultTreeSorter = value;
                if (value && this.TreeViewNodeSorter == null)
                    this.TreeViewNodeSorter = new TreeDefaultSorter();
            }

            protected override void OnDoubleClick(EventArgs e)
            {
                base.OnDoubleClick(e);
            }

            protected override void OnClick(EventArgs e)
            {
                base.OnClick(e);
            }

            protected override void  Dispose(bool disposing)
            {
                if (disposing && (components != null))
                {
                    components.Dispose();
                }
                base.Dispose(disposing);
 
            }

            private System.ComponentModel.IContainer components = null;

            private void InitializeComponent()
            {
                this.components = new System.ComponentModel.Container();

            }

        }


    }
