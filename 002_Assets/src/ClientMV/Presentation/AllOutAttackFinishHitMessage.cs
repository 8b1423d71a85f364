/*
 * Message payloads for an all-out attack. One carries the finish hit type and its effect object;
 * the other carries the total damage and the transform to spawn it at.
 */
using UnityEngine;
using ClientMV.DuelScene;

namespace ClientMV.Presentation
{
    public class AllOutAttackManipulateFinishHitMessage : AllOutAttackPresentationMessageBase
    {
        public AllOutAttackFinishHitType FinishHitType;
        public GameObject FinishHitEffectGameObject;
    }

    public class AllOutAttackShowTotalDamageMessage : AllOutAttackPresentationMessageBase
    {
        public int TotalDamage;
        public Transform SpawnTarget;
    }
}
