/*
 * Only fields are declared here: three inspector-assigned transforms, the camera's own transform
 * and starting pose, and the gyroscope state shared by the rest of the class.
 */
using System;
using UnityEngine;

namespace ClientMV.DuelScene
{
    /// <summary>
    /// GyroscopeCamera 의 상태: 움직일 배경과 상대 리더, 카메라의 원래 자리, 현재 회전과 감쇠 함수
    /// </summary>
    partial class GyroscopeCamera
    {
        [SerializeField]
        private Transform bgTransform;
        [SerializeField]
        private Transform layeredBgTransform;
        [SerializeField]
        private Transform opponentLeaderTransform;

        private float hardMax;
        private float oppOffsetRatio;

        private Transform tr;
        private Quaternion rotation;
        private Vector3 originalPosition;
        private Quaternion originalRotation;
        private Vector3 originalOpponentPosition;
        private float camLookAtDistance;
        private bool hold;

        /// <summary>
        /// Takes a float and the current rotation and returns a new rotation; GyroscopeDetailCard
        /// declares a field of the same type.
        /// </summary>
        private Func<float, Quaternion, Quaternion> dampFunc;
        private ZenviRen.GyroscopeTicket gyroTicket;
    }
}
