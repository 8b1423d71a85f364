/*
 * Applies the configured scaleX and scaleY to the object's local scale on Awake, also in edit
 * mode, with Z fixed at 1.
 */
namespace ClientMV.UI
{
    using UnityEngine;
    using UnityEngine.UI;

    [ExecuteInEditMode]
    public partial class SelectorBox : MonoBehaviour
    {
        void Awake()
        {
            gameObject.transform.localScale = new Vector3(scaleX, scaleY, 1.0f);
        }

        void Start()
        {
        }
    }
}
