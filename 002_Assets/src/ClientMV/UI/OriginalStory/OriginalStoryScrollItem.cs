/*
 * Scroll cell for one comic in the episode list. SetData puts the cover sprite into all three
 * image variants and picks one status for the StatusSelector. MVScrollRect calls UpdateItem while
 * scrolling, and the cell shrinks and darkens by its distance from the reference position.
 */
using System;
using ClientMV.Data;
using Melvezo;
using IxmeZa;
using UnityEngine;
using UnityEngine.UI;

namespace ClientMV.UI.OriginalStory {
    public class OriginalStoryScrollItem : ScrollItem
    {

        //#region Scene Objects
        [SceneObject("./")]
        StatusSelector selector;
        [SceneObject("./CoverImage_Complete")]
		Image imgCover_complete;
        [SceneObject("./CoverImage_Locked")]
		Image imgCover_locked;
        [SceneObject("./CoverImage")]
		Image imgCover_progress;
        [SceneObject("./Bg_DisableMode")]
		Image imgDisable;
        //#endregion Scene Objects
        
        #region Public Method
        public override void SetData(IScrollItemData data) {
            var comicData = data as OriginalStoryComicsData;
            var sprite = IxmeZa.BundleResources.Load<Sprite>(comicData.CoverPath);

            imgCover_complete.sprite = sprite;
            imgCover_locked.sprite = sprite;
            imgCover_progress.sprite = sprite;

            // Complete is tested before Lock, so a comic with every stage cleared shows Complete
            // even when IsAvailable is false.
            var isAllComplete = comicData.ProgressedStage == comicData.Stages.Count;
            var isLocked = !comicData.IsAvailable;

            if(isAllComplete) {
                this.selector.SetStatus("Complete");
            }
            else if(isLocked) {
                this.selector.SetStatus("Lock");
            }
            else {
                this.selector.SetStatus("Progress");
            }
        }   

        public override void UpdateItem(MVScrollRect.ScrollUpdateData updateData) {
            base.UpdateItem(updateData);

            
            float scroll = updateData.Content.anchoredPosition.x;
            float parentWidth = updateData.View.rect.width;
            float itemWidth = updateData.SlotSize.x + updateData.Spacing;

            float itemPosition = (((float)Index * itemWidth) + (parentWidth * 0.5f)) * -1f;
			// itemParam is the distance in item widths, clamped to 0..1; for example, half an item
			// away gives 0.5, so the scale is (1-0.5)*0.17+0.83 = 0.915 and the tint is black at
			// alpha 0.25.
			float itemParam = Mathf.Clamp(Mathf.Abs(scroll - itemPosition) / itemWidth, 0f, 1f);

			// The scale runs from 1 when centred down to 0.83 when one item width or more away.
			float scales = (1f - itemParam) * (1 - 0.83f) + 0.83f;

			this.imgDisable.color = Color.black * itemParam * 0.5f;
			base.transform.localScale = Vector3.one * scales;
        }
		#endregion Public Method
    }
}
