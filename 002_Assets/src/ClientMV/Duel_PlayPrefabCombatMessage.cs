/*
 * Message asking for a combat effect prefab to be played on a target, optionally placed relative
 * to a pivot prefab.
 */
using System;
using ClientMV.Presentation;
using Melvezo;
using UnityEngine;
using Sirenix.OdinInspector;
using ClientMV.Data;

namespace ClientMV
{
    namespace DuelScene
    {
        /// <summary>
        /// 戦闘エフェクトをPlayする
        /// </summary>
        public class PlayPrefabCombatMessage : PresentationMessageBase
        {
            /// <summary>エフェクト対象</summary>
            public CombatTargetData Target;

            /// <summary>エフェクト名</summary>
            public TriggerPrefab Prefab;

            /// <summary>相対位置</summary>
            public TriggerPrefab Pivot;

            /// <summary>生成後の処理</summary>
            public Action<GameObject> InitAction;

            /// <summary>
            /// initAction can be left null. When it is given, it receives the created GameObject;
            /// ThorCombatCharacterShot uses this to turn its slash toward the defender.
            /// </summary>
            public PlayPrefabCombatMessage(CombatTargetData target, TriggerPrefab prefab, TriggerPrefab pivot, Action<GameObject> initAction = null)
            {
                Target = target;
                Prefab = prefab;
                Pivot = pivot;
                InitAction = initAction;
            }
        }
    }
}
