/*
 * Shows a card's billboard figure and a pulsing counter over a duel slot. SetupNotice loads the
 * card sprite and turns the billboard toward the game camera. It then shows the slot's "Back2"
 * child and starts an endless fade on its image, stored in ActiveTweenPool under this object's
 * hash code. UpdateCount writes the number, and at zero kills that tween, hides the child and
 * destroys the notice.
 */
using ClientMV.AssetBundle;
using ClientMV.Localization;
using EvtaRel;
using Melvezo;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace ClientMV.DuelScene
{
    public class Notice : MonoBehaviour
    {
        [SerializeField]
        private RectTransform billboardTransform = default;

        [SerializeField]
        private RectTransform figureTransform = default;

        [SerializeField]
        private Image figureImage = default;

        [SerializeField]
        private Text NoticeCount = default;

        private Transform figureBottomTransform = default;

        private GameObject slotObject = null;
        private PlayerNo playerNo = default;

        private Color playerColor = new Color32(0, 101, 145, 255);
        private Color enemyColor = new Color32(169, 29, 0,255);
        private Color etbColor = new Color32(169, 78, 233,255);

        [SceneObject("Root/GameCamera")]
        private Camera gameCamera = default;

        public Slot Slot { get; set; }

        public CardDesc Card { get; set; }

        public EvtaRel.Duel.RecruitOption Option { get; set; }

        /// <summary>
        /// Shows the card's "billboard" sprite at half opacity.
        /// </summary>
        private void InitializeFigureImage(string cardName)
        {
            figureImage.SetActive(true);
            var sprite = AssetBundleManager.LoadCardAsset<Sprite>(cardName, "billboard");
            figureImage.sprite = sprite;
            var color = figureImage.color;
            color.a = 0.5f;
            figureImage.color = color;
        }

        private void InitializeBillboards()
        {
            var slotSize = Slot.GetSize();

            var corners = new Vector3[4];
            figureImage.rectTransform.GetWorldCorners(corners);
            // GetWorldCorners returns bottom-left then top-left first, so this spans the left edge
            // and gives the image's height in world units.
            var width = (corners[1] - corners[0]).magnitude;

            if (gameCamera == null)
            {
                gameCamera = GameObjectEx.Find<Camera>("Root/GameCamera");
            }

            // Looking along the camera's forward vector makes the billboard parallel to the camera
            // view instead of pointing at the camera position.
            billboardTransform.transform.LookAt(billboardTransform.transform.position + gameCamera.transform.forward, gameCamera.transform.up);
            billboardTransform.transform.Translate(new Vector3(0f, width * 0.5f));
            // World-space shift scaled by the slot size: a slot of (10, 20) moves it 1 along x and
            // -8 along z.
            billboardTransform.transform.Translate(new Vector3(slotSize.x / 10, 0, -slotSize.y * 4f / 10), Space.World);

            figureBottomTransform = new GameObject("Figure Bottom Transform").transform;
            figureBottomTransform.SetParent(figureTransform.transform);
            figureBottomTransform.position = figureTransform.transform.position;
            figureBottomTransform.rotation = figureTransform.transform.rotation;
            // Places this marker half the figure height below the figure's origin, at its bottom
            // edge.
            figureBottomTransform.Translate(0, -width * 0.5f, 0);
        }

        public void SetupNotice(PlayerNo playerNo_, CardDesc card, Slot slot, bool isEtb)
        {
            this.InitializeFigureImage(card.Name);
            this.InitializeBillboards();

            // Must be set before GetPlayerColor runs below, because that method compares against
            // this field.
            playerNo = playerNo_;
            slotObject = slot.gameObject.FindChildByName("Back2");
            slotObject.SetActive(true);

            var image = slotObject.GetComponentInChildren<Image>();
            float duration = 0.5f;

            Card = card;

            if(!isEtb)
            {
                duration = 1.0f;
            }

            NoticeCount.color = GetPlayerColor(isEtb);
            image.color = GetPlayerColor(isEtb);
            // Alpha starts at 0 so the fade pulses from transparent up to the player color.
            image.color = new Color(image.color.r, image.color.g, image.color.b, 0);

            // Yoyo with -1 loops pulses forever: 0.5 s each way for ETB notices, 1 s otherwise.
            var tweener = image.DOFade(1, duration).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.InOutQuad);
            ActiveTweenPool.Instance.Add(GetHashCode(), tweener);
        }

        /// <summary>
        /// Own player gets playerColor, the opponent gets etbColor only when isEtb is set, and
        /// every other case falls through to enemyColor.
        /// </summary>
        Color GetPlayerColor(bool isEtb)
        {
            PlayerNo playerNo_ = Melvezo.GameSystem.FindModule<DuelModule>().Duel.MyPlayerNo;

            if (playerNo == playerNo_)
            {
                return playerColor;
            }
            else
            {
                if(playerNo == playerNo_.GetOppositePlayerNo())
                {
                    if(isEtb)
                    {
                        return etbColor;
                    }
                }
            }

            return enemyColor;
        }

        public void UpdateCount(int count)
        {
            NoticeCount.CheckDefaultFont().text = count.ToString();

            if(count == 0)
            {
                // Uses the same hash key as the Add in SetupNotice, so this needs SetupNotice to
                // have run on this instance, which also sets slotObject.
                ActiveTweenPool.Instance.Kill(GetHashCode(), false);
                slotObject.SetActive(false);
                Destroy(gameObject);
            }
        }

        public void RemoveCount()
        {
            // Clears only the text; the tween and the slot highlight keep running.
            NoticeCount.CheckDefaultFont().text = string.Empty;
        }
    }
}
