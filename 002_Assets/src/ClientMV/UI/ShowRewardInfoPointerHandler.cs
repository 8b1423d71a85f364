/*
 * Opens the reward info popup for the reward slot on this object when it is clicked, passing the
 * slot's product and world position, and plays a click sound.
 */
using ClientMV.Sound;
using ClientMV.UI.Modal;
using UnityEngine.EventSystems;

namespace ClientMV.UI
{
    /// <summary>
    /// 보상 슬롯(RewardSlot_V2)을 누르면 그 자리에 보상 정보 팝업을 띄웁니다. 꺼 두면(enabled = false) 눌러도 아무 일도 없습니다.
    /// </summary>
    public class ShowRewardInfoPointerHandler : UIBehaviour, IPointerClickHandler
    {
        private RewardSlot_V2 rewardSlot;

        protected override void Awake()
        {
            base.Awake();
            // Cached once; without a RewardSlot_V2 on this object, clicks do nothing.
            rewardSlot = GetComponent<RewardSlot_V2>();
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            // Slots without a product name are skipped.
            if (!enabled || rewardSlot == null || string.IsNullOrEmpty(rewardSlot.ProductName))
                return;

            new ModalModule.OpenRewardInfoPopup
            {
                ProductType = rewardSlot.ProductType,
                ProductName = rewardSlot.ProductName,
                Position = transform.position,
            }.Dispatch();
            SoundModule.PlayUISound(UISound.Click, gameObject);
        }
    }
}
