/*
 * Exposes a read-only Height for anything that reports its vertical size.
 */
using UnityEngine;

namespace ClientMV.UI.Guild
{
    public interface IHeight
    {
        float Height { get; }
    }
}
