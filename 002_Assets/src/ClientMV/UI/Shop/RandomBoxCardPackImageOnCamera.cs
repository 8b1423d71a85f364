/*
 * Creates a card pack image whose game object sits inside a camera-bound canvas container built at
 * construction time. Destroying it tears down the container first and then the image itself.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ClientMV.UI.Shop {
    class RandomBoxCardPackImageOnCamera: RandomBoxCardPackImage {
        private ImageContainerOnCamera container;

        public RandomBoxCardPackImageOnCamera(string gameObjectName, Camera camera, int sortingOrder, Vector2 screenResolution, RandomBoxCardPackData randomBoxCardPackData) :
                base(gameObjectName, randomBoxCardPackData) {
            container = new ImageContainerOnCamera(gameObjectName + "Container", camera, sortingOrder, screenResolution);
            // Reparenting under the container's object puts the image on its Canvas.
            SetParent(container.ImageContainerGameObject.transform);
        }

        public override void DestorySelf() {
            container.DestorySelf();
            base.DestorySelf();
        }
    }
}
