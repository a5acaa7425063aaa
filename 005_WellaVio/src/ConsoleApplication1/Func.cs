/*
 * Declares a delegate that maps one object to another object.
 */
namespace ConsoleApplication1 {
    public delegate object Func(object o);
}
