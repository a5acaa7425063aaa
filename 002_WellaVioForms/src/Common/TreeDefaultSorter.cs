/*
 * Orders tree nodes by their Text using culture-aware string comparison; a pair that is not two
 * exact TreeNode objects compares as equal.
 */
using System;
using System.Collections;
using System.Windows.Forms;

namespace WellaVio.Forms.Common
{
    public class TreeDefaultSorter : IComparer
    {
        public int Compare(object x, object y)
        {
            if (x.GetType() == typeof(TreeNode) && y.GetType() == typeof(TreeNode))
                return ((TreeNode)x).Text.CompareTo(((TreeNode)y).Text);
            return 0;

        }

    }
}
