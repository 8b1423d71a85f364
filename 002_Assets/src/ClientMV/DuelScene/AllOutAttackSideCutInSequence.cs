/*
 * Chooses the left or right cut-in prefab for the ally or enemy side from the repository, and
 * creates the presentation with it. It also registers a "Shake" action on the director, and Play
 * starts the paused cut-in. Construction must finish before Play or Transform are used, because
 * both go through the presentation it creates.
 */
namespace ClientMV.DuelScene
{
    using ClientMV.CommonTools;
    using ClientMV.Data;
    using DG.Tweening;
    using UnityEngine;

    public class AllOutAttackSideCutInSequence
    {
        #region Private Fields

        private Transform spawnLayer;
        private string characterName;
        private bool isRightSide;
        private bool isMyLeaders;

        private AllOutAttackSideCutInPresentation sideCutIn;
        #endregion Private Fields

        #region Public Constructors
        public AllOutAttackSideCutInSequence(Transform spawnLayer, string characterName, bool isRightSide, bool isMyLeaders)
        {
            this.spawnLayer = spawnLayer;
            this.characterName = characterName;
            this.isRightSide = isRightSide;
            this.isMyLeaders = isMyLeaders;
            Initialize();
        }

        #endregion Public Constructors

        #region Public Properties
        public Transform Transform
        {
            get
            {
                // The transform of the spawned director object, which is the same object the shake
                // tween moves.
                return sideCutIn.SideCutInEffect.transform;
            }
        }

        #endregion Public Properties

        #region Public Methods
        private void Initialize()
        {
            sideCutIn = new AllOutAttackSideCutInPresentation(spawnLayer, characterName, PrefabPath(), isRightSide);

            // The duration argument is ignored. The shake always lasts 0.099 seconds with strength
            // 60, vibrato 150 and randomness 90.
            sideCutIn.SideCutInEffect.ActionPool["Shake"] = (duration) =>
            {
                // Tweens are keyed by the director's hash code. Completing the running shake snaps
                // it to its end first, so back-to-back shakes do not stack their offsets.
                var existingTween = ActiveTweenPool.Instance.FindTween(sideCutIn.SideCutInEffect.GetHashCode());
                if(existingTween != null)
                {
                    existingTween.Complete();
                }

                var newTween = sideCutIn.SideCutInEffect.transform.DOShakePosition(0.099f, 60f, 150, 90f);
                ActiveTweenPool.Instance.Add(sideCutIn.SideCutInEffect.GetHashCode(), newTween);
            };
        }

        public void Play()
        {
            sideCutIn.PlayAndDestroySelf();
        }

        private string PrefabPath()
        {
            if (isRightSide)
            {
                // If the repository lacks the prefab type, it returns a default bunch whose path
                // is an empty string.
                return isMyLeaders ? DB.AllOutAttackSequenceDataRepository.GetData(AllOutAttackSequencePrefabType.RightCutIn).AllyPrefabData.PrefabPath
                                    : DB.AllOutAttackSequenceDataRepository.GetData(AllOutAttackSequencePrefabType.RightCutIn).EnemyPrefabData.PrefabPath;
            }
            else
            {
                return isMyLeaders ? DB.AllOutAttackSequenceDataRepository.GetData(AllOutAttackSequencePrefabType.LeftCutIn).AllyPrefabData.PrefabPath
                                    : DB.AllOutAttackSequenceDataRepository.GetData(AllOutAttackSequencePrefabType.LeftCutIn).EnemyPrefabData.PrefabPath;
            }
        }
        #endregion Public Methods
    }
}
