/*
 * Holds a running integer: Init parses a start value, Play adds a parsed step, and each pushes the
 * total to the updater with a sound.
 */
using UnityEngine;
using ClientMV.Sound;

public partial class ValueTextUpdaterTest : MonoBehaviour
{
    private void Awake()
    {
        Init();
    }

    [ContextMenu("Init")]
    public void Init()
    {
        currentValue = int.Parse(startValue.text);

        updater.UpdateValue(currentValue, UISound.MoneyCount);
    }

    [ContextMenu("Play")]
    public void Play()
    {
        // int.Parse throws on empty or non-numeric text.
        currentValue += int.Parse(addValue.text);

        updater.UpdateValue(currentValue, UISound.MoneyCount);
    }
}
