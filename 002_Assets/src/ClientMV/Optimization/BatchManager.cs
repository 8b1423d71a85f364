/*
 * Builds draw-call-friendly copies of the UI graphics under this object. It walks the hierarchy
 * and groups graphics that share material and texture into batches, keeping overlapping items
 * apart. It then clones each graphic under one group object per batch, beneath a generated root.
 * Build first calls Clear, which unbatches and removes every Batchable in the subtree and destroys
 * the root, so each build starts from scratch. The graphic list and the BatchHelper list are
 * filled in parallel, index for index, and are read together by CollectBatchingInfo.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Melvezo;
using IxmeZa;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.UI;

namespace ClientMV.Optimization
{
    [AddComponentMenu("ELLEVO/Optimization/Batch Manager")]
    public class BatchManager : MonoBehaviour
    {
        /// <summary>
        /// When true, CollectBatchingInfo also rect-tests a graphic against every graphic of an
        /// older batch it would pass, not only against BatchHelper areas.
        /// </summary>
        [InfoBox("개별 항목에 대한 오버랩 테스트를 할지 여부\ntrue인 경우 배치가 잘되지 않지만 렌더링이 깨지는 경우는 없어진다." +
                 "가능하면 false로 놓고 BatchHelper를 적절히 배치하여 사용할 것.")]
        [SerializeField] private bool useOverlapTest = false;

        /// <summary>
        /// Copied into every Batchable, and it sets the hideFlags of the root and the clones:
        /// DontSave when false, so they are not written to the scene.
        /// </summary>
        [InfoBox("Batch 결과물을 저장할지 여부\n기본적으로 저장하지 않지만 저장을 해도 무방한 경우 true로 켜주자.")]
        [OnValueChanged("OnChanged_SaveBatchedResults")]
        [SerializeField] private bool saveBatchedResults = false;
        
        /// <summary>
        /// Created by CreateRoot and set to null by Clear; Awake skips rebuilding only when this is
        /// set and saveBatchedResults is true.
        /// </summary>
        [ReadOnly]
        [SerializeField] private GameObject batchedRoot = null;
        
        [UnityHandler]
        void OnChanged_SaveBatchedResults()
        {
            // Invoked by Odin when the toggle changes; this overload leaves out Batchables on
            // inactive objects, unlike the one in Clear.
            foreach (var batchable in GetComponentsInChildren<Batchable>())
            {
                batchable.SaveBatched = saveBatchedResults;
            }
        }

        [UnityHandler]
        private void Awake()
        {
            if (!saveBatchedResults || batchedRoot == null)
            {
                Build();
            }
        }

        [HorizontalGroup("About Build"), Button(ButtonSizes.Large)]
        public void Build()
        {
            // Clear runs even if the check below aborts, so a refused Build leaves no batched
            // output and batchedRoot null.
            Clear();
            
            if (GetComponent<MaskableGraphic>() != null)
            {
                Debug.LogWarning("BatchManager doesn't work with MaskableGraphic in same GameObject.");
                return;
            }

            CreateRoot();

            var maskableGraphics = new List<MaskableGraphic>();
            var helpers = new List<BatchHelper>();
            // Both lists end up in reverse hierarchy order, and CollectBatchingInfo walks them
            // backwards.
            CollectMaskableGraphics(transform, maskableGraphics, helpers);
            
            var batches = CollectBatchingInfo(maskableGraphics, helpers);

            DoBatching(batches);
        }
        
        [HorizontalGroup("About Build"), Button(ButtonSizes.Large)]
        public void Clear()
        {
            // Passing true includes Batchables on inactive objects, so hidden originals are
            // unbatched as well.
            var batchables = GetComponentsInChildren<Batchable>(true);
            
            foreach (var batchable in batchables)
            {
                batchable.Unbatch(false);
                batchable.DestroySelf();
            }

            batchedRoot.DestroySelf();
            batchedRoot = null;
        }

        /// <summary>
        /// 배치가 가능한 경우를 따짐.
        /// - 동일한 마테리얼
        /// - 동일한 텍스쳐
        /// </summary>
        private bool IsBatchable(List<MaskableGraphic> oldList, MaskableGraphic newOne)
        {
            // Only the first member is compared; every later member was accepted against it, so it
            // stands for the whole batch.
            MaskableGraphic mainOne = oldList[0];
            Image old_img = mainOne as Image;
            Image new_img = newOne as Image;
            
            // 마테리얼이 똑같은지, TextureAtlas를 쓰는 Graphic 끼리인지, 서로다른 아틀라스를 참조하는 Sprite끼리인지 검사.
            if (mainOne.material == newOne.material)
            {
                // The graphics match on the same main texture, or when both are Images whose
                // sprites come from the same texture, as with sprites packed into one atlas.
                if (mainOne.mainTexture == newOne.mainTexture
                    || (old_img != null && new_img != null && old_img.sprite != null && new_img.sprite != null
                        && old_img.sprite.texture == new_img.sprite.texture))
                {
                    return true;
                }
            }
            
            return false;
        }

        /// <summary>
        /// 해당 MaskableGraphic이 화면에서 겹쳐짐
        /// </summary>
        private bool IsOverlap(List<MaskableGraphic> oldList, MaskableGraphic newOne)
        {
            // Each rect is taken relative to this manager with GetRectInOtherTransform, and the
            // first Rect.Overlaps hit ends the scan.
            Rect newRect = newOne.rectTransform.GetRectInOtherTransform(transform);

            for (int i = 0; i < oldList.Count; i++)
            {
                MaskableGraphic mg = oldList[i];
                Rect rect = mg.rectTransform.GetRectInOtherTransform(transform);
                
                if (rect.Overlaps(newRect))
                    return true;
            }

            return false;
        }
        
        /// <summary>
        /// 해당 MaskableGraphic이 화면에서 겹쳐짐
        /// </summary>
        private bool IsOverlap(List<BatchHelper> oldHelpers, BatchHelper helper)
        {
            // A graphic without a BatchHelper never counts as overlapping. A helper already
            // present in the batch is treated as part of that region, not as an overlap.
            if (helper == null)
                return false;
            
            if (oldHelpers.Contains(helper))
                return false;

            // OverlapArea's corners are read as points in the helper's local space, moved to world
            // space and then into this manager's local space, so all areas are compared in one
            // frame.
            Rect myRect = new Rect
            {
                // HACK: helper.OverlapArea 가 rect transform 공간 내에서 object transform 의 위치가 중심이 되야 하는 concept
                // 실제로 쓰이는 환경은 그럼, 그걸 world 에서도 그럼.. 이라는 오류를 범함.
                // 이러한 concept 에너지가 유지되는 상태에서 실 구현은 올바르게 맞게 transform local to ~~ 들을 쓰도록 고침.
                min = this.transform.worldToLocalMatrix.MultiplyPoint(helper.transform.localToWorldMatrix.MultiplyPoint(helper.OverlapArea.min)),
                max = this.transform.worldToLocalMatrix.MultiplyPoint(helper.transform.localToWorldMatrix.MultiplyPoint(helper.OverlapArea.max))
            };

            for (int i = 0; i < oldHelpers.Count; i++)
            {
                BatchHelper otherHelper = oldHelpers[i];
                // Null entries come from graphics that have no helper above them.
                if (otherHelper == null)
                        continue;
                
                Rect otherRect = new Rect
                {
                    // HACK: helper.OverlapArea 가 rect transform 공간 내에서 object transform 의 위치가 중심이 되야 하는 concept
                    // 실제로 쓰이는 환경은 그럼, 그걸 world 에서도 그럼.. 이라는 오류를 범함.
                    // 이러한 concept 에너지가 유지되는 상태에서 실 구현은 올바르게 맞게 transform local to ~~ 들을 쓰도록 고침.
                    min = this.transform.worldToLocalMatrix.MultiplyPoint(otherHelper.transform.localToWorldMatrix.MultiplyPoint(otherHelper.OverlapArea.min)),
                    max = this.transform.worldToLocalMatrix.MultiplyPoint(otherHelper.transform.localToWorldMatrix.MultiplyPoint(otherHelper.OverlapArea.max))
                };
                    
                if (otherRect.Overlaps(myRect))
                    return true;
            }

            return false;
        }
        
        private bool IsAdditiveMaterial(Material mat)
        {
            // Matches any shader whose name contains "additive" in any letter case.
            return mat.shader.name.IndexOf("additive", StringComparison.InvariantCultureIgnoreCase) != -1;
        }

        private void CollectMaskableGraphics(Transform tm, List<MaskableGraphic> list, List<BatchHelper> helpers)
        {
            // Children are visited last to first and the node is appended after them, so the list
            // is reverse pre-order: for P with children A and B it becomes B, A, P.
            for (int i = tm.childCount - 1; i >= 0; i--)
                CollectMaskableGraphics(tm.GetChild(i), list, helpers);

            MaskableGraphic mg = tm.GetComponent<MaskableGraphic>();
            if (mg != null)
            {
                list.Add(mg);
                // GetComponentInParent also checks this object, so the nearest BatchHelper at or
                // above the graphic is stored, or null, at the same index as the graphic.
                helpers.Add(tm.GetComponentInParent<BatchHelper>());
            }
        }

        /// <summary>
        /// 배치 가능한 list의 목록을 수집함.
        /// 최적화를 위해 뒤에서부터 ( depth가 높은 데에서부터 ) 배치함.
        /// 뒤에서부터 배치함에도 불구하고 중간의 object들이 parent와 같은 텍스쳐를 쓸 수 있음을 배려하여 전략이 수립됨.
        /// 단, parent가 아래로 가버리는 일은 없어야 하므로 overlap test는 수행하여 겹침을 방지.
        /// </summary>
        private List<List<MaskableGraphic>> CollectBatchingInfo(List<MaskableGraphic> maskableGraphics, List<BatchHelper> helpers)
        {
            var batches = new List<List<MaskableGraphic>>();
            var helpersByBatches = new List<List<BatchHelper>>();
            
            // Walking backwards restores pre-order (parent before children, siblings first to
            // last), which is the order Unity UI draws them.
            for (int i = maskableGraphics.Count - 1; i >= 0; i--)
            {
                MaskableGraphic mg = maskableGraphics[i];
                BatchHelper helper = helpers[i];
                
                // Stays true only while every batch scanned so far, newest first, starts with an
                // additive material; in that case overlap tests are skipped.
                bool isAllAdditiveMaterialBatch = true;
                bool batched = false;
                for (int j = batches.Count - 1; j >= 0; j--)
                {
                    List<MaskableGraphic> batchedItems = batches[j];
                    List<BatchHelper> batchedHelpers = helpersByBatches[j];

                    bool isBatchedAdditiveMaterial = IsAdditiveMaterial(batchedItems[0].material);

                    isAllAdditiveMaterialBatch = isAllAdditiveMaterialBatch && isBatchedAdditiveMaterial;
                    
                    // 덧셈 마테리얼 그룹은 별로 도움이 안된다. 블렌딩 때문인 건 알겠지만...
                    bool queueAsNewBatch = j == batches.Count - 1;
                    // The newest batch is never overlap-tested. For an older batch, an overlap
                    // with helper areas (or with graphics when useOverlapTest is on) stops the
                    // search and opens a new batch, so the graphic is not moved into a batch that
                    // comes before one it overlaps.
                    if (!queueAsNewBatch && !isAllAdditiveMaterialBatch && !isBatchedAdditiveMaterial)
                    {
                        if (IsOverlap(batchedHelpers, helper) || (useOverlapTest && IsOverlap(batchedItems, mg)))
                        {
                            // 겹쳐짐으로 새롭게 넣음
                            batches.Add(new List<MaskableGraphic> {mg});
                            helpersByBatches.Add(new List<BatchHelper> { helper });
                            batched = true;
                            break;
                        }
                    }
                    
                    // Example in draw order: P(matA, texX), C1(matA, texY), C2(matA, texX). P
                    // opens batch 0, and C1 fails to match it and opens batch 1. C2 fails batch 1
                    // and, with no helper overlap, joins batch 0 as [P, C2].
                    if (IsBatchable(batchedItems, mg))
                    {
                        batchedItems.Add(mg);
                        batchedHelpers.Add(helper);
                        batched = true;
                        break;
                    }
                }

                // When no batch matched, the graphic starts a new batch at the end, which becomes
                // the newest one for the next graphic.
                if (!batched)
                {
                    batches.Add(new List<MaskableGraphic> {mg});
                    helpersByBatches.Add(new List<BatchHelper> { helper });
                }
            }

            return batches;
        }

        private GameObject MakeBatchedObj(GameObject batchableObj, GameObject parent)
        {
            List<Transform> children = new List<Transform>();
            
            // 일단 이 batchableObj 아래에 붙은 자식들을 임시로 들고 있는다.
            for (int i = 0; i < batchableObj.transform.childCount; i++)
            {
                children.Add(batchableObj.transform.GetChild(i));
            }

            // Detaching the children makes Instantiate copy only this object and its components,
            // not its subtree; passing false keeps their local transforms when they are put back.
            foreach (Transform child in children)
            {
                child.SetParent(null, false);
            }

            // parent에 붙인다. children은 batcheableObj에 다시 재구축한다.

            {
                // The copy is parented with its local values kept, so it takes the original's
                // local position relative to the batch group.
                GameObject selectableObj = GameObject.Instantiate(batchableObj, parent.transform, false);
                
                foreach (Transform child in children)
                {
                    child.SetParent(batchableObj.transform, false);
                }
                
                selectableObj.hideFlags = saveBatchedResults ? HideFlags.None : HideFlags.DontSave;
                // Named after its path relative to this manager, through GetHierarchyName.
                selectableObj.name = batchableObj.GetHierarchyName(gameObject);

                {
                    MaskableGraphic mg = selectableObj.GetComponent<MaskableGraphic>();
                    // The copy is kept out of UI raycasts, so input goes to the original.
                    mg.raycastTarget = false;
                    
                    return selectableObj;
                }
            }
        }

        private string GetBatchedGruopName(MaskableGraphic maskableGraphic)
        {
            string tex_name = maskableGraphic.mainTexture.name;
            
            // image의 sprite가 있으면 sprite의 texture 기반으로 분류한다. packed texture를 쓸 수 있다.
            Image image = maskableGraphic as Image;
            if (image != null && image.sprite != null && image.sprite.packed)
            {
                tex_name = image.sprite.texture.name;
            }

            // Gives names such as "@ <material> : <texture>"; for packed sprites the sprite's
            // texture name replaces the main texture name.
            string groupName = String.Format("@ {0} : {1}", maskableGraphic.material.name, tex_name);
            
            return groupName;
        }

        private void CreateRoot()
        {
            batchedRoot = new GameObject("@BatchedRoot");
            batchedRoot.hideFlags = saveBatchedResults ? HideFlags.None : HideFlags.DontSave;
            // Parented after Clear has destroyed any earlier root, so the new root is appended as
            // the last child of this object.
            batchedRoot.transform.SetParent(transform, false);
        }

        private void DoBatching(List<List<MaskableGraphic>> batches)
        {
            foreach (List<MaskableGraphic> batch in batches)
            {
                // Skips empty batches and batches whose first graphic has been destroyed.
                if (batch.Count == 0)
                    continue;

                if (batch[0] == null)
                    continue;
                
                // Each batch gets its own group appended under the root, so its clones are
                // consecutive siblings and are drawn one after another.
                GameObject batchGroup = new GameObject(GetBatchedGruopName(batch[0]));
                batchGroup.transform.SetParent(batchedRoot.transform, false);
                
                foreach (MaskableGraphic mg in batch)
                {
                    GameObject old_batched = mg.gameObject;

                    GameObject newSelectableObj = MakeBatchedObj(old_batched, batchGroup);

                    // GetOrAddComponent reuses a Batchable already on the original; Batch then
                    // links it to the clone's Batched component.
                    Batchable oldBatchable = old_batched.GetOrAddComponent<Batchable>();
                    oldBatchable.SaveBatched = saveBatchedResults;

                    Batched newBatched = newSelectableObj.GetOrAddComponent<Batched>();

                    oldBatchable.Batch(newBatched);
                }
            }
        }
    }
}
