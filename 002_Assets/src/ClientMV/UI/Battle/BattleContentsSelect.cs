/*
 * Defines the battle menu's navigation messages and the menu that dispatches them. Awake wires
 * four start buttons. The Initialize handler moves locked entries to the end of the list and then
 * plays the staggered slide-in. The arena and rank PVP entries are judged by their own State, so
 * they need their own initialization first. Otherwise the arena reads None and is moved last.
 */
using UnityEngine;
using UnityEngine.UI;
using Melvezo;

namespace ClientMV.UI.Battle
{
    public class BattleMessage
    {
        public class GoSpecialMission : MessageBase { }
        public class GoAIPractice : MessageBase { }
        public class GoChallenge : MessageBase { }
        public class GoRandomPVP : MessageBase { }
        public class GoArena : MessageBase { }
        public class GoRankPVP : MessageBase { }
        public class ReceiveArenaReward : MessageBase { }
    }

    public class BattleContentsSelect : MVUIPartBehaviour
    {
        public class Initialize : MessageBase
        {
            public bool RandomPVPUnlock;
            public bool ChallengeUnlock;
        }

        [Melvezo.SceneObject("./Content")]
        Transform content;

        [Melvezo.SceneObject("./SpecialMission/StartButton")]
        Button specialMissionButton;

        [Melvezo.SceneObject("./RandomPVP/StartButton")]
        Button randomPVPButton;

        [Melvezo.SceneObject("./Challenge/StartButton")]
        Button challengeButton;

        [Melvezo.SceneObject("./AIPractice/StartButton")]
        Button aiPracticeButton;

        [Melvezo.SceneObject("./RankPVP")]
        RankPVPButton rankPVPButton;

        [Melvezo.SceneObject("./AdvancedArena")]
        ArenaButton arenaButton;

        /// <summary>
        /// Seconds between the starts of consecutive item tweens.
        /// </summary>
        public float delay = 0.4f;

        protected override void Awake()
        {
            base.Awake();

            specialMissionButton.onClick.AddListener(() =>
                new BattleMessage.GoSpecialMission().Dispatch()
            );
            randomPVPButton.onClick.AddListener(() =>
                new BattleMessage.GoRandomPVP().Dispatch()
            );
            aiPracticeButton.onClick.AddListener(() =>
                new BattleMessage.GoAIPractice().Dispatch()
            );
            challengeButton.onClick.AddListener(() =>
                new BattleMessage.GoChallenge().Dispatch()
            );
        }

        [Melvezo.Handler]
        void OnHandler(Initialize msg)
        {
            if (!msg.ChallengeUnlock)
            {
                // Sets the entry's parent to index content.childCount - 1, the last slot when that
                // parent is a child of content. Later moves land after earlier ones, so with
                // challenge and arena both locked the list ends with challenge, then arena.
                challengeButton.transform.parent.SetSiblingIndex(content.childCount - 1);
            }

            if (!msg.RandomPVPUnlock)
            {
                randomPVPButton.transform.parent.SetSiblingIndex(content.childCount - 1);
            }
            
            if (arenaButton.State != ArenaButton.ArenaState.Unlock)
            {
                arenaButton.transform.parent.SetSiblingIndex(content.childCount - 1);
            }

            if (rankPVPButton.State != RankPVPButton.RankPVPState.Unlock)
            {
                rankPVPButton.transform.parent.SetSiblingIndex(content.childCount - 1);
            }

            Play();
        }

        [Sirenix.OdinInspector.Button]
        void Play()
        {
            var count = 0;
            // Items come in the hierarchy order that GetComponentsInChildren returns, so the
            // reordering above decides the stagger. With delay 0.4 the third item starts 0.8
            // seconds in.
            foreach (var c in content.GetComponentsInChildren<BattleContentsItem>())
            {
                c.PlayTween(count * delay);
                ++count;
            }
        }
    }
}
