/*
 * Records the state of a card click gesture. Private constructors leave the static factories as
 * the only way to make an instance. NonClick gives an empty state, Click records the card, its
 * index and the time, and Pick and Release copy a given state and set one extra flag. Each step
 * returns a new object and leaves its input unchanged.
 */
namespace ClientMV.UI
{
    using UnityEngine;
    using UnityEngine.Events;

    internal class ClickInfo
    {
        private bool isClicked;
        private Transform selectedCard;
        private bool isPicked;
        private bool isReleased;
        private float clickTime;
        private int index;

        private ClickInfo(Transform selectedCard, int index)
        {
            this.selectedCard = selectedCard;
            this.index = index;
            this.isClicked = true;
            this.isPicked = false;
            this.isReleased = false;
            // Time.time is the number of seconds since play started.
            this.clickTime = Time.time;
        }

        private ClickInfo(ClickInfo info)
        {
            selectedCard = info.selectedCard;
            index = info.index;
            isClicked = info.isClicked;
            isPicked = info.isPicked;
            isReleased = info.isReleased;
            clickTime = info.clickTime;
        }

        private ClickInfo()
        {
            selectedCard = null;
            isClicked = false;
            isPicked = false;
            isReleased = false;
            // NonClick uses -1 for the time and leaves index at 0.
            clickTime = -1;
        }

        public bool IsClicked
        {
            get
            {
                return isClicked;
            }
        }

        public Transform SelectedCard
        {
            get
            {
                return selectedCard;
            }
        }

        public bool IsPicked
        {
            get
            {
                return isPicked;
            }
        }

        public bool IsReleased
        {
            get
            {
                return isReleased;
            }
        }

        public float ClickTime
        {
            get
            {
                return clickTime;
            }
        }

        public int Index
        {
            get
            {
                return index;
            }
        }

        /// <summary>
        /// Each access returns a new instance, so comparing references against NonClick never
        /// matches; check IsClicked instead.
        /// </summary>
        public static ClickInfo NonClick { get { return new ClickInfo(); } }

        public static ClickInfo Click(Transform selectedCard, int index)
        {
            return new ClickInfo(selectedCard, index);
        }

        public static ClickInfo Pick(ClickInfo info)
        {
            var ret = new ClickInfo(info);
            ret.isPicked = true;
            return ret;
        }

        /// <summary>
        /// isPicked is copied over unchanged, so a picked-then-released state has both flags set.
        /// </summary>
        public static ClickInfo Release(ClickInfo info)
        {
            var ret = new ClickInfo(info);
            ret.isReleased = true;
            return ret;
        }
    }
}
