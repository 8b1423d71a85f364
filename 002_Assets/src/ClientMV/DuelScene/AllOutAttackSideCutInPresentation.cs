/*
 * Spawns one side cut-in timeline under a parent and pauses it right away. It then builds an
 * AllOutAttackSideCutIn on that object with the character name and side, and initializes it.
 * PlayAndDestroySelf resumes playback once; later calls do nothing.
 */
namespace ClientMV.DuelScene
{
    using CommonTools;
    using DG.Tweening;
    using Presentation;
    using UnityEngine;

    internal class AllOutAttackSideCutInPresentation
    {
        #region Private Fields

        private Transform parent;
        private string characterName;
        private string prefabPath;
        private AllOutAttackSideCutIn sideCutIn;

        private bool isKilled;
        private bool isRightSide;
        #endregion Private Fields

        #region Public Constructors

        public AllOutAttackSideCutInPresentation(Transform parent, string characterName, string prefabPath, bool isRightSide)
        {
            this.parent = parent;
            this.characterName = characterName;
            this.prefabPath = prefabPath;
            this.isRightSide = isRightSide;
            Initialize();
        }

        #endregion Public Constructors

        #region Public Properties

        public PlayableDirectorHelper SideCutInEffect { get; private set; }

        #endregion Public Properties

        #region Public Methods

        public void PlayAndDestroySelf()
        {
            if (isKilled == false)
            {
                SideCutInEffect.Play();
                // Only marks the instance as spent, so a second call does not replay it. The
                // director object itself is not touched here.
                isKilled = true;
            }
        }

        private void Initialize()
        {
            SideCutInEffect = DirectorTool.PlayOnce(prefabPath, parent);
            // Paused before the side cut-in is set up, so the timeline does not advance until
            // PlayAndDestroySelf.
            SideCutInEffect.Pause();

            sideCutIn = new AllOutAttackSideCutIn(SideCutInEffect.gameObject, characterName, isRightSide);
            sideCutIn.Initialize();
        }      
        #endregion Public Methods
    }
}
