/*
 * A tree node that holds a value, its parent and a list of children. The child list is created
 * with this node as its owner, so children added through it point back here.
 */
using System;

namespace WellaVio.Types.Trees
{
    public class TreeItem<T>
    {
        private T _Value;
        private TreeItem<T> _Parent;
        private TreeItemList<T> _Childs;

        public TreeItem()
        {
            _Childs = new TreeItemList<T>(this);
        }
        public TreeItem(T value)
        {
            _Value = value;
            _Childs = new TreeItemList<T>(this);
        }

        public T Value
        {
            get { return _Value; }
            set { _Value = value; }
        }
        public TreeItem<T> Parent
        {
            get { return _Parent; }
            set { _Parent = value; }
        }
        public TreeItemList<T> Childs
        {
            get { return _Childs; }
            set { _Childs = value; }
        }
        /// <summary>
        /// Checks this node's value first, then only the values of its direct children. Deeper
        /// descendants are not searched, and the result is null when nothing matches.
        /// </summary>
        public TreeItem<T> FindItem(Predicate<T> preficate)
        {
            if (preficate(Value)) return this;
            return Childs.FindItem(preficate);
        }
    }
}
