using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace HyperCasual.Extensions
{
    /// <summary>
    /// List helpers; the Pop methods remove the item they return.
    /// </summary>
    public static class ListExtensions
    {
        public static bool IsNullOrEmpty<T>(this List<T> list)
        {
            return list == null || list.Count == 0;
        }

        public static bool IsEmpty<T>(this List<T> list)
        {
            return list.Count == 0;
        }

        public static T GetLast<T>(this List<T> list)
        {
            return list[list.Count - 1];
        }

        public static T Pop<T>(this List<T> list, int index)
        {
            T item = list[index];
            list.RemoveAt(index);
            return item;
        }

        public static T PopFirst<T>(this List<T> list)
        {
            return list.Pop(0);
        }

        public static T PopLast<T>(this List<T> list)
        {
            return list.Pop(list.Count - 1);
        }

        public static T PopRandom<T>(this List<T> list)
        {
            return list.Pop(Random.Range(0, list.Count));
        }

        /// <summary>
        /// Returns a sorted copy; equal items keep their order and the original list is untouched.
        /// </summary>
        public static List<T> GetSortedClone<T>(this List<T> list)
        {
            return list.OrderBy(item => item).ToList();
        }
    }
}
