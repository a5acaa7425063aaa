/*
 * The root level of a tree: a TreeItemList whose added items get a null parent.
 */
namespace WellaVio.Types.Trees
{
    public class Tree<T> : TreeItemList<T>
    {
        public Tree() : base(null) { }
    }
}
