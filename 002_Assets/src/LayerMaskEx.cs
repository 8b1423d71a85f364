/*
 * Combines raw integer mask values with bitwise OR. Nothing and Everything are the empty and
 * all-bits masks.
 */
using UnityEngine;

public static class LayerMaskEx
{
    public static LayerMask Nothing => 0;

    public static LayerMask Everything => ~0;

    public static int GetMask(params int[] layerNumbers)
    {
        LayerMask mask = LayerMaskEx.Nothing;

        foreach (var num in layerNumbers)
        {
            // Numbers are OR'd as bit patterns, not shifted as layer indices, so GetMask(1, 4)
            // gives 5. Any value equal to ~0 is skipped.
            if (num != ~0)
            {
                mask |= num;
            }
        }

        return mask;
    }
}
