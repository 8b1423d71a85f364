/*
 * Marks a slot with a pulsing highlight, a count label and a half-transparent billboard of a card.
 * SetupNotice loads the card's sprite, turns the billboard to face the game camera, and starts an
 * endless fade on the slot's Back2 image tinted by owner. The tween is stored in ActiveTweenPool
 * under this object's hash code, so UpdateCount can stop it when the count reaches zero and then
 * destroy the notice.
 */
using UnityEngine;
using Melvezo;
using ClientMV.AssetBundle;
using UnityEngine.UI;
using EvtaRel;
using ClientMV.Foundation;
using ClientMV.Localization;
using DG.Tweening;
using EvtaRel.Duel;

namespace ClientMV.DuelScene
{
    public partial class Notice : MonoBehaviour
    {
        public Slot Slot { get; set; }
        public CardDesc Card { get; set; }
        public RecruitOption Option { get; set; }
        
        void InitializeFigureImage(string cardName)
        {
            figureImage.SetActive(true);

            Sprite figureImg = AssetBundleManager.LoadCardAsset<Sprite>(cardName, "billboard");
            figureImage.sprite = figureImg;

            Color color = figureImage.color;
            color.a = 0.5f;
            figureImage.color = color;
        }

        void InitializeBillboards()
        {
            // Reads the Slot property, not SetupNotice's slot argument, so Slot has to be assigned
            // before SetupNotice runs.
            var slotsize = Slot.GetSize();
            Vector3[] v = new Vector3[4];

            figureImage.rectTransform.GetWorldCorners(v);
            // World corners come in the order bottom-left, top-left, top-right, bottom-right, so
            // corner 1 minus corner 0 is the image's height in world units.
            var size = (v[1] - v[0]).magnitude;

            if (gameCamera == null)
                gameCamera = GameObjectEx.Find<Camera>("Root/GameCamera");

            // Facing along the camera's forward axis, rather than at the camera's position, keeps
            // the billboard parallel to the view plane.
            billboardTransform.transform.LookAt(
                    billboardTransform.transform.position + gameCamera.transform.forward,
                    gameCamera.transform.up);

            billboardTransform.transform.Translate(new Vector3(0, size * 0.5f));
            billboardTransform.transform.Translate(new Vector3(slotsize.x / 10, 0, -(slotsize.y * 4) / 10), Space.World);

            figureBottomTransform = new GameObject("Figure Bottom Transform").transform;
            figureBottomTransform.SetParent(figureTransform);
            figureBottomTransform.position = figureTransform.transform.position;
            figureBottomTransform.rotation = figureTransform.transform.rotation;
            // Moves the new child down half the figure's height from the figure's pose, onto its
            // bottom edge.
            figureBottomTransform.Translate(0, -size * 0.5f, 0);
        }
        public void SetupNotice(PlayerNo playerNo_, CardDesc card, Slot slot, bool isEtb)
        {
            InitializeFigureImage(card.Name);
            InitializeBillboards();

            // Must be set before GetPlayerColor is called below, since that method compares this
            // field.
            playerNo = playerNo_;

            slotObject = slot.gameObject.FindChildByName("Back2");
            slotObject.SetActive(true);

            var img = slotObject.GetComponentInChildren<Image>();
            var coef = 0.5f;

            Card = card;

            // The pulse half-period is 0.5 seconds for an ETB notice and 1 second otherwise.
            if(isEtb == false)
                coef = 1f;
            
            NoticeCount.color = (GetPlayerColor(isEtb));
            img.color = GetPlayerColor(isEtb);
            // Starts fully transparent so the yoyo fade rises from 0 to 1 and back.
            img.color = new Color(img.color.r, img.color.g, img.color.b, 0);

            var tween = img.DOFade(1, coef).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.InOutQuad);

            ActiveTweenPool.Instance.Add(GetHashCode(), tween);
        }

        private Color GetPlayerColor(bool isEtb)
        {
            PlayerNo myPlayerNo = ((DuelModule) GameSystem.FindModule<DuelModule>()).Duel.MyPlayerNo;
            // Own cards get playerColor; opponent cards get etbColor only when isEtb is true, and
            // enemyColor otherwise.
            if (playerNo == myPlayerNo)
                return playerColor;
            else if (playerNo == myPlayerNo.GetOppositePlayerNo() && isEtb == true)
                return etbColor;
            else
                return enemyColor;
        }

        public void UpdateCount(int count)
        {
            FontManager.CheckDefaultFont(NoticeCount).text = count.ToString();

            // A zero count ends the notice: the pulse tween is stopped first, then the slot
            // highlight is hidden and the object destroyed.
            if (count == 0)
            {
                ActiveTweenPool.Instance.Kill(GetHashCode(), false);

                slotObject.SetActive(false);
                Destroy(gameObject);
            }

        }

        public void RemoveCount()
        {
            FontManager.CheckDefaultFont(NoticeCount).text = "";
        }

    }
}
