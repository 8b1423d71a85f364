/*
 * Each frame, adds up the children's sizes, the default spacing and the padding along the layout
 * axis; when that total is larger than the layout rect, it shrinks the group's spacing so the
 * children fit, and otherwise it restores the default spacing.
 */
using UnityEngine;
using UnityEngine.UI;


namespace ClientMV.UI {
	/// <summary>
	/// <br/>	缩小没有 prefer width 的元素之间的距离
	/// </summary>
	[ExecuteInEditMode]
	public partial class LayoutGroupSpaceingAssistant : MonoBehaviour {

		private void Awake() {
			Initialize();
		}

		void Initialize() {
			if (this.layoutGroup != null) {

				// With force-expand turned off, children keep their own sizes, so the sizes added
				// up in Update are not stretched to fill the group.
				this.layoutGroup.childForceExpandWidth = false;
				this.layoutGroup.childForceExpandHeight = false;

				this.layoutRectTf = this.layoutGroup.GetComponent<RectTransform>();
				// Any group that is not a HorizontalLayoutGroup is measured on the vertical axis.
				this.isHorizontal = this.layoutGroup is HorizontalLayoutGroup;
			} else {
				this.layoutRectTf = this.transform as RectTransform;
			}
		}

		private void Update() {

			if (this.layoutGroup == null) {
				return;
			}

			if (this.isHorizontal) {
				float preferred = (layoutRectTf.childCount - 1) * this.defaultSpacing + this.layoutGroup.padding.left + this.layoutGroup.padding.right;
				for (int i = 0; i < this.layoutRectTf.childCount; i++) {
					preferred += (this.layoutRectTf.GetChild(i) as RectTransform).rect.width;
				}
				UpdateSpacing(preferred, this.layoutRectTf.rect.width);
				return;
			}

			/*
			 *	vertical
			 */
			{
				float preferred = (layoutRectTf.childCount - 1) * this.defaultSpacing + this.layoutGroup.padding.top + this.layoutGroup.padding.bottom;
				for (int i = 0; i < this.layoutRectTf.childCount; i++) {
					preferred += (this.layoutRectTf.GetChild(i) as RectTransform).rect.height;
				}
				UpdateSpacing( preferred, this.layoutRectTf.rect.height );
			}

		}

		void UpdateSpacing(float preferred, float current) {
			// With one child or none there is no gap to shrink, and this check keeps the division
			// below from dividing by zero.
			if (preferred < current || this.layoutRectTf.childCount <= 1) {
				layoutGroup.spacing = this.defaultSpacing;
			} else {
				// The overflow is split evenly across the gaps: three 100-wide children, default
				// spacing 10 and no padding give a total of 320; in a 300-wide rect the spacing
				// becomes 10 - 20/2 = 0.
				layoutGroup.spacing = this.defaultSpacing - (preferred - current) / (this.layoutRectTf.childCount - 1);
				if (layoutGroup.spacing < 0) {
					layoutGroup.spacing = Mathf.Min(-12f, layoutGroup.spacing);
				}
			}
		}


	}

}
