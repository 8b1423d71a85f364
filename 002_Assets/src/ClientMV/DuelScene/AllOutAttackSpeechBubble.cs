using Melvezo;
using System;
using ClientMV.Cutscene;
using UnityEngine;
using UnityEngine.UI;

namespace ClientMV.DuelScene
{
    /// <summary>
    /// 한 대화창에 대한 캡슐화 클래스(Holder와 그의 하위 SpeechBubble(prefab))를 포함한다.
    /// Holder의 경우 Position 또는 위치 관련 필드는 월드스페이스에 추종하는 앵커 내 로컬 위치
    /// SpeechBubble의 경우 위치 관련 필드는 Holder 오브젝트를 기준으로 한 로컬 위치
    /// 중첩되는 상대 위치의 디버깅이 힘듬을 참고할 것
    /// </summary>
    public class AllOutAttackSpeechBubble
    {
        //Speech Bubble의 경우 Local transform으로 진행함.
        //월드 기준의 transform의 경우 연출(Timeline등) 환경에서의 동기화 문제 때문에 아래 Position 같은 필드로 이전함
        private GameObject gameObject;
        private GameObject speechBubbleHolder;
        private RectTransform holderRectTransform;
        private Canvas speechBubbleHolderCanvas;
        private SpeechBubble speechBubble;

        public Vector3 Position;
        public Quaternion Rotation;
        public Vector3 Scale = new Vector3(1, 1, 1);
        public Vector3 TailEndPointInWorldPosition;

        readonly string speechBubbleHolderGameObjectName = "SpeechBubbleHolder";
        readonly string speechBubblePrefabPath = "Prefabs/CutScene/SpeechBubble";
        /// <summary>
        /// Applied to the holder canvas in Initialize. It only takes effect once overrideSorting is
        /// turned on when speaking.
        /// </summary>
        readonly int defaultSortingOrder = 1500;

        SpeechBubbleType bubbleType;
        string speakerName;
        string speechContents;
        float durationPerLetter = 0.02f;

        //생성자
        public AllOutAttackSpeechBubble(Transform parent = null)
        {
            Initialize();
            if(parent != null)
            {
                SetParent(parent);
            }
        }

        /// <summary>
        /// 초기화
        /// </summary>
        private void Initialize()
        {
            // The holder must exist first because the bubble instance is parented to it. The
            // holder stays hidden until a Speak call.
            CreateSpeechBubbleHolder();
            CreateSpeechBubble();
            SetSortingOrder(defaultSortingOrder);
            HideHolder();
        }

        private void CreateSpeechBubbleHolder()
        {
            // Adding a Canvas gives the object a RectTransform, which is what makes the
            // GetComponent call below return one.
            speechBubbleHolder = new GameObject(speechBubbleHolderGameObjectName, new Type[] { typeof(Canvas) });
            speechBubbleHolder.transform.localPosition = Vector3.zero;
            speechBubbleHolder.transform.localRotation = new Quaternion();

            speechBubbleHolderCanvas = speechBubbleHolder.GetComponent<Canvas>();
            holderRectTransform = speechBubbleHolder.GetComponent<RectTransform>();
        }

        private void CreateSpeechBubble()
        {
            GameObject speechBubblePrefab = IxmeZa.BundleResources.Load<GameObject>(speechBubblePrefabPath);
            gameObject = GameObject.Instantiate(speechBubblePrefab); ;
            gameObject.transform.SetParent(speechBubbleHolder.transform);
            speechBubble = gameObject.GetComponent<SpeechBubble>();
        }

        /// <summary>
        /// Holder의 Canvas 컴포넌트의 SortingOrder를 조정합니다.
        /// </summary>
        /// <param name="sortingOrder"></param>
        public void SetSortingOrder(int sortingOrder)
        {
            speechBubbleHolderCanvas.sortingOrder = sortingOrder;
        }

        /// <summary>
        /// Holder의 부모를 조정합니다.(이 클래스의 핵심 기능)
        /// </summary>
        /// <param name="parent"></param>
        public void SetParent(Transform parent)
        {
            // worldPositionStays is false, so Position, Rotation and Scale stay relative to the
            // new parent.
            speechBubbleHolder.transform.SetParent(parent, false);
        }

        public void ShowHolder()
        {
            speechBubbleHolder.SetActive(true);
        }

        public void HideHolder()
        {
            speechBubbleHolder.SetActive(false);
        }

        /// <summary>
        /// A null action is ignored.
        /// </summary>
        public void ModifyHolder(Action<RectTransform> modifyAction)
        {
            if (modifyAction != null)
            {
                modifyAction(holderRectTransform);
            }
        }

        /// <summary>
        /// 필드 값만을 설정. 한번 지정해놓으면 다른 필드를 조정하기 전까지는 말풍선의 말의 내용 자체가 바뀌지 않습니다.
        /// </summary>
        /// <param name="speakerName"></param>
        /// <param name="speechContents"></param>
        /// <param name="durationPerLetter"></param>
        public void SetSpeech(SpeechBubbleType bubbleType, string speakerName, string speechContents, float durationPerLetter)
        {
            this.bubbleType = bubbleType;
            this.speakerName = speakerName;
            this.speechContents = speechContents;
            this.durationPerLetter = durationPerLetter;
        }

        /// <summary>
        /// 꼬리 달린 말을 출력
        /// </summary>
        public void SpeakWithTail()
        {
            // Shows the holder and applies the transform fields before the bubble is initialized
            // and starts appearing.
            ShowHolder();
            SyncTransform();
            // Without overrideSorting, a nested canvas ignores its own sortingOrder.
            speechBubbleHolderCanvas.overrideSorting = true;
            speechBubble.Initialize(bubbleType, speakerName, speechContents, TailEndPointInWorldPosition, durationPerLetter);
            speechBubble.PlayAppearance(true);
        }

        /// <summary>
        /// 꼬리 없는 말을 출력
        /// </summary>
        public void SpeakWithoutTail()
        {
            ShowHolder();
            SyncTransform();
            speechBubbleHolderCanvas.overrideSorting = true;
            speechBubble.Initialize(bubbleType, speakerName, speechContents, durationPerLetter);
            speechBubble.PlayAppearance(true);
        }

        public void CloseSpeech()
        {
            speechBubble.PlayDisappearance(false, () => { HideHolder(); });
        }

        public void CloseSpeechImmediately()
        {
            speechBubble.PlayDisappearance(false, () => { HideHolder(); });
        }

        /// <summary>
        /// 바뀐 Position/Rotation/Scale 필드를 말풍선에 반영합니다.
        /// </summary>
        public void Update()
        {
            SyncTransform();
        }

        /// <summary>
        /// 로컬 transform을 Position필드와 동기화합니다.
        /// </summary>
        private void SyncTransform()
        {
            speechBubbleHolder.transform.localPosition = Position;
            speechBubbleHolder.transform.localRotation = Rotation;
            speechBubbleHolder.transform.localScale = Scale;
        }

        /// <summary>
        /// 스스로를 파괴(게임오브젝트)
        /// </summary>
        public void DestroySelf()
        {
            // Destroying the holder also destroys the bubble under it. No other member may be
            // called after this.
            GameObject.Destroy(speechBubbleHolder);
            speechBubble = null;
            speechBubbleHolderCanvas = null;
        }
    }
}
