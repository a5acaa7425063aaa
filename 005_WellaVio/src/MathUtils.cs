using System;

namespace WellaVio
{
    public static class MathUtils
    {

        /// <summary>
        /// Truncates toward zero and caps at 100; e.g. 1 of 3 gives 33, and 5 of 4 or 0 of 0 gives 100.
        /// </summary>
        public static int Percentage(int current, int max)
        {
            return (current >= max) ? 100 : (int)((double)current / (double)max * 100);
        }
        public static int Percentage(Int64 current, Int64 max)
        {
            return (current >= max) ? 100 : (int)((double)current / (double)max * 100);
        }
    } 
}
