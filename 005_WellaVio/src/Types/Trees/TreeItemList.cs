/*
 * A list of tree nodes that sets each added node's Parent to the owning node and clears it again
 * on Remove.
 */
using System;
using System.Collections.Generic;

namespace WellaVio.Types.Trees
{
    public class TreeItemList<T> : List<TreeItem<T>>
    {
        TreeItem<T> _Parent;
        public TreeItemList(TreeItem<T> Parent)
        {
            _Parent = Parent;
        }

        /// <summary>
        /// Declared with new, so a call made through a List&lt;TreeItem&lt;T&gt;&gt; reference
        /// skips the parent update.
        /// </summary>
        new public void Add(TreeItem<T> item)
        {
            item.Parent = _Parent;
            base.Add(item);
        }
        public void Add(T item)
        {
            base.Add(new TreeItem<T>(item) { Parent = _Parent });
        }

        new public void Remove(TreeItem<T> item)
        {
            item.Parent = null;
            base.Remove(item);
        }
        public TreeItem<T> FindItem(Predicate<T> preficate)
        {
            return Find(i => preficate(i.Value));
        }
        /// <summary>
        /// Copies the values of the direct children only, in list order.
        /// </summary>
        public List<T> GetChildList()
        {
            return ConvertAll(i => i.Value);
        }
    }
}
