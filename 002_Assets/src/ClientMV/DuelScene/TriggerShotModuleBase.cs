/*
 * Plays the visual side of duel triggers. It spawns particle or timeline prefabs at slots,
 * characters, leaders or UI anchors. It finds pivot positions by briefly spawning a pooled prefab,
 * reading its bundle or child positions and despawning it again. It also maps card IDs to
 * hand-card transforms. The public PlayPrefab and PlayPrefabAt overloads funnel into the Slot and
 * Leader versions. Those resolve an anchor with GetEffectPositionTransform, spawn through
 * PlayOnceInternal, apply the color set and then fix parenting or sorting. Message handlers
 * schedule white and red blinks on slots or leaders after delays read from each message.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ClientMV.AssetBundle;
using ClientMV.CommonTools;
using ClientMV.Data;
using ClientMV.Presentation;
using ClientMV.UI;
using EvtaRel;
using Melvezo;
using DG.Tweening;
using IxmeZa;
using UnityEngine;
using UnityEngine.Rendering;
using Debug = UnityEngine.Debug;

namespace ClientMV.DuelScene
{
    /// <summary>
    /// The scene-object fields are bound by path under Root. Root is also the parent for
    /// world-positioned effects and the spawn parent used when counting pivots.
    /// </summary>
    public class TriggerShotModuleBase : Module
    {
        [SceneObject("Root")]
        public Transform Root;
        [SceneObject("Root/UILayers")]
        public Transform UiLayers;
        [SceneObject("Root/CharacterLayer")]
        public Transform CharacterLayer;
        [SceneObject("Root/Front Layers")]
        public Canvas FrontLayerCanvas;
        [SceneObject("Root/Front UI Layer")]
        public Transform FrontUILayer;
        [SceneObject("Root/Back UI Layer")]
        public Transform BackUILayer;
        [SceneObject("Root/Battlefield/SlotLayer")]
        public Transform SlotLayer;
        [SceneObject("Root/GameCamera")]
        public Camera GameCamera;
        [SceneObject("Root/MyPlayerHandLayer/RemoveRoot")]
        public Transform RemoveRoot;
        
        /// <summary>
        /// DuelSceneMainModule decides which side is the local player. The two hand modules are
        /// asked, in that order, for card objects by ID.
        /// </summary>
        [Injection] protected DuelSceneMainModule DuelSceneMainModule;
        [Injection] protected MyPlayerHandModule MyPlayerHandModule;
        [Injection] protected OpponentPlayerHandModule OpponentPlayerHandModule;

        /// <summary>
        /// A single query instance is reused. IsDamageShakeIgnored overwrites its CardID before
        /// each Query, so each answer is for the card set just before it.
        /// </summary>
        private readonly IgnoreDamageShakeRequestQuery ignoreDamageShakeRequestQuery = new IgnoreDamageShakeRequestQuery();
        
        /// <summary>
        /// Dropping the dynamic handlers means a pending one-time groggy cleanup, registered when
        /// SelfDestroy is set, cannot fire after the module is gone.
        /// </summary>
        public override void OnUnregistering()
        {
            DynamicHandler.Clear();
        }

        #region パブリック　ダメージ
        /// <summary>
        /// A null character does nothing at all, not even the hit broadcast. Otherwise the hit is
        /// dispatched first, then the shake check runs. The optional prefab plays whether or not
        /// shaking was skipped.
        /// </summary>
        public void PlayDamaged(Character character, CharacterHitData hitData, TriggerPrefab prefab = null)
        {
            if (character != null)
            {
                var cardID = character.Card.CardId;
                BroadcastCharacterHitByTrigger(cardID);

                // ダメージエフェクトで揺らさないリクエストが投げられている場合、シェイクさせない
                if (!IsDamageShakeIgnored(cardID))
                {
                    character.PlayDamaged(
                        hitData: hitData,
                        0 // isRealTime: RealtimeModeは基本的に撃ったほうがプレイヤーが選択した側なので演出的に見づらい
                    );
                }

                // The prefab is played through the character's slot, so it follows that slot's
                // anchor rules and post-processing.
                if (prefab != null)
                {
                    PlayPrefab(character, prefab);
                }
            }
        }
        #endregion

        #region パブリック　座標計算

        /// <summary>
        /// Slot targets go through the slot's current character and dereference it. Code that may
        /// face an empty slot goes through GetSlotPivotPosition instead, which falls back to the
        /// slot transform.
        /// </summary>
        public Vector3 GetPivotPositionAt(CombatTargetData target, TriggerPrefab pivot)
        {
            return target.IsLeader ? 
                GetPivotPositionAt(target.GetLeader(), pivot) 
                : GetPivotPositionAt(target.GetSlot().Character, pivot);
        }
        
        /// <summary>
        /// The billboard is passed as the fallback anchor for character-based locations.
        /// </summary>
        public Vector3 GetPivotPositionAt(Character character, TriggerPrefab pivot)
        {
            var target = GetEffectPositionTransform(character.Slot, pivot.EffectLocation, character.BillboardTransform);
            return GetPivotPositionAt(target, pivot.Prefab);
        }
        
        public Vector3 GetPivotPositionAt(Leader leader, TriggerPrefab pivot)
        {
            var target = GetEffectPositionTransform(leader, pivot.EffectLocation, leader.BillboardTransform);
            return GetPivotPositionAt(target, pivot.Prefab);
        }

        /// <summary>
        /// Spawns the pivot prefab under the anchor only to measure it, then returns it to the pool
        /// at once. The result is a world position: the bundle controller's next position if the
        /// prefab has one, otherwise the spawned root's own position.
        /// </summary>
        private Vector3 GetPivotPositionAt(Transform transform, string prefabPath)
        {
            var obj = EffectPrefabPool.Spawn(prefabPath, transform);
            var bundleController = obj.GetComponent<PivotBundleController>();
            var position = bundleController != null ? bundleController.GetNextPosition() : obj.transform.position;

            EffectPrefabPool.Despawn(obj);
            return position;
        }

        /// <summary>
        /// An empty slot still resolves a position, because its own transform becomes the anchor.
        /// For example, a Figure pivot on an empty slot measures from slot.transform.
        /// </summary>
        private Vector3 GetSlotPivotPosition(Slot slot, TriggerPrefab pivot)
        {
            if (slot.Character != null)
            {
                return GetPivotPositionAt(slot.Character, pivot);
            }

            var target = GetEffectPositionTransform(slot, pivot.EffectLocation, slot.transform);
            return GetPivotPositionAt(target, pivot.Prefab);
        }
        
        /// <summary>
        /// Spawns under Root purely to inspect the prefab. A prefab without a PivotBundleController
        /// counts as exactly one pivot.
        /// </summary>
        public int GetPivotMaxCount(TriggerPrefab pivot)
        {
            var obj = EffectPrefabPool.Spawn(pivot.Prefab, Root);
            var bundleController = obj.GetComponent<PivotBundleController>();
            EffectPrefabPool.Despawn(obj);
            
            return bundleController != null ? bundleController.ChildCount : 1;
        }
        
        /// <summary>
        /// For an empty slot with a character-based location, the slot's transform is used as the
        /// anchor.
        /// </summary>
        public List<Vector3> GetChildPivotPosition(Slot target, TriggerPrefab pivot)
        {
            var targetTransform = GetEffectPositionTransform(target, pivot.EffectLocation, target.transform);
            return GetChildPivotPosition(targetTransform, pivot.Prefab);
        }
        
        public List<Vector3> GetChildPivotPosition(Leader target, TriggerPrefab pivot)
        {
            var targetTransform = GetEffectPositionTransform(target, pivot.EffectLocation, target.FigureTransform);
            return GetChildPivotPosition(targetTransform, pivot.Prefab);
        }
        
        /// <summary>
        /// Collects world positions of the direct children only, in child order; grandchildren are
        /// not visited. A prefab with no children yields an empty list. Either way the spawned
        /// object is despawned before returning.
        /// </summary>
        public List<Vector3> GetChildPivotPosition(Transform target, string pivotPath)
        {
            var obj = EffectPrefabPool.Spawn(pivotPath, target);
            var positions = new List<Vector3>();
            var i = obj.transform.childCount;
            if (i == 0)
            {
                EffectPrefabPool.Despawn(obj);
                return positions;
            }
            for (var index = 0; index < i; index++)
            {
                var tf = obj.transform.GetChild(index);
                positions.Add(tf.transform.position);
            }

            EffectPrefabPool.Despawn(obj);
            return positions;
        }
        
        #endregion

        #region パブリック　プレハブ再生
        
        /// <summary>
        /// A null character returns null. Otherwise the call delegates to the character's slot, so
        /// the pivot is measured against whatever that slot holds at call time.
        /// </summary>
        public GameObject PlayPrefabAt(Character character, TriggerPrefab prefab, TriggerPrefab pivot)
        {
            if (character == null) return null;

            return PlayPrefabAt(character.Slot, prefab, pivot);
        }

        public GameObject PlayPrefabAt(Character character, TriggerPrefab prefab, Vector3 position)
        {
            if (character == null) return null;

            return PlayPrefabAt(character.Slot, prefab, position);
        }

        /// <summary>
        /// The overloads that take a position first play the prefab at its normal anchor, then
        /// overwrite the world position. When PlayPrefab returns null, for example because the
        /// target has PlayEffect off, nothing is moved.
        /// </summary>
        public GameObject PlayPrefabAt(CombatTargetData target, TriggerPrefab prefab, Vector3 position)
        {
            var obj = PlayPrefab(target, prefab);
            
            if (obj != null)
            {
                obj.transform.position = position;
            }
            
            return obj;
        }
        
        public GameObject PlayPrefabAt(Slot slot, TriggerPrefab prefab, Vector3 position)
        {
            var obj = PlayPrefab(slot, prefab);
            
            if (obj != null)
            {
                obj.transform.position = position;
            }
            
            return obj;
        }


        /// <summary>
        /// The pivot is measured after the effect has spawned. GetSlotPivotPosition spawns and
        /// despawns the pivot prefab itself, separately from the played object.
        /// </summary>
        public GameObject PlayPrefabAt(Slot slot, TriggerPrefab prefab, TriggerPrefab pivot)
        {
            var obj = PlayPrefab(slot, prefab);
            
            if (obj != null)
            {
                obj.transform.position = GetSlotPivotPosition(slot, pivot);
            }
            
            return obj;
        }

        public GameObject PlayPrefabAt(Leader leader, TriggerPrefab prefab, Vector3 position)
        {
            var obj = PlayPrefab(leader, prefab);
            if (obj != null)
            {
                obj.transform.position = position;
            }

            return obj;
        }

        public GameObject PlayPrefabAt(Leader leader, TriggerPrefab prefab, TriggerPrefab pivot)
        {
            var obj = PlayPrefab(leader, prefab);
            if (obj != null)
            {
                // The leader pivot anchor comes from the leader-specific resolver, which maps any
                // location other than the three Leader ones to the leader's root transform.
                obj.transform.position = GetPivotPositionAt(leader, pivot);
            }

            return obj;
        }

        public GameObject PlayPrefabAt(CombatTargetData target, TriggerPrefab prefab, TriggerPrefab pivot)
        {
            var obj = PlayPrefab(target, prefab);
            if (obj != null)
            {
                // Leader targets measure from the leader, and slot targets use
                // GetSlotPivotPosition so that an empty slot falls back to its transform.
                obj.transform.position = target.IsLeader ? 
                    GetPivotPositionAt(target.GetLeader(), pivot) 
                    : GetSlotPivotPosition(target.GetSlot(), pivot);
            }

            return obj;
        }
        
        /// <summary>
        /// UI上にエフェクトを発生させる
        /// </summary>
        /// <param name="prefab">プレハブ情報</param>
        /// <param name="position">出現位置</param>
        /// <param name="playerNo">プレイヤー</param>
        /// <returns>生成したプレハブ</returns>
        public GameObject PlayPrefabUI(TriggerPrefab prefab, EffectUIPosition position, PlayerNo? playerNo)
        {
            // This is null when a player-specific location is asked for without a player, or when
            // the location is not handled. In that case nothing is spawned.
            var positionTransform = GetUiPosition(position, playerNo);

            if (positionTransform == null)
            {
                // 場所がなかったらnullを返却
                return null;
            }

            // Only ParticleSystem goes through EffectTool. Every other effect type, None included,
            // is played as a timeline through DirectorTool. Both are parented to the UI anchor,
            // and no board post-processing follows.
            var obj = prefab.EffectType == EffectType.ParticleSystem ?
                EffectTool.PlayOnce(
                    prefab.Prefab,
                    positionTransform,
                    true
                ) :
                DirectorTool.PlayOnce(
                        prefab.Prefab,
                        positionTransform,
                        null,
                        null
                    )
                    .gameObject;

            // 色バリエーション
            ColorSelector.Set(obj, prefab.ColorSetName);

            return obj;
        }
        
        /// <summary>
        /// 指定したスロットかリーダーの指定した場所に、プレハブを再生
        /// ターゲットのエフェクト再生不可属性のon/offに追従する
        /// </summary>
        /// <param name="target"></param>
        /// <param name="prefab">プレハブの情報</param>
        public GameObject PlayPrefab(CombatTargetData target, TriggerPrefab prefab)
        {
            // ターゲットのエフェクト再生不可属性のon/offに追従する
            if (!target.PlayEffect)
            {
                // A null here also makes the PlayPrefabAt overloads skip repositioning.
                return null;
            }

            // Leader targets are routed to the leader overload, which also raises sorting order.
            // Slot targets use the slot overload.
            return target.IsLeader ?
                PlayPrefab(target.GetLeader(), prefab) :
                PlayPrefab(target.GetSlot(), prefab);
        }

        /// <summary>
        /// 指定したキャラクターの指定した場所に、プレハブを再生
        /// </summary>
        /// <param name="character"></param>
        /// <param name="prefab">プレハブの情報</param>
        public GameObject PlayPrefab(Character character, TriggerPrefab prefab)
        {
            // The character's own location has no special path; everything is resolved through its
            // slot.
            return character == null ? null : PlayPrefab(character.Slot, prefab);
        }

        /// <summary>
        /// 指定したスロットを起点として、プレハブを再生
        /// </summary>
        /// <param name="prefab">プレハブの情報</param>
        /// <param name="slot">起点になるスロット</param>
        public GameObject PlayPrefab(Slot slot, TriggerPrefab prefab)
        {
            // Returns null for a null slot, for EffectType None, for an empty prefab path, for an
            // unresolved anchor and for a failed spawn. Callers treat null as "nothing played".
            GameObject obj = null;

            if (slot == null)
            {
                return null;
            }

            if (prefab.EffectType == EffectType.None)
            {
                return null;
            }
            
            var effect = prefab.Prefab;
            var effectPosition = prefab.EffectLocation;
            var effectType = prefab.EffectType;
            
            if (!effect.IsNullOrEmpty())
            {
                // No fallback transform is passed here. A character-based location on an empty
                // slot therefore yields null, and nothing plays.
                var transform = GetEffectPositionTransform(slot, effectPosition);
                if (transform == null)
                {
                    return null;
                }

                obj = PlayOnceInternal(effect, transform, null, effectType, effectPosition);
                if (obj == null)
                {
                    return null;
                }

                // 色バリエーション
                obj = ProcessColorVariation(obj, prefab);
                
                // For world locations this reparents the object under Root, so it no longer
                // follows the slot anchor it was spawned at.
                obj = PostProcessObject(obj, effectPosition);
                return obj;
            }

            return obj;
        }

        /// <summary>
        /// Mirrors the slot version, but resolves the anchor on the leader and post-processes with
        /// the leader rules, which may raise the sorting order.
        /// </summary>
        public GameObject PlayPrefab(Leader leader, TriggerPrefab prefab)
        {
            GameObject obj = null;

            if (leader == null)
            {
                return null;
            }

            if (prefab.EffectType == EffectType.None)
            {
                return null;
            }
            
            var effect = prefab.Prefab;
            var effectPosition = prefab.EffectLocation;
            var effectType = prefab.EffectType;
            
            if (!effect.IsNullOrEmpty())
            {
                var transform = GetEffectPositionTransform(leader, effectPosition);
                if (transform == null)
                {
                    return null;
                }

                obj = PlayOnceInternal(effect, transform, null, effectType, effectPosition);
                if (obj == null)
                {
                    return null;
                }

                // 色バリエーション
                obj = ProcessColorVariation(obj, prefab);
                
                obj = PostProcessObject_Leader(obj, effectPosition, leader, effectType);
            }

            return obj;
        }

        /// <summary>
        /// プレハブから取得した特定の位置情報から、求める位置(char or slot)のtransformを取得
        /// </summary>
        /// <param name="slot">知りたい場所のスロット</param>
        /// <param name="position">location</param>
        /// <param name="defaultTransform">想定と違う情報が来たら返却するtransform</param>
        /// <returns></returns>
        protected Transform GetEffectPositionTransform(Slot slot, EffectPosition position, Transform defaultTransform = null)
        {
            // Character-based locations, including the Leader-prefixed ones, need an occupant. On
            // an empty slot they return defaultTransform, which is null when the caller gives
            // none.
            var character = slot.Character;
            if ((position == EffectPosition.Billboard ||
                position == EffectPosition.Figure ||
                position == EffectPosition.CharacterCenter ||
                position == EffectPosition.FigureImage ||
                position == EffectPosition.CharacterRoot ||
                position == EffectPosition.LeaderBillboard ||
                position == EffectPosition.LeaderFigure ||
                position == EffectPosition.LeaderFigureImage) &&
                character == null)
            {
                return defaultTransform;
            }

            switch (position)
            {

                // The Leader-prefixed locations map to the same character transforms as their
                // plain counterparts when resolved against a slot.
                case EffectPosition.Billboard:
                case EffectPosition.LeaderBillboard:
                    return character.BillboardTransform;

                case EffectPosition.CharacterCenter:
                case EffectPosition.Figure:
                case EffectPosition.LeaderFigure:
                    return character.FigureTransform;

                case EffectPosition.FigureImage:
                case EffectPosition.LeaderFigureImage:
                    return character.FigureImageTransform;

                // WorldPosition is the only character-sensitive location that does not need an
                // occupant: it prefers the character centre and falls back to the slot.
                case EffectPosition.WorldPosition:
                    return character != null ? 
                        character.CharacterCenterTransform : slot.transform;
                
                case EffectPosition.SlotTransform:
                case EffectPosition.SlotWorldPosition:
                    return slot.transform;
                
                case EffectPosition.SlotBack:
                    return slot.Back;
                
                case EffectPosition.CharacterRoot:
                    return character.transform;

                // Any location not listed, UI ones included, anchors to the slot itself.
                default:
                    return slot.transform;
            }
        }
        
        /// <summary>
        /// Only the three Leader locations are recognised. Every other location, slot and character
        /// ones included, resolves to the leader's root transform. defaultTransform is not
        /// consulted.
        /// </summary>
        protected Transform GetEffectPositionTransform(Leader leader, EffectPosition position, Transform defaultTransform = null)
        {
            switch (position)
            {
                case EffectPosition.LeaderBillboard:
                    return leader.BillboardTransform;

                case EffectPosition.LeaderFigure:
                    return leader.FigureTransform;

                case EffectPosition.LeaderFigureImage:
                    return leader.FigureImage.transform;

                default:
                    return leader.transform;
            }
        }

        /// <summary>
        /// プレハブを実際に呼び出す
        /// </summary>
        protected GameObject PlayOnceInternal(
            string prefabPath,
            Transform transform,
            Action onComplete,
            EffectType effectType,
            EffectPosition effectPosition)
        {
            // Stays null for effect types other than ParticleSystem and Timeline, which callers
            // read as a failed spawn.
            GameObject obj = null;
            
            // A world-position effect is given the anchor's position and rotation rather than the
            // transform itself. Every other location hands over the transform.
            if (effectPosition == EffectPosition.WorldPosition)
            {
                switch (effectType)
                {
                    case EffectType.ParticleSystem:
                        obj = EffectTool.PlayOnce(
                            prefabPath,
                            transform.position,
                            transform.rotation,
                            true, 
                            null,
                            onComplete
                        );

                        break;
                    
                    case EffectType.Timeline:
                        var helper = DirectorTool.PlayOnce(
                            prefabPath,
                            transform.position,
                            transform.rotation,
                            null,
                            onComplete
                        );
                        // Callers work with the GameObject, so the timeline helper is unwrapped
                        // here.
                        obj = helper.gameObject;
                        break;
                }
            }
            else
            {
                switch (effectType)
                {
                    case EffectType.ParticleSystem:
                        obj = EffectTool.PlayOnce(
                            prefabPath,
                            transform,
                            true,
                            null,
                            onComplete
                        );
                        
                        break;
                    
                    case EffectType.Timeline:
                        var helper = DirectorTool.PlayOnce(
                            prefabPath,
                            transform,
                            null,
                            onComplete
                        );
                        obj = helper.gameObject;
                        break;
                }
            }

            return obj;
        }

        /// <summary>
        /// プレハブから再生したプレハブに対して特定処理
        /// </summary>
        protected GameObject ProcessColorVariation(GameObject obj, TriggerPrefab prefab)
        {
            // The object itself is returned unchanged, so callers can chain it.
            ColorSelector.Set(obj, prefab.ColorSetName);
            return obj;
        }

        /// <summary>
        /// プレハブから再生したプレハブに対して特定処理
        /// </summary>
        protected GameObject PostProcessObject(
            GameObject obj,
            EffectPosition effectPosition)
        {
            // Locations not listed, and the character-based ones, leave the object as spawned.
            switch (effectPosition)
            {
                // スロットに対するSummonTransformは出現パフォーマンス用の演出を想定している
                // 出現パフォーマンスは、再生開始直前に登場カードを消しているため、
                // そのカード自身を使用して再生されるTriggerPrefabは、開始フレームはその対象がいない状態から始まる。
                // 基本的に特殊な演出であることが想定され、登場Triggerに対してはSortingGroupを追加する
                case EffectPosition.SlotTransform:
                    // A sorting order of -1 places the effect behind default-order renderers.
                    // GetOrAddComponent reuses an existing SortingGroup rather than stacking a
                    // second one.
                    obj.gameObject.GetOrAddComponent<SortingGroup>().sortingOrder = -1;
                    break;

                case EffectPosition.WorldPosition:
                case EffectPosition.SlotWorldPosition:
                    // Scale is reset before moving under Root. SetParent keeps world position by
                    // default, so the effect stays where it spawned but is now owned by Root.
                    obj.transform.localScale = Vector3.one;
                    obj.transform.SetParent(Root);
                    break;

                case EffectPosition.Billboard:
                case EffectPosition.CharacterCenter:
                case EffectPosition.Figure:
                case EffectPosition.FigureImage:
                case EffectPosition.CharacterRoot:
                    break;
            }

            return obj;
        }

        protected GameObject PostProcessObject_Leader(
            GameObject obj,
            EffectPosition effectPosition,
            Leader leader,
            EffectType effectType
        )
        {
            // リーダーが他のカードに描画順を奪われないようにしてある
            var sortingGroup = obj.GetComponent<SortingGroup>();
            // The sorting order is raised to 5 only when the effect has a SortingGroup with an
            // order below 5, and it is restored when playback completes. For example, an order of
            // 2 becomes 5 while playing, then returns to 2. An order of 5 or more is left alone.
            if (sortingGroup != null && sortingGroup.sortingOrder < 5)
            {
                // The original order is captured before it is overwritten, so the completion
                // callback restores the right value.
                var formerOrder = sortingGroup.sortingOrder;
                
                switch (effectType)
                {
                    case EffectType.ParticleSystem:
                        var effectController = obj.GetComponent<EffectController>();
                        effectController.OnComplete += () =>
                        {
                            sortingGroup.sortingOrder = formerOrder;
                        };
                        
                        break;
                    
                    case EffectType.Timeline:
                        var helper = obj.GetComponent<PlayableDirectorHelper>();
                        helper.AddOnComplete(() =>
                        {
                            sortingGroup.sortingOrder = formerOrder;
                        });
                        break;
                }
                
                // This runs after the callback is registered. For effect types other than the two
                // handled, the order is raised with nothing to restore it.
                sortingGroup.sortingOrder = 5;
            }
            
            switch (effectPosition)
            {
                case EffectPosition.LeaderBillboard:
                    // Sets the effect's local Euler angles to the negation of the leader figure's
                    // local Euler angles.
                    obj.transform.localEulerAngles = -leader.FigureTransform.localEulerAngles;
                    break;
                
                case EffectPosition.LeaderFigure:
                case EffectPosition.LeaderFigureImage:
                    break;
            }

            return obj;
        }
        #endregion

        #region DelayedCall
        /// <summary>
        /// 指定した時間待機してから指定したアクションを実行する
        /// </summary>
        /// <param name="delay"></param>
        /// <param name="action"></param>
        public void DelayedCall(float delay, TweenCallback action)
        {
            // The tween is added to Holder. The blink and groggy delays scheduled later in this
            // class are not.
            Holder.Add(DOVirtualEx.DelayedCallFix(delay, action));
        }
        #endregion

        #region GetCharacter

        /// <summary>
        /// Keeps slot order and skips slots with no character, so the result may be shorter than
        /// the input.
        /// </summary>
        public List<Character> GetCharacterFromTargetSlots(List<Slot> targetSlots)
        {
            var characterList = new List<Character>();
            foreach (var slot in targetSlots)
            {
                characterList.AddIfNotNull(slot.Character);
            }

            return characterList;
        }
        #endregion

        #region Other
        public BattlefieldBoard GetBattlefieldBoard(PlayerNo playerNo)
        {
            // Any player number other than the local one gets the opponent's HUD.
            var board = DuelSceneMainModule.MyPlayerNo == playerNo ?
                DuelSceneMainModule.MyPlayerHUD : DuelSceneMainModule.OpponentPlayerHUD;
            return board;
        }

        /// <summary>
        /// 指定の対象のTransformを取得する
        /// </summary>
        public Transform GetUiPosition(EffectUIPosition position, PlayerNo? playerNo)
        {
            // CardStack does not count as player-specific. With a null player, the equality
            // against MyPlayerNo is false, so it resolves the opponent's card stack.
            var needsPlayer = position == EffectUIPosition.ResourcesIcon
                              || position == EffectUIPosition.LifeGauge
                              || position == EffectUIPosition.Library;
            
            if (needsPlayer && playerNo == null)
            {
                // 指定したプレイヤーのUIのTransformが必要なのに、Noneならnullを返す
                return null;
            }
            
            Transform getTransform = null;

            switch (position)
            {
                case EffectUIPosition.ResourcesIcon:
                    getTransform = GetBattlefieldBoard(playerNo.Value).ResourcesIcon;
                    break;

                case EffectUIPosition.LifeGauge:
                    // The local player's gauge is looked up under the front UI layer, and any
                    // other player's under the back layer.
                    getTransform = DuelSceneMainModule.MyPlayerNo == playerNo ? 
                        FrontUILayer.FindChildByName("LifeGauge") : 
                        BackUILayer.FindChildByName("LifeGauge");
                    
                    break;

                case EffectUIPosition.CardStack:
                    getTransform = DuelSceneMainModule.MyPlayerNo == playerNo ? 
                        SlotLayer.FindChildByName("MyCardstack") : 
                        SlotLayer.FindChildByName("OpponentCardstack");

                    break;
                
                case EffectUIPosition.Library:
                    // Library resolves the player's card stack first and then looks for a child
                    // named Library under it.
                    var cardstack = GetUiPosition(EffectUIPosition.CardStack, playerNo);
                    getTransform = cardstack.FindChildByName("Library");
                    break;

                case EffectUIPosition.FrontLayer:
                    getTransform = FrontLayerCanvas.transform;

                    break;
                
                case EffectUIPosition.Root:
					getTransform = Root;

					break;
                
                case EffectUIPosition.SlotLayer:
                    getTransform = SlotLayer;
                    break;
            }

            // Locations not handled by the switch leave this null.
            return getTransform;
        }
        
        /// <summary>
        /// カードのIDリストをtransformリストに変換する
        /// 見つからなかったカードはリストに含まれない
        /// </summary>
        /// <param name="cardIDList"></param>
        /// <returns></returns>
        public List<Transform> FindCardTransforms(List<int> cardIDList)
        {
            // Input order is preserved, and IDs not found in either hand are dropped.
            var list = new List<Transform>();
            foreach (var cardID in cardIDList)
            {
                var transform = FindCardTransform(cardID);
                if (transform != null)
                {
                    list.Add(transform.transform);
                }
            }

            return list;
        }
        
        public Transform FindCardTransform(int cardID)
        {
            // The local hand is searched before the opponent's, so a card ID present in both
            // resolves to the local hand.
            var playerHand = MyPlayerHandModule.GetCardObject(cardID);
            if (playerHand != null)
            {
                return playerHand.transform;
            }
            var opponentHandCard = OpponentPlayerHandModule.GetCardObject(cardID);
            if (opponentHandCard != null)
            {
                return opponentHandCard.transform;
            }

            return null;
        }

        /// <summary>
        /// カードの座標を見つける
        /// 念の為、見つからなかったら「カードを引くエフェクト」の座標を返す
        /// </summary>
        /// <param name="cardID"></param>
        /// <returns></returns>
        public Vector3 GetCardPosition(int cardID)
        {
            var cardTransform = FindCardTransform(cardID);
            if (cardTransform == null)
            {
                // A card that is in neither hand reports the opponent hand's card pivot instead.
                cardTransform = OpponentPlayerHandModule.GetCardPivot();
            }

            return cardTransform.position;
        }

        /// <summary>
        /// カードの座標リストをカードIDのリストから取得する
        /// </summary>
        /// <param name="cardIDList"></param>
        /// <returns></returns>
        public List<Vector3> GetCardPositions(List<int> cardIDList)
        {
            var posList = new List<Vector3>();
            foreach (var cardID in cardIDList)
            {
                // Every ID produces a position, so the result always has the same length and order
                // as the input.
                posList.Add(GetCardPosition(cardID));
            }

            return posList;
        }

        #endregion
        
        #region 効果発動時のブリンクなどの処理

        /// <summary>
        /// 効果処理開始時のブリンク演出の開始メッセージ受取
        /// </summary>
        /// <param name="msg">リクエストメッセージ</param>
        [Handler]
        void CombatStartEffectHandle(CombatStartEffect msg)
        {
            // SetTiming runs before StartEffectInner reads the blink start times from the message.
            msg.SetTiming();
            StartEffectInner(msg, msg.From);
        }
        
        /// <summary>
        /// 通常トリガーに対して、効果処理開始時のブリンク演出の開始メッセージ受取
        /// </summary>
        /// <param name="msg">リクエストメッセージ</param>
        [Handler]
        void TriggerStartEffectHandle(TriggerStartEffect msg)
        {
            msg.SetTiming();
            StartEffectInner(msg, msg.From);
        }

        [Handler]
        private void TriggerStartEffectHandle(TriggerStartLeaderEffect msg)
        {
            // Three independent delays, each counted from when the handler runs: a white blink on
            // the trigger list, a red blink on the hit list, and a white blink on the effect list.
            DOVirtualEx.DelayedCallFix(
                msg.TriggerBlinkStartTime,
                () => ForEachLeader(msg.WhiteBlinkList, EffectFactory.WhiteBlinkLeader));

            DOVirtualEx.DelayedCallFix(
                msg.HitBlinkStartTime,
                () => ForEachLeader(msg.HitBlinkList, EffectFactory.RedBlinkLeader));

            
            DOVirtualEx.DelayedCallFix(
                msg.EffectBlinkStartTime,
                () => ForEachLeader(msg.EffectBlinkList, EffectFactory.WhiteBlinkLeader));
        }

        [Handler]
        private void TriggerStartEffectHandle(TriggerGroggyEffect msg)
        {
            // The character is read from the source slot when the delay fires, not when the
            // message arrives. If the slot is empty by then, nothing plays.
            DOVirtualEx.DelayedCallFix(
                msg.TriggerGroggyStartTime,
                () =>
                {
                    var character = msg.From.Character;
                    if (character == null)
                    {
                        return;
                    }
                    
                    // The billboard sprite is loaded by card name and applied to the groggy
                    // timeline, so the effect shows this card's art.
                    var billboardTexture = AssetBundleManager.LoadCardAsset<Sprite>(
                        character.Card.Name,
                        "billboard"
                    );
                    
                    var helper = DirectorTool.PlayOnce(
                        "Prefabs/FX/Fx_Duel_Groggy_TypeA",
                        character.FigureTransform,
                        null,
                        null,
                        false
                    );
                    helper.GetComponent<MainTextureTargetContainer>().Apply(billboardTexture);
                    
                    // With SelfDestroy, a one-time handler destroys the groggy effect when a
                    // RemoveCharacterMessage arrives for this card's ID. Messages for other cards
                    // do not consume the handler.
                    if (msg.SelfDestroy)
                    {
                        DynamicHandler.SetOneTimeHandler<RemoveCharacterMessage>(
                            checkFunc: rMsg => character.Card.CardId == rMsg.CardID,
                            action: rMsg =>
                            {
                                DirectorTool.Destroy(helper.gameObject);
                            }
                        );
                    }
                }
            );
        }

        private bool IsDamageShakeIgnored(int cardID)
        {
            // The card ID must be set before Query, because the same query object serves every
            // call.
            ignoreDamageShakeRequestQuery.CardID = cardID;
            return ignoreDamageShakeRequestQuery.Query();
        }

        private void BroadcastCharacterHitByTrigger(int cardId)
        {
            new OnTriggerHit(cardId).Dispatch();
        }

        private void StartEffectInner(BaseStartEffect msg, Slot from)
        {
            // Adds the source slot to the message's own white blink list, so the source also
            // blinks at the trigger time. A null source is skipped.
            msg.WhiteBlinkList.AddIfNotNull(from);

            // Each list is read when its delay fires, so slots whose character has left by then
            // are skipped in ForEachSlot.
            DOVirtualEx.DelayedCallFix(
                msg.TriggerBlinkStartTime,
                () => ForEachSlot(msg.WhiteBlinkList, EffectFactory.WhiteBlink));

            DOVirtualEx.DelayedCallFix(
                msg.HitBlinkStartTime,
                () => ForEachSlot(msg.HitBlinkList, EffectFactory.RedBlink));

            
            DOVirtualEx.DelayedCallFix(
                msg.EffectBlinkStartTime,
                () => ForEachSlot(msg.EffectBlinkList, EffectFactory.WhiteBlink));
        }

        private void ForEachSlot(List<Slot> list, Action<Character> func)
        {
            // A null or empty list does nothing, and slots without a character are skipped without
            // error.
            if (list == null || list.Count == 0)
            {
                return;
            }

            foreach (var slot in list)
            {
                var character = slot.Character;
                if (character != null)
                {
                    func(character);
                }
            }
        }
        
        private void ForEachLeader(List<Leader> list, Action<Leader> func)
        {
            // A null or empty list does nothing. Leaders in the list are passed on without a null
            // check.
            if (list == null || list.Count == 0)
            {
                return;
            }

            foreach (var leader in list)
            {
                func(leader);
            }
        }
        #endregion
    }
}
