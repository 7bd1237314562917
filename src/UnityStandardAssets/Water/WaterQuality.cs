/*
 * Ranks water rendering quality, with higher values for higher quality and Low as zero.
 */
using UnityEngine;

namespace UnityStandardAssets.Water
{
    public enum WaterQuality
    {
        High = 2,
        Medium = 1,
        Low = 0
    }
}
