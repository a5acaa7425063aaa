/*
 * Wraps items in ObjectTreeItem nodes and keeps those nodes in a flat list. Each node holds its
 * item, an optional parent node, a default value of any type, and a list of raw child items that
 * Find searches. ObjectTree adds items by wrapping them without setting a parent. Items returns a
 * new read-only snapshot of the wrapped items in list order.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace WellaVio.Types
{
    public class ObjectTreeItem<T>
    {
        private T _Me;
        private object _DefaltValue;
        private ObjectTreeItem<T> _Parent;
        private List<T> _Nodes = new List<T>();
        public ObjectTreeItem(T Item)
        {
            _Me = Item;
        }

        public T Me
        {
            get { return _Me; }
            set { _Me = value; }
        }

        public List<T> Nodes
        {
            get { return _Nodes; }
            set { _Nodes = value; }
        }

        public object DefaltValue
        {
            get { return _DefaltValue; }
            set { _DefaltValue = value; }
        }

        public ObjectTreeItem<T> Parent
        {
            get { return _Parent; }
            set { _Parent = value; }
        }

        /// <summary>
        /// Searches only the direct child items, not their own children, and returns default(T)
        /// when nothing matches.
        /// </summary>
        public T Find(Predicate<T> predicate)
        {
            return _Nodes.Find(predicate);
        }
    }
    public class ObjectTree<T> : List<ObjectTreeItem<T>>
    {
        public void Add(T Item)
        {
            base.Add(new ObjectTreeItem<T>(Item));
        }
        public void AddRange(IEnumerable<T> Items)
        {
            foreach (T exportItem in Items)
                this.Add(exportItem);
        }

        /// <summary>
        /// Built anew on each read, so a snapshot already taken does not show later changes to the
        /// tree.
        /// </summary>
        public ReadOnlyCollection<T> Items
        {
            get
            {
                var lista = new List<T>();
                foreach (ObjectTreeItem<T> prop in this)
                    lista.Add(prop.Me);
                return lista.AsReadOnly();
            }
        }
    }
}
