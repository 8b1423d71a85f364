/*
 * Builds debug menu buttons from a prefab under a scroll view's content transform and finds them
 * again by name. RegisterButton creates, reparents, lays out, wires, labels and tints each button,
 * and GetButton walks the same content's direct children, matching the GameObject name that
 * RegisterButton set.
 */
using UnityEngine;
using UnityEngine.UI;
using Melvezo;
using ClientMV.Localization;

namespace ClientMV.DebugMenu
{
    class DebugPanelScrollView : MonoBehaviour
    {
        [SerializeField] private GameObject debugButtonPrefap;			
        [SerializeField] private Transform scrollViewPortContent;
        
        public void RegisterButton(string buttonName, UnityEngine.Events.UnityAction onClickFunction, Color color)
        {
            GameObject button = UnityEngine.Object.Instantiate(debugButtonPrefap, new Vector3(0f, 0f, 0f), debugButtonPrefap.transform.rotation);
            button.name = buttonName;
            // SetParent keeps the world position here, so scale, rotation and z are reset
            // afterwards to place the button cleanly in the content's local space.
            button.transform.SetParent(scrollViewPortContent);
            button.transform.localScale = new Vector3(1f, 1f, 1f);
            button.transform.localEulerAngles = new Vector3(0f, 0f, 0f);
            button.transform.SetLocalPositionZ(0f);
            button.GetComponent<Button>().onClick.AddListener(onClickFunction);
            button.GetComponentInChildren<Text>().CheckDefaultFont().text = buttonName;
            button.FindChildByName<Image>("BG").color = color;
        }

        public Button GetButton(string buttonName)
        {
            foreach (Transform child in scrollViewPortContent)
            {
                Button target = child.gameObject.GetComponent<Button>();
                // If two buttons share a name, the first child in sibling order wins; with no
                // match the method returns null.
                if (target.name == buttonName)
                {
                    return target;
                }
            }
            return null;
        }
    }
}
