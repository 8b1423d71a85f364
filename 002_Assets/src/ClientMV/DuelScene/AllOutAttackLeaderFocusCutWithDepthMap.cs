/*
 * Builds the depth-map variant of the leader focus cut. Setup creates a stretched container under
 * the parent and spawns the LeaderFocusWithDepthMap timeline prefab into it, paused. It then finds
 * the portrait component inside the prefab, fills it for the leader, and scales it uniformly. The
 * owning sequence reads the exposed timeline and portrait, and calls Show, PlayTimeline and
 * DestroySelf.
 */
using ClientMV.CommonTools;
using ClientMV.Presentation;
using UnityEngine;

namespace ClientMV.DuelScene
{
    public class AllOutAttackLeaderFocusCutWithDepthMap
    {
        public AllOutAttackLeaderFocusCutWithDepthMap(Transform parent, string leaderName, bool isMyLeaders, float customScale)
        {
            this.parent = parent;
            this.leaderName = leaderName;
            this.isMyLeaders = isMyLeaders;
            this.customScale = customScale;
            
            Initialize();
        }
        
        public PlayableDirectorHelper AllOutStartPresentationTimeline { get; private set; }
        
        public RectTransform LeaderPortraitRectTransform { get; private set; }
        
        public AllOutAttackLeaderPortraitWithDepthMap LeaderPortrait { get; private set; }
        
        /// <summary>
        /// CollectChildren needs the container, and GenerateLeaderPortrait needs the portrait found
        /// by CollectChildren, so this order is required.
        /// </summary>
        private void Initialize()
        {
            CreateGameObjectContainer();
            CollectChildren();
            GenerateLeaderPortrait();
        }
        
        public void Show()
        {
            gameObjectContainer.SetActive(true);
        }

        public void Hide()
        {
            gameObjectContainer.SetActive(false);
        }
        
        public void PlayTimeline()
        {
            AllOutStartPresentationTimeline.Play();
        }
        
        public void DestroySelf()
        {
            UnityEngine.Object.Destroy(gameObjectContainer);
        }

        private void CollectChildren()
        {
            var getter = new AllOutAttackSequenceDataGetter();
            AllOutStartPresentationTimeline = DirectorTool.PlayOnce(getter.GetPrefabPath(AllOutAttackSequencePrefabType.LeaderFocusWithDepthMap, isMyLeaders), gameObjectContainer.transform);
            // The timeline is held paused until PlayTimeline is called.
            AllOutStartPresentationTimeline.Pause();
            
            // The first matching component in the spawned hierarchy is used. The prefab must
            // contain one, or the GetComponent call on the next line fails.
            LeaderPortrait = AllOutStartPresentationTimeline.gameObject.transform.GetComponentInChildren<AllOutAttackLeaderPortraitWithDepthMap>();
            LeaderPortraitRectTransform = LeaderPortrait.GetComponent<RectTransform>();
        }

        private void CreateGameObjectContainer()
        {
            var rect = new GameObject("AllOutAttackStartCut", typeof(RectTransform));
            var rectComponent = rect.GetComponent<RectTransform>();
            // Anchors 0 to 1 with a zero sizeDelta stretch the container over its parent. Passing
            // false to SetParent keeps those local values.
            rectComponent.sizeDelta = Vector2.zero;
            rectComponent.anchorMin = Vector2.zero;
            rectComponent.anchorMax = Vector2.one;
            gameObjectContainer = rect;
            rect.transform.SetParent(parent, false);
        }
        
        private void GenerateLeaderPortrait()
        {
            // The 250f is passed through unchanged to the portrait component.
            LeaderPortrait.SetLeaderPortrait(leaderName, 250f);
            // customScale is applied on all three axes, including z.
            LeaderPortraitRectTransform.localScale = new Vector3(customScale, customScale, customScale);
        }

        private GameObject gameObjectContainer;
        private Transform parent;
        private string leaderName;
        private bool isMyLeaders;
        private float customScale;
    }
}
