using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using Melvezo;
using ClientMV.Localization;

namespace ClientMV.DebugMenu
{
    // 가장 바깥의 ScrollView부분의 컴포넌트이다. 
    // Scrollview에 상시 들어가있어야 하고, 버튼을 추가할 수 있는 RegisterButton 함수를 제공한다.
    // 즉 버튼을 원할 때 추가할 수 있는 부분이다. 
    // 또 이름으로 버튼을 찾아 리턴해주는 부분이 있다.

    partial class DebugPanelScrollView : MonoBehaviour
    {
		//Button추가 
		public void RegisterButton(string buttonName, UnityAction onClickFunction, Color color)
		{
			GameObject newDebugButton = Instantiate(debugButtonPrefap, new Vector3(0, 0, 0), debugButtonPrefap.transform.rotation);
			newDebugButton.name = buttonName;
			// SetParent keeps the world transform, so the local scale, rotation and z set below
			// undo whatever the parent would otherwise change.
			newDebugButton.transform.SetParent(scrollViewPortContent);
			newDebugButton.transform.localScale = new Vector3(1f, 1f, 1f);
			newDebugButton.transform.localEulerAngles = new Vector3(0f, 0f, 0f);
			newDebugButton.transform.SetLocalPositionZ(0);
			newDebugButton.GetComponent<Button>().onClick.AddListener(onClickFunction);
			FontManager.CheckDefaultFont(newDebugButton.GetComponentInChildren<Text>()).text = buttonName;
			newDebugButton.FindChildByName<Image>("BG").color = color;
		}

		/// <summary>
		/// Matches the name RegisterButton gave the child. With duplicate names the first sibling
		/// wins, and null means no match.
		/// </summary>
		public Button GetButton(string buttonName)
		{
			foreach(Transform btnTransform in scrollViewPortContent)
			{
				Button btn = btnTransform.gameObject.GetComponent<Button>();
				if (btn.name == buttonName)
					return btn;
			}
			return null;
		}
    }
}
