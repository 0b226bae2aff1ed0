/*
 * Color is a struct, so SetAlpha changes and returns a copy and leaves the caller's color as it
 * was.
 */
using UnityEngine;

namespace HyperCasual.Extensions
{
    public static class ColorExtensions
    {
        public static Color SetAlpha(this Color color, float alpha)
        {
            color.a = alpha;
            return color;
        }
    }
}
