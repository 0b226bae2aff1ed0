/*
 * Chainable helpers that insert at the end or the start of a list and return the same list.
 * Inserting at Count is the same as Add.
 */
using System.Collections.Generic;

namespace CoinRush.Extensions
{
  public static class ListInsertExtensions
  {
    public static List<T> InsertLast<T>(this List<T> list, T target)
    {
      list.Insert(list.Count, target);
      return list;
    }

    public static List<T> InsertFirst<T>(this List<T> list, T target)
    {
      list.Insert(0, target);
      return list;
    }
  }
}
