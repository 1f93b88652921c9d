/*
 * Appends a list's items to an array by resizing it through ref, and wraps that as a reusable
 * array function.
 */
using System;
using System.Collections.Generic;

namespace evraRo.Utils
{
    public static class ArrayHelper
    {
        public static T[] Append<T>(ref T[] array, List<T> list)
        {
            int origLen = array.Length;
            int listLen = list.Count;
            // Example: an array of length 3 plus 2 list items becomes length 5, with the list at
            // indexes 3 and 4.
            Array.Resize(ref array, origLen + listLen);
            list.CopyTo(array, origLen);
            return array;
        }

        public static Func<T[], T[]> AppendDel<T>(List<T> list) => (T[] array) => Append(ref array, list);
    }
}
