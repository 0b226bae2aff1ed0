using System;
using System.Globalization;
using UnityEngine;

namespace HyperCasual
{
    /// <summary>
    /// PlayerPrefs for types it cannot store itself.
    /// </summary>
    public static class HCPlayerPrefs
    {
        public static void SetDateTime(string key, DateTime value)
        {
            PlayerPrefs.SetString(key, value.ToString("o", CultureInfo.InvariantCulture));
        }
    }
}
