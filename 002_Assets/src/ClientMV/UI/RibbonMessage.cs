/*
 * Shows queued text messages on ribbon objects registered in a static list, one message per ribbon
 * at a time. Show picks a ribbon whose combined type flags overlap the requested type, queues the
 * message and activates the ribbon. Update then runs a Ready, Show, Hide cycle driven by the
 * Animator's "Show" and "Hide" states and a wait timer. After Hide, an optional completion
 * coroutine runs, and the ribbon deactivates itself once it is Ready with nothing left queued.
 * SetTimeScale speeds up both the animator and the wait.
 */
using ClientMV.Localization;

namespace ClientMV.UI
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using ClientMV.Presentation;
    using UnityEngine;
    using Melvezo;

    public partial class RibbonMessage : MonoBehaviour, IHolderable
    {
        public static RibbonMessage Get(Type type)
        {
            foreach(var rm in ribbonMessageList)
            {
                // Type is tested with a bitwise AND, so a ribbon matches when any of its flags
                // overlaps the request; the first registered match is returned.
                if((rm.type & type) > 0)
                {
                    return rm;
                }
            }
            return null;
        }

        public static void Show(string text, Type type, IEnumerator showComplete = null)
        {
            RibbonMessage targetRM = null;

            // The loop does not stop at a match, so when several ribbons overlap the type, the
            // last registered one receives the message.
            foreach(var rm in ribbonMessageList)
            {
                if((rm.type & type) > 0)
                {
                    targetRM = rm;
                }
            }

            if(targetRM == null)
            {
                Debug.Log(string.Format("There are no {0} ribbons in Hierachy.", type.ToString()));
                return;
            }

            targetRM.messageQueue.Enqueue(new MessageInfo(text, type, showComplete));
            targetRM.gameObject.SetActive(true);
        }

        public static bool IsShown()
        {
            foreach (var rm in ribbonMessageList)
            {
                // Checks each ribbon's own active flag, so a ribbon under an inactive parent still
                // counts.
                if (rm.gameObject.activeSelf)
                {
                    return true;
                }
            }
            return false;
        }

        private static List<RibbonMessage> ribbonMessageList = new List<RibbonMessage>();

        private IEnumerator currentShowComplete;

        /// <summary>
        /// While the caller's coroutine runs, the state is already Ready, so Update may start the
        /// next queued message. After it finishes, the ribbon is hidden only if that did not
        /// happen.
        /// </summary>
        private IEnumerator RunShowComplete(IEnumerator showComplete)
        {
            yield return StartCoroutine(showComplete);
            if (state == State.Ready && messageQueue.Count == 0)
                gameObject.SetActive(false);
        }

        [Serializable]
        public partial class RibbonObj
        {
        }

        public partial class MessageInfo
        {
            public MessageInfo(string text, Type type, IEnumerator showComplete)
            {
                this.text = text;
                this.type = type;
                this.showComplete = showComplete;
            }
        }

        void Awake()
        {
            // The ribbon's type is the union of all its RibbonObj types, which is what Get and
            // Show test against.
            foreach(var ro in ribbonObjList)
            {
                type |= ro.type;
            }
            animator = GetComponent<Animator>();

            // Awake only runs on an object that is active at load or is later activated, so a
            // ribbon must start active to register here; it then hides until Show activates it.
            gameObject.SetActive(false);

            ribbonMessageList.Add(this);
            Holder.Add(this);
        }

        void OnDestroy()
        {
            ribbonMessageList.Remove(this);
        }

        void Update()
        {
            switch (state)
            {
                case State.Ready:
                    if (messageQueue.Count == 0)
                        return;

                    var messageInfo = messageQueue.Dequeue();
                    currentShowComplete = messageInfo.showComplete;

                    foreach (var ro in ribbonObjList)
                    {
                        // Only the RibbonObj whose type equals the message type exactly gets the
                        // text and is shown; all others are turned off.
                        if(ro.type == messageInfo.type)
                        {
                            FontManager.CheckDefaultFont(ro.text).text = messageInfo.text;

                            foreach(var o in ro.objectList)
                            {
                                o.SetActive(true);
                            }
                        }
                        else
                        {
                            foreach (var o in ro.objectList)
                            {
                                o.SetActive(false);
                            }
                        }
                    }

                    // A shorter delay is used while more messages wait. With delay 2 and scale 2,
                    // the wait starts at 1 and drops by twice the frame time, so it ends after
                    // half a real second.
                    remainWait = (messageQueue.Count > 0 ? fastDelay : defaultDelay) / timeScale;

                    animator.Play("Show");
                    state = State.Show;
                    break;

                case State.Show:
                    if (Input.GetMouseButtonDown(0))
                        remainWait = 0;

                    remainWait -= Time.deltaTime * timeScale;
                    // The message also ends early on a left click, or when the animator has left
                    // the Show state.
                    if (remainWait <= 0 || !animator.GetCurrentAnimatorStateInfo(0).IsName("Show"))
                    {
                        animator.Play("Hide");
                        state = State.Hide;
                    }
                    break;

                case State.Hide:
                    // Ready is reached once the animator is no longer in the Hide state.
                    if (!animator.GetCurrentAnimatorStateInfo(0).IsName("Hide"))
                    {
                        state = State.Ready;
                        if (currentShowComplete != null)
                        {
                            var showComplete = currentShowComplete;
                            currentShowComplete = null;
                            StartCoroutine(RunShowComplete(showComplete));
                        }
                        else if (messageQueue.Count == 0)
                            gameObject.SetActive(false);
                    }
                    break;
            }
        }

        public void JumpTime(float seconds)
        {
            // Both the animator and the remaining wait move by seconds divided by the time scale,
            // so 1 second at scale 2 takes 0.5 from the wait.
            animator.Update(seconds / timeScale);
            remainWait -= seconds / timeScale;
        }

        public void SetTimeScale(float scale)
        {
            timeScale = scale;
            animator.speed = scale;
        }

        public bool IsComplete()
        {
            return false;
        }

        public void ShowRibbon()
        {
            transform.FindChildByName("Ribbon").SetActive(true);
        }

        public void HideRibbon()
        {
            transform.FindChildByName("Ribbon").SetActive(false);
        }
    }
}
