/*
 * Adds, removes and lists layers on a LayerMask. The name overloads go through Unity's
 * LayerMask.GetMask, and the int overloads OR raw bit values through LayerMaskEx.GetMask.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class LayerMaskExtMethod
{
    public static LayerMask Inverse(this LayerMask original)
    {
        return ~original;
    }

    public static LayerMask Add(this LayerMask layerMask, params string[] layerNames)
    {
        if (layerNames == null)
            return layerMask;

        // LayerMask.GetMask returns an int, so this call lands in the int overload below.
        return layerMask.Add(LayerMask.GetMask(layerNames));
    }

    /// <summary>
    /// The ints are bit values, not layer indices. A null array leaves the mask unchanged.
    /// </summary>
    public static LayerMask Add(this LayerMask layerMask, params int[] layers)
    {
        if (layers == null)
            return layerMask;

        return layerMask | LayerMaskEx.GetMask(layers);
    }

    public static LayerMask Remove(this LayerMask layerMask, params string[] layerNames)
    {
        if (layerNames == null)
            return layerMask;

        return layerMask.Remove(LayerMask.GetMask(layerNames));
    }

    public static LayerMask Remove(this LayerMask layerMask, params int[] layers)
    {
        if (layers == null)
            return layerMask;

        // This clears bits using De Morgan's law, since ~(~m | r) equals m & ~r. For example,
        // m=0b0111 and r=0b0010 give 0b0101.
        var inverse = layerMask.Inverse();
        return ~(inverse | LayerMaskEx.GetMask(layers));
    }

    /// <summary>
    /// All 32 bits are scanned. Set bits whose layer has no name are left out of the result.
    /// </summary>
    public static string[] GetLayerNames(this LayerMask original)
    {
        var layerNames = new List<string>();
        for (int i = 0; i < 32; i++)
        {
            int shifted = 1 << i;
            if ((original & shifted) == shifted)
            {
                string layerName = LayerMask.LayerToName(i);
                if (!string.IsNullOrEmpty(layerName))
                {
                    layerNames.Add(layerName);
                }
            }
        }

        return layerNames.ToArray();
    }
}
