/*
 * Holds one tutorial built from a flat list of elements and decides when it may run and which step
 * comes next. The constructor sorts the elements by runtime type. Setup entries fill
 * StartingScenes, Prerequisites and FunnelMessages, or set the rating and repeat flags. Each
 * TutorialActivityBase goes into a per-scene queue in list order. Start checks the active scene
 * against the starting scenes and then the prerequisites, while GoOn skips the scene check. Parse
 * takes one activity at a time from the active scene's queue, and reaching End marks the tutorial
 * cleared, which makes both checks fail until SetNotCleared.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace ClientMV
{
    public class Tutorial
    {
        public string Key { get; private set; }
        public bool Cleared { get; private set; }

        /// <summary>
        /// 튜토리얼이 위치한 씬에 있는 튜토리얼의 모든 Element들이 lock을 해제한것인지 판단
        /// </summary>
        public bool ClearedThisScene
        {
            get
            {
                // Keys in Elements are never removed, so a scene whose queue has been drained
                // still has a key; the Count check counts that case as cleared, the same as a
                // scene with no activities at all.
                var sceneName = SceneManager.GetActiveScene().name;
                return (!Elements.ContainsKey(sceneName) || Elements[sceneName].Count == 0);
            }
        }

        public List<StartingScene> StartingScenes { get; private set; }
        public List<Prerequisite> Prerequisites { get; private set; }
        /// <summary>
        /// Maps a scene name to the activities still to run there, in the order they appeared in
        /// the element list; Parse removes them from the front.
        /// </summary>
        public Dictionary<string, Queue<TutorialActivityBase>> Elements { get; private set; }
        public List<string> FunnelMessages { get; private set; }
        public bool OpenRatingPopup { get; private set; }
        public bool IsRepeatable { get; private set; }

        public Tutorial(string key, List<TutorialElementBase> elementList)
        {
            Key = key;
            StartingScenes = new List<StartingScene>();
            Prerequisites = new List<Prerequisite>();
            Elements = new Dictionary<string, Queue<TutorialActivityBase>>();
            FunnelMessages = new List<string>();

            // Only the position of TutorialActivityBase as the last check matters here, because
            // the setup types derive straight from TutorialElementBase and so never land in a
            // queue. A Description is dropped, and an element that matches none of the checks is
            // skipped without notice.
            foreach (var element in elementList)
            {
                if (element is Description)
                {
                    // ignored;
                }
                else if (element is StartingScene)
                {
                    StartingScenes.Add(element as StartingScene);
                }
                else if (element is Prerequisite)
                {
                    Prerequisites.Add(element as Prerequisite);
                }
                else if (element is Funnel)
                {
                    FunnelMessages.Add((element as Funnel).FunnelMsg);
                }
                else if (element is OpenRatingPopup)
                {
                    OpenRatingPopup = true;
                }
                else if (element is Repeat)
                {
                    IsRepeatable = true;
                }
                else if (element is TutorialActivityBase)
                {
                    // Activities are grouped by their own Scene field; e.g. the list A(Lobby),
                    // B(Shop), C(Lobby) gives Lobby: A then C, and Shop: B.
                    var scene = (element as TutorialActivityBase).Scene;
                    Elements.TryGetValue(scene, out var queue);
                    if (queue == null)
                    {
                        queue = new Queue<TutorialActivityBase>();
                        Elements.Add(scene, queue);
                    }

                    queue.Enqueue(element as TutorialActivityBase);
                }
            }
        }

        /// <summary>
        /// An entry without '!' matches only when it equals the active scene. An entry containing
        /// '!' matches when the active scene differs from the name with '!' trimmed, so '!Battle'
        /// is met in any scene but Battle. The first matching entry wins. An empty list never
        /// matches, so Start is false for a tutorial with no StartingScene element.
        /// </summary>
        private bool IsAtStartingScene()
        {
            var currentScene = SceneManager.GetActiveScene().name;
            
            foreach (var startingScene in StartingScenes)
            {
                if (startingScene.Scene.Contains("!") == false &&
                    startingScene.Scene.Trim('!') == currentScene)
                {
                    return true;
                }

                if (startingScene.Scene.Trim('!') != currentScene)
                {
                    if (startingScene.Scene.Contains("!"))
                    {
                        return true;
                    }
                }
            }
            
            return false;
        }

        /// <summary>
        /// A cleared tutorial fails at once. Otherwise every prerequisite must pass and the loop
        /// stops at the first failure; an empty list passes. Each Target reads different fields:
        /// Player uses HasValue, HasTargetValue and What; Deck and BlitzDeck use HasValue and What;
        /// Campaign, Blitz and Tutorial use ClearedValue and What; PlayerPrefs uses Key and What.
        /// </summary>
        private bool IsSatisfied()
        {
            if (Cleared)
            {
                return false;
            }

            var allCleared = true;

            foreach (var prerequisite in Prerequisites)
            {
                switch (prerequisite.TargetValue)
                {
                    case Prerequisite.Target.Player:
                        allCleared &= TutorialHelper.PlayerHas(prerequisite.HasValue, prerequisite.HasTargetValue, prerequisite.What);
                        if (allCleared == false)
                        {
                            return false;
                        }
                        break;
                    case Prerequisite.Target.Deck:
                        allCleared &= TutorialHelper.DeckHas(prerequisite.HasValue, prerequisite.What);
                        if (allCleared == false)
                        {
                            return false;
                        }
                        break;
                    case Prerequisite.Target.BlitzDeck:
                        allCleared &= TutorialHelper.BlitzDeckHas(prerequisite.HasValue, prerequisite.What);
                        if (allCleared == false)
                        {
                            return false;
                        }
                        break;
                    case Prerequisite.Target.Campaign:
                        // What must hold an integer id here; int.Parse throws FormatException
                        // otherwise, and the exception leaves IsSatisfied instead of counting as a
                        // failed check.
                        allCleared &= TutorialHelper.CampaignCleared(prerequisite.ClearedValue, int.Parse(prerequisite.What));
                        if (allCleared == false)
                        {
                            return false;
                        }
                        break;
                    case Prerequisite.Target.Blitz:
                        allCleared &= TutorialHelper.BlitzCleared(prerequisite.ClearedValue, int.Parse(prerequisite.What));
                        if (allCleared == false)
                        {
                            return false;
                        }
                        break;
                    case Prerequisite.Target.Tutorial:
                        allCleared &= TutorialHelper.TutorialCleared(prerequisite.ClearedValue, prerequisite.What);
                        if (allCleared == false)
                        {
                            return false;
                        }
                        break;
                    case Prerequisite.Target.PlayerPrefs:
                        allCleared &= TutorialHelper.CheckPlayerPrefs(prerequisite.Key, prerequisite.What);
                        if (allCleared == false)
                        {
                            return false;
                        }
                        break;
                }
            }

            return true;
        }

        /// <summary>
        /// 튜토리얼을 시작해야 하는지 판단
        /// </summary>
        /// <returns>현재 모듈로 해당 튜토리얼 시작 가능 여부</returns>
        public bool Start()
        {
            // The scene check runs first, so the prerequisite helpers are only queried when the
            // active scene qualifies.
            if (!IsAtStartingScene())
            {
                return false;
            }

            if (!IsSatisfied())
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// 이미 진행중인 튜토리얼을 이어서 진행
        /// </summary>
        /// <returns>현재 모듈로 해당 튜토리얼 진행 가능 여부</returns>
        public bool GoOn()
        {
            // Unlike Start, the starting scenes are not checked, so a tutorial under way can
            // resume in any scene that has its own key in Elements, even one whose queue is
            // already empty.
            if (!IsSatisfied())
            {
                return false;
            }

            var scene = SceneManager.GetActiveScene().name;
            return Elements.ContainsKey(scene);
        }

        /// <summary>
        /// 가장 앞에 튜토리얼 하나를 수행함
        /// </summary>
        /// <returns>해당 튜토리얼이 성공했을 시 true, 비동기 기능 수행 시 false</returns>
        public bool Parse()
        {
            // Only the active scene's queue is used; false here means there is nothing left to run
            // in this scene, while false further down means a wait step was started.
            var scene = SceneManager.GetActiveScene().name;

            Elements.TryGetValue(scene, out var queue);
            if (queue == null || queue.Count < 1)
            {
                return false;
            }

            // The activity leaves the queue before its own Parse runs, so it is gone even if that
            // call throws.
            TutorialActivityBase next = queue.Dequeue();
            next.Parse();

            // Cleared makes IsSatisfied, and with it Start and GoOn, return false until
            // SetNotCleared runs.
            if (next is End)
            {
                Cleared = true;
            }
            
            // A wait step has only been armed and finishes later, so false tells the caller not to
            // run the next step yet.
            if (next is WaitForActive || next is WaitForInactive)
            {
                return false;
            }
            
            return true;
        }

        /// <summary>
        /// 해당 튜토리얼 완료 상태잡기
        /// </summary>
        public void SetCleared()
        {
            Cleared = true;
        }

        /// <summary>
        /// 해당 튜토리얼 미완료 상태로 바꾸기
        /// </summary>
        public void SetNotCleared()
        {
            Cleared = false;
        }
    }
    /// <summary>
    /// Type is excluded from JSON, and each subclass constructor sets it. The base Parse throws
    /// NotImplementedException, so running a type that does not override it throws; Tutorial only
    /// calls Parse on TutorialActivityBase instances.
    /// </summary>
    public abstract class TutorialElementBase : IParsable
    {
        [JsonIgnore]
        public TutorialElementType Type;

        public enum TutorialElementType
        {
            Description,

            StartingScene,
            Prerequisite,
            Funnel,
            OpenRatingPopup,
            Repeat,

            Highlight,
            Message,
            WaitForActive,
            WaitForInactive,

            Say,
            SetInputBlock,
            ShowStarterDeck,
            WaitShopLoad,
            EnableAttendanceCheck,

            HomeMenuScroll,
            StartAIPracticeTutorial,
            ShopComplete,
            WaitMailReward,
            End,

            StartHordeEvent,
            StartBlitzEvent
        }

       
        public virtual void Parse()
        {
            throw new System.NotImplementedException();
        }
    }

    /// <summary>
    /// Scene chooses which per-scene queue the step joins in Tutorial's constructor.
    /// </summary>
    public abstract class TutorialActivityBase : TutorialElementBase
    {
        [JsonProperty]
        public string Scene;

        [JsonProperty]
        public float Delay;
    }

    public class Description : TutorialElementBase
    {
        [JsonProperty]
        public string Desc;

        public Description()
        {
            Type = TutorialElementType.Description;
        }
    }

    /// <summary>
    /// A '!' in Scene turns the entry into an exclusion; see Tutorial.IsAtStartingScene.
    /// </summary>
    public class StartingScene : TutorialElementBase
    {
        [JsonProperty]
        public string Scene;

        public StartingScene()
        {
            Type = TutorialElementType.StartingScene;
        }
    }

    public class Prerequisite : TutorialElementBase
    {
        public enum Target
        {
            Player,
            Deck,
            BlitzDeck,
            Campaign,
            Tutorial,
            PlayerPrefs,
            Blitz

        }

        public enum Has
        {
            Has,
            DoesNotHave,
        }

        public enum HasTarget
        {
            Card,
            Gem,
            Gold,
            Level,
        }

        public enum Cleared
        {
            Cleared,
            NotCleared
        }
        
        [JsonProperty]
        public Target TargetValue;

        [JsonProperty]
        public Has HasValue;

        [JsonProperty]
        public HasTarget HasTargetValue;

        [JsonProperty]
        public Cleared ClearedValue;

        /// <summary>
        /// Read for every Target; for Campaign and Blitz it must parse as an integer.
        /// </summary>
        [JsonProperty]
        public string What;

        /// <summary>
        /// Read only for the PlayerPrefs target.
        /// </summary>
        [JsonProperty]
        public string Key;

        public Prerequisite()
        {
            this.Type = TutorialElementType.Prerequisite;
        }
    }

    public class Funnel : TutorialElementBase
    {
        [JsonProperty]
        public string FunnelMsg;

        public Funnel()
        {
            this.Type = TutorialElementType.Funnel;
        }
    }

    public class OpenRatingPopup : TutorialElementBase
    {
        public OpenRatingPopup()
        {
            this.Type = TutorialElementType.OpenRatingPopup;
        }
    }

    public class Repeat : TutorialElementBase
    {
        public Repeat()
        {
            this.Type = TutorialElementType.Repeat;
        }
    }


}
