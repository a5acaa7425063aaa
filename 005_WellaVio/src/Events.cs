/*
 * Declares delegate types for callbacks with zero, one or two arguments. The Raise helpers invoke
 * such a delegate only when it is not null, so callers need no null check of their own.
 */
namespace WellaVio
{
    public delegate void Sub();
    public delegate void Sub<T>(T item);
    public delegate void Sub<T1, T2>(T1 item1, T2 item2);

    public static class Events
    {
        public static void Raise(Sub s)
        {
            if (s == null) return;
            s();
        }

        public static void Raise<T>(Sub<T> s, T item)
        {
            if (s == null) return;
            s(item);
        }

        public static void Raise<T1, T2>(Sub<T1, T2> s, T1 item1, T2 item2)
        {
            if (s == null) return;
            s(item1, item2);
        }
    }
}
