/*
 * Fills a dropdown with three ribbon types and wires two buttons: one shows a ribbon carrying the
 * input text, the other jumps the selected ribbon forward.
 */
using UnityEngine;
using UnityEngine.UI;
using ClientMV.UI;

public partial class RibbonMessageTest : MonoBehaviour
{
    private void Awake()
    {
        var types = new System.Collections.Generic.List<string>();
        types.Add(RibbonMessage.Type.RibbonB_1.ToString());
        types.Add(RibbonMessage.Type.RibbonB_2.ToString());
        types.Add(RibbonMessage.Type.RibbonC_1.ToString());

        dropDown.ClearOptions();
        dropDown.AddOptions(types);

        showButton.onClick.AddListener(OnRibbonShow);
        SkipButton.onClick.AddListener(OnRibbonSkip);
    }

    public void OnRibbonShow()
    {
        // The dropdown index becomes a shifted bit, so index 2 gives 1 << 2 = 4; the option order
        // above must match this mapping.
        var type = (RibbonMessage.Type)(1 << dropDown.value);

        RibbonMessage.Show(inputField.text, type, null);
    }

    private void OnRibbonSkip()
    {
        RibbonMessage.Get((RibbonMessage.Type)(1 << dropDown.value)).JumpTime(1);
    }
}
