using UnityEngine;
using UnityEngine.UI;

// RibbonMessageTest 의 화면: 리본 종류 드롭다운, 보여줄 글 입력칸, 보여주기/넘기기 버튼.
public partial class RibbonMessageTest
{
    /// <summary>
    /// These are serialized by field name, so renaming any of them loses the references assigned in
    /// the scene.
    /// </summary>
    [SerializeField] private Dropdown dropDown;
    [SerializeField] private InputField inputField;
    [SerializeField] private Button showButton;
    [SerializeField] private Button SkipButton;
}
