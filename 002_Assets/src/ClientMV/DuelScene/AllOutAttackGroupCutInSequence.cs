/*
 * Builds, plays and then destroys the group cut-in shown when several attackers strike together.
 * The constructor first creates a full-screen canvas container under spawnLayer. It then picks the
 * cut-in prefab from the attacker count and side, spawns it inside the container, and tints it
 * blue for the player's own leaders and red otherwise. Finally it fills each cut with an
 * attacker's image and offset and hides the container. PlayAndDestroySelf shows and plays the
 * effect, schedules the container's destruction after the effect's duration, and marks the
 * instance so that later calls only log a warning.
 */
using ClientMV.CommonTools;
using ClientMV.Data;
using ClientMV.Presentation;
using ClientMV.Sound;
using EvtaRel.Duel;
using DG.Tweening;
using IxmeZa;
using UnityEngine;
using UnityEngine.UI;

namespace ClientMV.DuelScene
{
    public class AllOutAttackGroupCutInSequence
    {
        public AllOutAttackGroupCutInSequence(Transform spawnLayer,
            AllOutAttackAttackerData<ICombatPerSlotResult> attackerData,
            bool isMyLeaders)
        {
            this.spawnLayer = spawnLayer;
            this.attackerData = attackerData;
            this.isMyLeaders = isMyLeaders;

            Initialize();
        }

        void Initialize()
        {
            CreateGroupCutInContainer();

            prefabPath = new AllOutAttackGroupCutInPrefabPath(attackerData.NumAttackers(), isMyLeaders);
            groupCutInEffect = DirectorTool.PlayOnce(prefabPath.PrefabPath,
                gameObjectContainer.transform);            
            groupCutIn = new AllOutAttackGroupCutIn(groupCutInEffect.gameObject);
            
            groupCutIn.SetColor(isMyLeaders ? "Blue" : "Red");

            // On a count mismatch Initialize returns here, before SetupCuts and Hide, so the cuts
            // stay unfilled and the container stays active.
            if(!CheckCutMatchingIntegrity()) { return; }

            SetupCuts();

            Hide();
        }

        void CreateGroupCutInContainer()
        {
            // The container gets its own Canvas so that, with overrideSorting on, it sorts by its
            // own sortingOrder instead of inheriting the parent canvas's order.
            gameObjectContainer = new GameObject("GroupCutIn", 
                typeof(RectTransform), 
                typeof(Canvas));
            gameObjectContainer.transform.SetParent(spawnLayer, false);

            var canvas = gameObjectContainer.GetComponent<Canvas>();  
            if(canvas != null) {
                canvas.overrideSorting = true;
                canvas.sortingOrder = 999;
            }

            var rectTransform = gameObjectContainer.GetComponent<RectTransform>();
            if(rectTransform != null) {
                // Anchors from 0 to 1 with a zero sizeDelta stretch the container to exactly its
                // parent's rect.
                rectTransform.sizeDelta = Vector2.zero;
                rectTransform.anchorMin = Vector2.zero;
                rectTransform.anchorMax = Vector2.one;
            }
        }

        void SetupCuts()
        {
            var allOutAttackGroupCutInPanel = groupCutIn.GetMainCutInPanel();
            allOutAttackGroupCutInPanel
                .SetPanelImage(attackerData.MainAttacker.CardName, true);

            var mainCharacterOffset = DB.CardDataRepository
                .FindBattleLineAttackCutOffset(attackerData.MainAttacker.CardName, 
                CutIndexOf(allOutAttackGroupCutInPanel));
            allOutAttackGroupCutInPanel.SetOffset(mainCharacterOffset);

            // Cut i for i >= 1 shows RestAttackers[i-1]. With three attackers MaxCutNumber is 2,
            // so cuts 1 and 2 take RestAttackers[0] and RestAttackers[1]. Only the main cut passes
            // true for FX images.
            for(int i=1; i<=groupCutIn.MaxCutNumber; i++) {
                var cutPanel = groupCutIn.GetCutInPanel(i);
                cutPanel.SetPanelImage(attackerData.RestAttackers[i-1].CardName, false);

                var characterOffset = DB.CardDataRepository
                    .FindBattleLineAttackCutOffset(attackerData.RestAttackers[i-1].CardName, 
                    CutIndexOf(cutPanel));
                cutPanel.SetOffset(characterOffset);
            }            
        }

        int CutIndexOf(AllOutAttackGroupCutInPanel cutPanel)
        {
            // Offsets are looked up by a combined index: if CutBaseIndex returned 10, cut 2 would
            // use offset index 12.
            return prefabPath.GroupCutInType.CutBaseIndex()
                + cutPanel.CutNumber; 
        }

        bool CheckCutMatchingIntegrity()
        {
            // Cut 0 holds the main attacker, so the cut count, MaxCutNumber+1, must equal the full
            // attacker count.
            var result = attackerData.NumAttackers() == groupCutIn.MaxCutNumber+1;
            if(!result) {
                UnityEngine.Debug.LogWarning("배틀라인 공격에 참여하는 캐릭터수와 컷의 개수가 맞지 않습니다");
                return false;
            }
            return true;
        }

        public void PlayAndDestroySelf()
        {
            // isKilled makes this one-shot: the container is destroyed after the effect's
            // duration, so a second play would reach objects that no longer exist.
            if(isKilled) {
                Debug.LogWarning(this + " 는 파괴되었지만 다시 Play를 시도했습니다");
                return;
            }

            Show();
            groupCutInEffect.Play();
            DOVirtualEx.DelayedCallFix(groupCutInEffect.Duration, 
                () => DestroyGroupCutInContainer());
            SoundModule.PlaySoundGroup("Bf_Stage_AllOutAttack_Transition");
            isKilled = true;
        }

        void Show()
        {
            if(gameObjectContainer != null) { gameObjectContainer.SetActive(true); }
        }

        void Hide()
        {
            if(gameObjectContainer != null) { gameObjectContainer.SetActive(false); }
        }

        void DestroyGroupCutInContainer()
        {
            if(gameObjectContainer != null) {
                GameObject.Destroy(gameObjectContainer); 
            }
        }  

        Transform spawnLayer;
        GameObject gameObjectContainer;
        PlayableDirectorHelper groupCutInEffect;
        AllOutAttackGroupCutInPrefabPath prefabPath;
        AllOutAttackAttackerData<ICombatPerSlotResult> attackerData;
        AllOutAttackGroupCutIn groupCutIn;
        bool isMyLeaders;
        bool isKilled;
    }
}
