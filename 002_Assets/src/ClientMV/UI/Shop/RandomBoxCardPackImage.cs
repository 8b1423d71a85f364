/*
 * Builds a standalone UI Image object that shows a random box's pack picture, found from the box
 * key through the random box data. Callers parent it, size it, show or hide it, and destroy it
 * when they are done.
 */
namespace ClientMV.UI.Shop {
    using ClientMV.Data;
    using IxmeZa;
    using UnityEngine;
    using UnityEngine.UI;

    /// <summary>
    /// 랜덤박스 연출의 카드팩 그림: 랜덤박스 데이터(RandomBoxImagePath)의 그림을 보여 주는 Image 오브젝트
    /// </summary>
    public class RandomBoxCardPackImage {
        public GameObject ImageGameObject { get; private set; }
        public Image ImageComponent { get; private set; }

        public RandomBoxCardPackImage(string gameObjectName, RandomBoxCardPackData randomBoxCardPackData) {
            ImageGameObject = new GameObject(gameObjectName, new System.Type[] { typeof(RectTransform), typeof(Image) });
            ImageComponent = ImageGameObject.GetComponent<Image>();

            // With null pack data or an unknown key, the Image keeps no sprite.
            var randomBoxData = randomBoxCardPackData != null ? DB.RandomBoxDataRepository.GetRandomBoxData(randomBoxCardPackData.RandomBoxKey) : null;
            if (randomBoxData != null) {
                ImageComponent.sprite = BundleResources.Load<Sprite>(randomBoxData.RandomBoxImagePath);
            }
        }

        public void SetParent(Transform parent) {
            // Passing false keeps local position, rotation and scale rather than world values, as
            // UI children need.
            ImageGameObject.transform.SetParent(parent, false);
        }

        public void SetSize(Vector2 size) {
            ImageComponent.rectTransform.sizeDelta = size;
        }

        public void Show() {
            ImageGameObject.SetActive(true);
        }

        public void Hide() {
            ImageGameObject.SetActive(false);
        }

        /// <summary>
        /// Afterwards both properties are null, so the instance must not be used again.
        /// </summary>
        public virtual void DestorySelf() {
            Object.Destroy(ImageGameObject);
            ImageGameObject = null;
            ImageComponent = null;
        }

        public void DestroySelf() {
            // Forwards to the virtual method so that overrides run under either name.
            DestorySelf();
        }
    }
}
