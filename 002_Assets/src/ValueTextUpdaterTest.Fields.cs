using UnityEngine;
using UnityEngine.UI;

// ValueTextUpdaterTest 의 입력: 시작 값과 더할 값을 적는 칸, 숫자를 올려 보여줄 ValueTextUpdater.
public partial class ValueTextUpdaterTest
{
    [SerializeField] private ValueTextUpdater updater;
    [SerializeField] private InputField startValue;
    [SerializeField] private InputField addValue;

    /// <summary>
    /// Not serialized, so it starts at 0 in every play session.
    /// </summary>
    private int currentValue;
}
