using UnityEngine;

namespace ClientMV.Sound
{
    // DynamicSoundGroupCreatorHelper 의 인스펙터 값. ChangeVoices 가 변형 하나뿐인 그룹의 보이스 수(weight)를 이 값으로 맞춥니다.
    public partial class DynamicSoundGroupCreatorHelper
    {
        /// <summary>
        /// Serialized so it can be set in the Unity inspector. It defaults to one voice.
        /// </summary>
        [SerializeField]
        private int voices = 1;
    }
}
