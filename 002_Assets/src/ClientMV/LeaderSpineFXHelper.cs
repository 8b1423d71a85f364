/*
 * Inspector settings component for a leader spine effect that requires a UiParticles component on
 * the same object. It holds three attach-target flags, and each flag's two Odin HideIf attributes
 * hide it whenever either other flag is set, so the inspector offers only one choice at a time.
 */
using Sirenix.OdinInspector;
using UnityEngine;

namespace ClientMV
{
    [RequireComponent(typeof(UiParticles.UiParticles))]
    internal class LeaderSpineFXHelper : MonoBehaviour
    {
        [InfoBox("아무것도 선택하지 않으면 Figure/Spine 최하단에 붙습니다")]
        [LineHeader("Front Layers 밑에 붙습니다")]
        [HideIf("AttachToFirstSibling")]
        [HideIf("AttachToSpineChild")]
        public bool AttachToFrontLayer = false;
        
        [LineHeader("Figure의 밑에 붙고, 최상단 child가 됩니다")]
        [HideIf("AttachToFrontLayer")]
        [HideIf("AttachToSpineChild")]
        public bool AttachToFirstSibling = false;
        
        [LineHeader("Figure/Spine의 밑에 붙습니다")]
        [HideIf("AttachToFirstSibling")]
        [HideIf("AttachToFrontLayer")]
        public bool AttachToSpineChild = false;
    }
}
