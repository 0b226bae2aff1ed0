/*
 * Throws NullReferenceException if the level list is null or has no levels, and otherwise returns
 * it for chaining. GetGenerator's fallback to the last level needs at least one entry.
 */
using System;
using CoinRush.Data;
using HyperCasual.Extensions;
using UnityEngine;

namespace CoinRush.Extensions
{
  public static class LevelListValidateExtensions
  {
    public static LevelListData Validate(this LevelListData data)
    {
      // Works on a null receiver because extension methods are static calls.
      if(data == null)
      {
        throw new NullReferenceException("given level list is null");
      }

      if(data.Levels.IsNullOrEmpty())
      {
        throw new NullReferenceException(string.Format("no levels are set in given level list::{0}", data.name));
      }

      return data;
    }
  }
}
