/*
 * An empty MonoBehaviour, marked to run in edit mode, that adds no behaviour.
 */
using UnityEngine;

namespace ClientMV
{
    [ExecuteInEditMode]
    public class EntranceDataComponent : MonoBehaviour
    {
        
    }
}
