using System;
using System.Collections.Generic;
using UnityEngine;

namespace ClientMV.DuelScene
{
    /// <summary>
    /// GyroscopeDetailCard 의 상태: 자이로 데이터 값, 현재 회전, 움직일 카드 이미지들과 그 원래 오프셋
    /// </summary>
    partial class GyroscopeDetailCard
    {
        public partial class Open
        {
            /// <summary>
            /// Root of the opened card. Its child images are looked up from here in the Open
            /// handler.
            /// </summary>
            public GameObject CardSprite;
        }

        private float speed;            //카드가 트랙킹 하는 회전의 속도
        private float max;              //카드가 isOpen된 동안 담을 수 있는 최대치
        private float hardMax;          //카드가 isOpen된 동안 절대 넘지 않는 회전 각도
        private float overReturnSpd;    //최대치를 넘었을 때, 복귀 속도
        private float returnSpd;        //최대에서 0.3이내로 되돌아왔을 때 복귀 속도

        private float characterRatio;           //캐릭터 컷 트래킹 비율
        private float backgroundRatio;          //배경 트래킹 비율
        private float characterRotationRatio;   //캐릭터 컷 회전 트래킹 비율
        /// <summary>
        /// Scales only the Y part of the screen offset computed in UpdateByRotate.
        /// </summary>
        private float xyRatio;

        private Quaternion rotation;
        private bool isOpen;

        //대상 이미지
        private GameObject cardSprite;
        private RemapImage background;
        private GyroRotatableDetailCardImage character;
        private List<MaskedImage> fxList;
        private List<CardViewFx> fxDataList;

        /// <summary>
        /// Rest offsets captured on Open. Gyro movement is added on top of them, so images return
        /// to them at zero rotation.
        /// </summary>
        private Vector2 backgroundOffset;
        private Vector2 characterOffset;
        /// <summary>
        /// Index-aligned with fxList and fxDataList.
        /// </summary>
        private List<Vector2> fxOffsets;

        private Func<float, Quaternion, Quaternion> dampFunc;
        private ZenviRen.GyroscopeTicket gyroTicket;
    }
}
