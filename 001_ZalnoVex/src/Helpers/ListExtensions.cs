using System;
using System.Collections.Generic;

namespace ZalnoVex.Helpers
{
    public static class ListExtensions
    {
        static readonly Random _random = new Random();

        /// <summary>
        /// Puts the items in a random order, in place (Fisher-Yates).
        /// </summary>
        public static void Shuffle<T>(this IList<T> list)
        {
            for (int i = list.Count - 1; i > 0; i--)
            {
                int j = _random.Next(i + 1);
                (list[i], list[j]) = (list[j], list[i]);
            }
        }
    }
}
