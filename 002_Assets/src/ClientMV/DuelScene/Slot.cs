/*
 * Drives the look of one battlefield cell in a duel. It holds the cell's board coordinates, its
 * owner and several visual states, shows resource shards, a loot effect, a radar sweep and a
 * speech bubble, and links the cell both ways to a Character or Notice. Back, glow, recommendation
 * and resource visuals all go through the same stateSelector by passing an enum member's name as a
 * string, so whichever was set last is what shows. Initialize must run before any state setter,
 * because it looks up the selectors those setters use. Speech goes through a DOTween sequence that
 * calls Speak and later SpeakEnd, with isSpeakingInQueue and IsSpeaking guarding against
 * overlapping requests.
 */
using System;
using System.Collections.Generic;
using EvtaRel;
using EvtaRel.Duel;
using UnityEngine;
using Melvezo;
using DG.Tweening;
using UnityEngine.UI;
using ClientMV.UI.StateSelector;
using ClientMV.Data;
using ClientMV.Cutscene;
using ClientMV.CommonTools;
using ClientMV.Sound;
using ClientMV.Presentation;
using ClientMV.Localization;
using IxmeZa;

namespace ClientMV.DuelScene {
	using static ClientMV.Data.DB;
	/// <summary>
	/// Registers itself with GameSystem in Awake and unregisters in OnDestroy, so each instance is
	/// known to the system exactly while it exists.
	/// </summary>
	public class Slot : MonoBehaviour {

		/***********************************
		 *			  Internal
		 ***********************************/

		public class SlotCutsceneSpeech : PresentationMessageBase
		{
			/// <summary>
			/// Its fields match the arguments of ShowSpeechBubble, and SlotEnum identifies which
			/// slot should speak.
			/// </summary>
			public string Speech;
			public float Duration;
			public SpeechBubbleType BubbleType;
			public SlotEnum SlotEnum;
		}

		public class HideSlotCutsceneSpeech : PresentationMessageBase
		{
			/// <summary>
			/// IsHideAll widens the request beyond the slot named by SlotEnum.
			/// </summary>
			public SlotEnum SlotEnum;
			public bool IsHideAll;
		}

		public class UpdateBackStateMessage : PresentationMessageBase
		{
			/// <summary>
			/// Its fields match DetermineBackState's parameters, plus the SlotEnum of the target
			/// slot.
			/// </summary>
			public SlotEnum SlotEnum;
			public PlayerNo PlayerNo;
			public bool IsMine;
			public bool IsMatched;
		}

		/// <summary>
		/// Member names are passed as strings to arrowStateSelector, so each name must exist as a
		/// state there. Renaming a member breaks that lookup.
		/// </summary>
		public enum ArrowState
		{
			NoArrow = 0,
			Arrow_L,
			Arrow_R,
			Arrow_U,
			Arrow_D,
			Arrow_LD,
			Arrow_RD,
			Arrow_LU,
			Arrow_RU
		}

		/// <summary>
		/// Member names are passed to stateSelector via ToString. Broken is set only by SetBroken,
		/// and Resources only through SetResources, which bypasses the cached backState.
		/// </summary>
		public enum BackState
		{
			Nautral = 0,
			My_Single,					// Matching, MyPlayer
			My_Match,
			Oppo_Single,
			Oppo_Match,
			Unoccupied_Single,
			Unoccupied_Match,
			Broken,
			Resources,
		}

		/// <summary>
		/// The default value is SelectedCharacter, so Initialize sets NoGlow explicitly before the
		/// cache is trusted.
		/// </summary>
		public enum GlowState
		{
			SelectedCharacter = 0,
			MoveTarget,
			AttackTarget,
			NoGlow,
			FocusedTarget,
			CanNotTarget,
			CanNotTarget_MyTeam
		}

		/// <summary>
		/// Shares stateSelector with the back and glow states, so setting a recommendation replaces
		/// whichever of those was shown.
		/// </summary>
		public enum RecommendationState
		{
			NoRecommendation = 0,
			RecommendDefence,
			RecommendMatching
		}
		/***********************************
		 *			SceneObject
		 ***********************************/

		[SceneObject("./ResourcesGroup/ResourcesImage1")]   private Image resourcesImage1;
		[SceneObject("./ResourcesGroup/ResourcesImage2")]   private Image resourcesImage2;
		[SceneObject("./ResourcesGroup/ResourcesImage3")]   private Image resourcesImage3;
		[SceneObject("./BorderGroup/Border_Empty")]	    	private Image normalBorder;
		[SceneObject("./BorderGroup/Border_Brkoen")]		private Image brokenBorder;
		[SceneObject("./Back")]								private Transform back;
        [SceneObject("./BorderGroup")]                      private Transform borderGroup;
		/// <summary>
		/// Tracks the discover timeline started by the latest SetResources until one of the
		/// RemoveResourceGlow methods drops it. SetVisible hides or restarts it.
		/// </summary>
		private PlayableDirectorHelper resourceGlowTimeline = null;
		/// <summary>
		/// Returns the first active resource image. If none of the three is active, it still
		/// returns resourcesImage3.
		/// </summary>
		private Image currentResourceImage 
		{ 
			get 
			{
				if (resourcesImage1.GetActiveSelf())
					return resourcesImage1;
				else if (resourcesImage2.GetActiveSelf())
					return resourcesImage2;
				else
					return resourcesImage3;
			} 
		}
		
		/***********************************
		 *			   Field
		 ***********************************/

		private BackState backState;

		/// <summary>
		/// Cached so that SetGlowState can skip redundant selector calls unless forced.
		/// </summary>
		private GlowState glowState;

		private ArrowState arrowState;

		private RecommendationState recommendationState;

		// State Selector
		private StateSelector_V3 stateSelector;

		// Arrow State Selector
		private StateSelector_V3 arrowStateSelector;

		// Rarity Border State Selector
		private StateSelector_V3 rarityStateSelector;

		// Damage Text
		private Text damageText;

		/***********************************
		 *			    Back
		 ***********************************/

        private bool isBroken;
		/// <summary>
		/// Together with isPresented, lets SetResources skip replaying effects when the same count
		/// is already on screen.
		/// </summary>
		private int shardCount;
		private bool isPresented = false;

        // 깨진 슬롯인지
        public bool IsBroken
        {
            get { return isBroken; }
        }

		// 현재 보유중인 자원수
		//---------------------------------------------------------------------
		public int ShardCount
		{
			get
			{
				return shardCount;
			}
		}
		//---------------------------------------------------------------------

		private PlayableDirectorHelper loot = null;
		/// <summary>
		/// Created once on the first SetResources and reused afterwards. Only its sprite is
		/// refreshed on later calls.
		/// </summary>
		private PlayableDirectorHelper resourceGlow;
		//---------------------------------------------------------------------


		public bool HasCharacter { get { return this.Character != null; } }

		/***********************************
		 *		    Speech bubble
		 ***********************************/
		private int defaultSortingOrder = 5;

		/// <summary>
		/// True between ShowSpeechBubble scheduling a line and Speak running it. While it is true,
		/// new requests are dropped.
		/// </summary>
		private bool isSpeakingInQueue = false;
		private Sequence speakingSequence = null;
		private SpeechBubble speechBubble;
		private GameObject speechBubbleHolder;


		/// <summary>
		/// The tiny scale shrinks the holder's UI-unit canvas down to world size above the slot.
		/// </summary>
		private Vector3 speechBubbleHolderScale = new Vector3(0.010f, 0.012f, 0.010f);
		private Vector3 speechBubbleHolderRotation = new Vector3(-46f, -30f, 28f);
		private Vector3 speechBubbleLeftPosition = new Vector3(-115f, 145f);
		/// <summary>
		/// The left and right offsets are chosen by lane in InitializeSpeechBubble.
		/// </summary>
		private Vector3 speechBubbleRightPosition = new Vector3(115f, 145f);

		/// <summary>
		/// Maps a (lane delta, line delta) pair to an arrow. Steps of 1 and 2 in the same direction
		/// share an arrow: (2, -2) and (1, -1) both give Arrow_RU. Pairs not listed, such as (1,
		/// 2), fall back to NoArrow in SetArrowState.
		/// </summary>
		private readonly Dictionary<int, int, ArrowState> arrowEnumDictionary = new Dictionary<int, int, ArrowState>()
		{
			{ -1,	-1, ArrowState.Arrow_LU},
			{ 0,	-1, ArrowState.Arrow_U},
			{ 1,	-1, ArrowState.Arrow_RU},
			{ -1,	0,  ArrowState.Arrow_L},
			{ 0,	0,	ArrowState.NoArrow},
			{ 1,	0,  ArrowState.Arrow_R},
			{ -1,	1,  ArrowState.Arrow_LD},
			{ 0,	1,  ArrowState.Arrow_D},
			{ 1,	1,  ArrowState.Arrow_RD},
			{ -2,   -2, ArrowState.Arrow_LU},
			{ 0,    -2, ArrowState.Arrow_U},
			{ 2,    -2, ArrowState.Arrow_RU},
			{ -2,   0,  ArrowState.Arrow_L},
			{ 0,    0,	ArrowState.NoArrow},
			{ 2,    0,  ArrowState.Arrow_R},
			{ -2,   2,  ArrowState.Arrow_LD},
			{ 0,    2,  ArrowState.Arrow_D},
			{ 2,    2,  ArrowState.Arrow_RD}
		};

		/// <summary>
		/// Set true by Speak. It goes false when the disappearance callback fires or when
		/// ForceSpeakEnd runs.
		/// </summary>
		public bool IsSpeaking { get; private set; }

		private static readonly string BORDER_RADAR_NAME = "Prefabs/FX/Fx_Duel_BorderRader";
		private static readonly string SLOT_RADAR_NAME = "Prefabs/FX/Fx_Duel_SlotRader";
		/// <summary>
		/// Appended for the opponent, giving for example the border radar path followed by
		/// "_Invert".
		/// </summary>
		private static readonly string INVERT_NAME = "_Invert";


		/***********************************
		 *			  Method
		 ***********************************/
		#region Unity MB

		private void Awake()
        {
            // Paired with the unregister call in OnDestroy.
            GameSystem.RegisterObject(this);
        }

        private void OnDestroy()
        {
            GameSystem.UnregisterObject(this);
        }

		#endregion

		/// <summary>
		/// Computes coordinates, resets the glow and arrow caches, and fetches the selectors and
		/// damage text. The back state and owner are reset only when no character occupies the
		/// slot.
		/// </summary>
		public void Initialize(int index, PlayerNo myPlayerNo, BattlefieldType type)
		{
			// Caches the slot's starting local height so later code can read it back as YPosition.
			YPosition = transform.localPosition.y;

			if (type == BattlefieldType.Elimination)
			{
				InitializeEliminationIndex(index);
			}
			else
			{
				// Blitz boards mirror rows with BlitzRow instead of Row.
				InitializeIndex(index, myPlayerNo, (type == BattlefieldType.Blitz));
			}

			IsVisible = true;
			glowState = GlowState.NoGlow;
			arrowState = ArrowState.NoArrow;

			if (Character == null)
			{
				backState = BackState.Nautral;
				PlayerNo = PlayerNo.Neutral;
			}

			this.stateSelector = this.gameObject.GetComponent<StateSelector_V3>();
			this.damageText = this.gameObject.FindChild<Text>("DamageText");

			this.arrowStateSelector = this.gameObject.FindChildByName("ArrowGroup").GetComponent<StateSelector_V3>();
			this.rarityStateSelector = this.gameObject.FindChildByName("Border_Character").GetComponent<StateSelector_V3>();
			
			// 말풍선 초기화
			InitializeHolder();
		}

		/// <summary>
		/// The index follows on-screen layout order. For a player other than Player1 the logical
		/// Row is mirrored, while PresentationRow keeps the layout row. With 4 columns and 5 rows,
		/// index 6 gives Column 2 and PresentationRow 1; Row is 1 for Player1, otherwise 5 - 1 - 1
		/// = 3.
		/// </summary>
		private void InitializeIndex(int index, PlayerNo myPlayerNo, bool isSlotMode)
		{
			Column = index % EvtaRel.Duel.Battlefield.Column;
			if (myPlayerNo == PlayerNo.Player1)
				Row = index / EvtaRel.Duel.Battlefield.Column;
			else
			{
				int RowValue;
				if (isSlotMode == false)
					RowValue = EvtaRel.Duel.Battlefield.Row;
				else
					RowValue = EvtaRel.Duel.Battlefield.BlitzRow;

				Row = RowValue - 1 - (index / EvtaRel.Duel.Battlefield.Column);
			}

			PresentationColumn = index % EvtaRel.Duel.Battlefield.Column;
			PresentationRow = index / EvtaRel.Duel.Battlefield.Column;

			// Built from the logical Row, so for the mirrored side it differs from the index.
			// Continuing the example, the result is 3 * 4 + 2 = 14 instead of 6.
			SlotEnum = (SlotEnum)(Row * EvtaRel.Duel.Battlefield.Column + Column);
		}

		/// <summary>
		/// Elimination boards are laid out column by column and are never mirrored. With an
		/// EliminationRow of 3, index 7 gives Column 2, Row 1 and SlotEnum 2 * 3 + 1 = 7, which
		/// equals the index.
		/// </summary>
		private void InitializeEliminationIndex(int index)
		{
			YPosition = transform.localPosition.y;
			// For a non-negative index this floor equals integer division.
			Column = (int)Math.Floor((float)index / EvtaRel.Duel.Battlefield.EliminationRow); 
			Row = index % EvtaRel.Duel.Battlefield.EliminationRow;
			PresentationColumn = Column;
			PresentationRow = Row;
			SlotEnum = (SlotEnum)(Column * EvtaRel.Duel.Battlefield.EliminationRow + Row);

			IsVisible = true;
		}

		// 보이지 않기
		//-----------------------------------------------------------------------------
		public void SetVisible(bool enable)
		{
			// Child effects and timelines are destroyed on both show and hide. Every other child
			// is only toggled.
			foreach (Transform child in transform)
			{
				if (child.GetComponent<EffectController>())
				{
					EffectTool.Destroy(child.gameObject);
				}
				else if (child.GetComponent<PlayableDirectorHelper>())
				{
					DirectorTool.Destroy(child.gameObject); 
				}
				else
				{
					child.SetActive(enable);
				}
			}

			// 아이템 생성 연출 이외에 다른 타이밍 처리
			if (resourceGlowTimeline != null)
			{
				// Resets before replaying, so showing the slot restarts the discover timeline from
				// its beginning.
				resourceGlowTimeline.SetActive(enable);
				resourceGlowTimeline.Reset();

				if (enable)
				{
					resourceGlowTimeline.Play();
				}
			}

			if (loot != null)
			{
				float duration = PresentationTimingConstants.BattlefieldAppearDuration;
				CanvasGroup canvasGroup = loot.GetOrAddComponent<CanvasGroup>();
				// Loot is faded over the battlefield appear duration instead of being toggled, and
				// gets a CanvasGroup if it lacks one.
				Holder.Add(canvasGroup.DOFade(enable ? 1f : 0f, duration));
			}
			// SetBackState and SetBroken read this flag, so it must reflect the final visibility.
			IsVisible = enable;
		}

		public bool IsBackState(BackState bState)
		{
			return backState == bState;
		}

		// 백스테이트 설정
		private void SetBackState(PlayerNo pNo, BackState bState)
		{
			// With the same state, the method returns before PlayerNo is assigned, so a change of
			// owner alone keeps the old PlayerNo.
			if (backState == bState)
				return;

			this.PlayerNo = pNo;

			// 설정과 값 업데이트
			backState = bState;

			// The state and owner are recorded while hidden, but the selector is only updated when
			// visible.
			if (!IsVisible)
				return;

			stateSelector.Set(bState.ToString());
		}

        /// <summary>
        /// Does nothing at all while hidden, not even storing isBroken. Breaking writes backState
        /// directly and keeps PlayerNo. Repairing goes through DetermineBackState, which always
        /// applies because the cached state is Broken. MyPlayer is only read when repairing an
        /// occupied slot.
        /// </summary>
        public void SetBroken(PlayerNo MyPlayer, bool value)
        {
            if (!IsVisible)
                return;

            isBroken = value;

			if (value)
            {
                backState = BackState.Broken;
                stateSelector.Set(backState.ToString());

				SoundModule soundModule = GameSystem.FindModule<SoundModule>();
				// The destroy sound plays on a lane derived from the slot's world position.
				MusicLane lane = SoundModule.CalculateLaneByPosition(transform.position);
				soundModule.PlaySoundByLaneAndForget("Bf_Combat_Slot_Destroy", lane);
			}
			else
            {
                if(Character != null)
                    DetermineBackState(Character.Card.Owner, Character.Card.Owner == MyPlayer);
                else
                    DetermineBackState(PlayerNo.Neutral);
            }
        }

        /// <summary>
        /// Skips everything when this count is already presented. Otherwise it shows "+count", sets
        /// the gem selector to the count's text (for example "3"), ends the previous discover
        /// timeline and starts a new one at the slot's position. The Resources back state is
        /// skipped when the spike is broken.
        /// </summary>
        public void SetResources(int count, bool isSpikeBroken)
		{
            if(isPresented && shardCount == count)
            {
				shardCount = count;
				return;
            }

			if(!isSpikeBroken)
				stateSelector.Set(BackState.Resources.ToString());
            
            GameObject core = gameObject.FindChildByName("ResourcesGroup");
			Text resourceText = core.FindChildByName<Text>("ResourcesText");
			resourceText.CheckDefaultFont().text = "+" + count;
	        StateSelector_V3 gem = core.GetComponent<StateSelector_V3>();
			gem.Set(count.ToString());

            if(resourceGlow == null)
            {
                resourceGlow = DirectorTool.PlayOnce("Prefabs/FX/Fx_Duel_SlotResource_Glow", currentResourceImage.transform, null, null, true);
            }

            resourceGlow.GetComponent<Image>().sprite = currentResourceImage.sprite;
            // Releases the previous discover timeline before the new one is stored, so only one is
            // tracked at a time.
            RemoveResourceGlow();         
            //슬롯에 리소스가 챠는 타이밍의 연출 진행
            resourceGlowTimeline = DirectorTool.PlayOnce("Prefabs/FX/Fx_Duel_SlotResource_Discover");

			resourceGlowTimeline.transform.position = this.transform.position;
          
            // On low quality the timeline is deactivated instead of destroyed. A later
            // RemoveResourceGlow then destroys it if it is still incomplete.
            if (GraphicsConfig.BelowNormalQuality)
                resourceGlowTimeline.gameObject.SetActive(false);

            isPresented = true;
			shardCount = count;
		}

        /// <summary>
        /// An incomplete active timeline is played on, an incomplete inactive one is destroyed, and
        /// a complete one is left alone. In every case the reference is dropped.
        /// </summary>
        private void RemoveResourceGlow()
        {
            if (resourceGlowTimeline == null)
                return;

            bool isComplete = resourceGlowTimeline.IsComplete();
            bool isActive = resourceGlowTimeline.GetActiveSelf();

            if(isComplete == false)
            {
                if(isActive)
                    resourceGlowTimeline.Play();
                else
                    DirectorTool.Destroy(resourceGlowTimeline.gameObject);
            }            
            
            resourceGlowTimeline = null;
        }

        /// <summary>
        /// Unlike RemoveResourceGlow, this destroys any incomplete timeline whether or not it is
        /// active.
        /// </summary>
        private void RemoveResourceGlowImmediately()
        {
            if (resourceGlowTimeline == null)
                return;
                                                                                        
            if (resourceGlowTimeline.IsComplete() == false)
                DirectorTool.Destroy(resourceGlowTimeline.gameObject);
                        
            resourceGlowTimeline = null;
        }

		/// <summary>
		/// 발표연출 처리중 부서진 자원 슬롯의 경우 처리
		/// </summary>
		public void ConsumeResources(bool isSpikeBroken)
        {
            RemoveResources(isSpikeBroken);
        }

		/// <summary>
		/// Returns to Nautral only for an empty slot whose spike is intact. shardCount is kept, but
		/// clearing isPresented makes the next SetResources replay even with the same count.
		/// </summary>
		public void RemoveResources(bool isSpikeBroken)
        {
            if (Character == null && !isSpikeBroken)
                stateSelector.Set(BackState.Nautral.ToString());

            RemoveResourceGlow();

            isPresented = false;
        }

        /// <summary>
        /// Cuts the glow immediately instead of letting it finish, then plays a break effect.
        /// </summary>
        public void DestroyResources(bool isSpikeBroken)
        {
            if (Character == null && !isSpikeBroken)
                stateSelector.Set(BackState.Nautral.ToString());

            RemoveResourceGlowImmediately();

			EffectTool.PlayOnce("Prefabs/FX/Fx_Duel_SlotResource_Break", transform, true, 
				delegate(GameObject effect) {
					// Moving the effect under Root takes it out of the slot's children, so
					// SetVisible's child sweep won't destroy it.
					Transform holder = GameObjectEx.Find<Transform>("Root");
					effect.transform.SetParent(holder);
				});

            isPresented = false;
        }

		//---------------------------------------------------------------------
		public void SetLoot(string lootId, int lootItemCount)
		{
			// 1회만 쓰이고 사라질 딜라이어블 이펙트
			if (loot != null)
				GameObject.Destroy(loot.gameObject);

			// Replaces any previous loot effect. The new one is spawned at the slot's position,
			// parented to the character layer and turned to face the camera. Its completion
			// callback destroys whatever loot refers to at that time and clears the field.
			Transform characterLayer = GameObjectEx.Find<Transform>("Root/Battlefield/CharacterLayer");

			loot = DirectorTool.PlayOnce("Prefabs/FX/Fx_Duel_Happyholiday_PresentBox", transform.position, Quaternion.identity, null, () =>
			{
				GameObject.Destroy(loot.gameObject);
				loot = null;
			});

			loot.transform.SetParent(characterLayer);

			Camera cam = GameObjectEx.Find<Camera>("GameCamera");
			Image image = loot.transform.FindChildByName<Image>("Image");
			Vector2 imageSize = image.rectTransform.GetWorldSize();

			Vector2 slotVector2 = GetSize();
			
			Transform rot = loot.transform.FindChildByName("Rot");
			// Looking along the camera's forward with the camera's up axis makes Rot face the same
			// way the camera does.
			rot.LookAt(rot.position + cam.transform.forward, cam.transform.up);

			// The offsets are applied in Rot's local space. An image 2 units tall moves it up 1
			// and forward 0.2. A slot size of (1.6, 1.0) then adds 0.08 on x and -0.2 on z.
			rot.Translate(0f, imageSize.y * 0.5f, imageSize.y / 10.0f);
			rot.transform.Translate(new Vector3(slotVector2.x / 20f, 0, -slotVector2.y / 5f));
		}

		/// <summary>
		/// The burst is spawned at Rot's pose and parented to loot's parent, so it outlives loot.
		/// loot.Play runs the timeline whose completion callback from SetLoot destroys it.
		/// </summary>
		public void RemoveLoot(string lootId, int lootItemCount)
		{
			// 획득 연출이 끝났을 때 터지는 이펙트
			if (loot != null)
			{
				Transform rot = loot.transform.FindChildByName("Rot");
				GameObject lootBurstVFX = EffectTool.PlayOnce("Prefabs/FX/Fx_Duel_Happyholiday_PresentBox_Glow", rot.position, rot.rotation);
				lootBurstVFX.transform.SetParent(loot.transform.parent);

				loot.Play();
			}
		}
		//---------------------------------------------------------------------

		// 상대의 카드가 소환될 때 내슬롯이 변경되어야함
		public void SetCannotTargetWhenRecruit(bool isMyTeam, bool force = false)
		{
			// A recruit puts the slot into one of the two can't-target glows, depending on the
			// team.
			SetGlowState(isMyTeam ? GlowState.CanNotTarget_MyTeam : GlowState.CanNotTarget, force);
		}

		// 슬롯의 글로우 상태 변경
		public void SetGlowState(GlowState gState, bool force = false)
		{
			// force re-applies the selector even when the glow is unchanged. Switching to NoGlow
			// also hides the occupant's combat info and clears the arrow.
			if (glowState == gState && !force)
				return;
			glowState = gState;

            stateSelector.Set(gState.ToString());

			if (glowState == GlowState.NoGlow)
			{
                if (Character != null)
                    Character.DisableCombatInfo();

                SetArrowState(ArrowState.NoArrow);

            }
		}

		// 슬롯의 화살표 상태 변경
		public void SetArrowState(ArrowState aState)
		{
			// Cached for the same reason as the glow state.
			if (arrowState == aState)
				return;
			arrowState = aState;

			arrowStateSelector.Set(aState.ToString());
		}

		public void SetRarityState(CardRarity rarity)
		{
			// Not cached, so every call reaches the selector.
			rarityStateSelector.Set(rarity.ToString());
		}

		// 추천 상태 설정
		public void SetRecommendationState(RecommendationState rState)
		{
			// Shares stateSelector with the back and glow states, so the last of these set is the
			// one shown.
			if (recommendationState == rState)
				return;
			recommendationState = rState;
			stateSelector.Set(rState.ToString());
		}
		//---------------------------------------------------------------------

		public void SetRecomendDamage(int damage)
		{
			damageText.CheckDefaultFont().text = damage.ToString();
		}

		// 양슬롯의 좌표 차이를 이용해 화살표 상태 설정
		public void SetArrowState(SlotEnum centerSlotEnum, SlotEnum targetSlotEnum, bool myPlayerNoIsOne)
		{
			int lane = targetSlotEnum.GetLane() - centerSlotEnum.GetLane();
			int line = targetSlotEnum.GetLine() - centerSlotEnum.GetLine();


			// 1P 기준
			if (myPlayerNoIsOne == false)
				line *= -1;

			// Offsets missing from the table clear the arrow.
			if (arrowEnumDictionary.Contains(lane, line))
			{
				ArrowState artweenum;
				arrowEnumDictionary.TryGetValue(lane, line, out artweenum);
				SetArrowState(artweenum);
			}
			else
			{
				SetArrowState(ArrowState.NoArrow);
			}
		}
		/***********************************
		 *		    Calculation
		 ***********************************/

		public bool IsState(BackState backState) { return this.backState == backState; }
		/// <summary>
		/// These overloads compare against the cached fields, so they can read true even when the
		/// visual wasn't applied while hidden.
		/// </summary>
		public bool IsState(GlowState glowState) { return this.glowState == glowState; }
		public bool IsState(ArrowState arrowState) { return this.arrowState == arrowState; }

		// 상황에 따른 자신의 Backstate 결정
		//---------------------------------------------------------------------
		public void DetermineBackState(PlayerNo playerNo, bool isMine = false, bool isMatched = false)
		{
			// Unoccupied always maps to a single state, and isMine and isMatched matter only for
			// the two players. Because SetBackState returns early on an unchanged state, a
			// repeated call does not update the owner.
			switch (playerNo)
			{
				case PlayerNo.Neutral:
					SetBackState(playerNo, BackState.Nautral);
					break;

				case PlayerNo.Unoccupied:
					SetBackState(playerNo, BackState.Unoccupied_Single);
					break;

				case PlayerNo.Player1:
				case PlayerNo.Player2:
					if (isMatched)
						SetBackState(playerNo, isMine ? BackState.My_Match : BackState.Oppo_Match);
					else
						SetBackState(playerNo, isMine ? BackState.My_Single : BackState.Oppo_Single);
					break;

				default:
					// An unknown player number leaves the state untouched.
					Debug.LogError("알 수 없는 PlayerNo입니다.");
					break;
			}
		}
		//---------------------------------------------------------------------
		// 자원획득 했을때 레이더 표시 처리
		//---------------------------------------------------------------------
		public void ShowRadar(bool isMine, int resource)
		{
			// Spawns a border radar and a slot radar under back, tinted for the side and using the
			// slot's current broken or normal border sprite. It returns early if either fails to
			// spawn. A resource message carrying this slot and the count is dispatched after
			// ShowResourceDelay.
			BattlefieldRadarPresentationData radar = PresentationDataRepository.Data.BattlefieldRadar;
			float showResourceDelay = radar.ShowResourceDelay;

			PlayableDirectorHelper borderRadar = DirectorTool.PlayOnce(BORDER_RADAR_NAME + (isMine ? string.Empty : INVERT_NAME), back);
			if (borderRadar == null)
				return;

			PlayableDirectorHelper slotRadar = DirectorTool.PlayOnce(SLOT_RADAR_NAME + (isMine ? string.Empty : INVERT_NAME), back);
			if (slotRadar == null)
				return;

			int siblingIndex = borderGroup.GetSiblingIndex();
			borderRadar.transform.SetSiblingIndex(siblingIndex + 1);
			// Setting the border radar first and the slot radar second leaves the border radar
			// after the slot radar, so it draws above it.
			slotRadar.transform.SetSiblingIndex(siblingIndex);

			Image borderRadarImage = borderRadar.GetComponent<Image>();
			Image slotRadarImage = slotRadar.GetComponent<Image>();

			if (isBroken)
				borderRadarImage.sprite = brokenBorder.sprite;
			else
				borderRadarImage.sprite = normalBorder.sprite;

			Color myRadarColor = radar.MyColor;
			Color opponentRadarColor = radar.OpponentColor;

			borderRadarImage.color = isMine ? myRadarColor : opponentRadarColor;
			slotRadarImage.color = isMine ? myRadarColor : opponentRadarColor;

			var message = new BattlefieldModule.SetResourceMessage();
			message.Slot = this;
			message.Resource = resource;

			message.DelayedDispatch(showResourceDelay);

			borderRadar.Play();
			slotRadar.Play();
		}

		/***********************************
		 *		    Speech bubble
		 ***********************************/

		private void InitializeHolder()
		{
			// The holder is created only once, but each call re-parents it and resets its local
			// transform.
			if(this.speechBubbleHolder == null)
				this.speechBubbleHolder = new GameObject("SpeechBubbleHolder");

			this.speechBubbleHolder.GetOrAddComponent<RectTransform>();

			// set position
			this.speechBubbleHolder.transform.SetParent(this.gameObject.transform);
			this.speechBubbleHolder.transform.localPosition = Vector3.zero;
			this.speechBubbleHolder.transform.localScale = speechBubbleHolderScale;
			this.speechBubbleHolder.transform.localRotation = Quaternion.Euler(speechBubbleHolderRotation);

			// canvas
			Canvas speechBubbleCanvas = this.speechBubbleHolder.GetOrAddComponent<Canvas>();
			// Overriding sorting lets the bubble draw at its own order regardless of the canvases
			// above it.
			speechBubbleCanvas.overrideSorting = true;
			speechBubbleCanvas.sortingOrder = this.defaultSortingOrder;
		}

		/// <summary>
		/// Loads and instantiates the bubble prefab on first use only. Lanes 0 and 1 place it on
		/// the right offset, higher lanes on the left. It stays hidden until Speak shows it.
		/// </summary>
		private void InitializeSpeechBubble()
		{
			if (this.speechBubble == null)
			{
				SpeechBubble loadSpeechBubble = BundleResources.Load<SpeechBubble>("Prefabs/Cutscene/SpeechBubble");
				this.speechBubble = Instantiate<SpeechBubble>(loadSpeechBubble);
			}

			// set position
			if (SlotEnum.GetLane() <= 1)
			{
				this.speechBubble.transform.localPosition = this.speechBubbleRightPosition;
			}
			else
			{
				this.speechBubble.transform.localPosition = this.speechBubbleLeftPosition;
			}

			this.speechBubble.gameObject.SetActive(false);
		}

		/// <summary>
		/// Drops the request while another line is queued or when the text is empty. Otherwise it
		/// builds a sequence that calls Speak and, when Duration is positive, later calls SpeakEnd
		/// after Duration + 0.8 seconds (2.8 for a duration of 2). A zero duration leaves the
		/// bubble up until SpeakEnd or ForceSpeakEnd runs.
		/// </summary>
		public void ShowSpeechBubble(string Speech, float Duration, SpeechBubbleType BubbleType)
		{
			InitializeSpeechBubble();

			if (this.isSpeakingInQueue == true)
				return;

			string word = Speech;
			float delay = 0f;

			if (word.IsNullOrEmpty())
				return;

			this.isSpeakingInQueue = true;
			Sequence speakingSequence = DOTween.Sequence();
			speakingSequence.AppendDelayedCallback(
				delay
				, delegate 
				{ 
					this.Speak(word, BubbleType); 
				}
			);

			if (Duration > 0f)
			{
				speakingSequence.AppendDelayedCallback(
					Duration + 0.8f + delay
					, delegate { this.SpeakEnd(); }
				);
			}

			// 말하고 있는 와중에 말을 시작하면 바로 종료 후 1프레임 대기 후 Speak
			if (IsSpeaking)
			{
				// ForceSpeakEnd kills the old sequence through the field. That is why the new
				// local sequence is stored only afterwards; storing it first would kill it. The
				// added delay lets the old bubble shrink away first.
				ForceSpeakEnd();
				speakingSequence.SetDelay(CutsceneDataRepository.PresentationData.SpeechBubbleScaleDuration + 0.05f);
			}

			this.speakingSequence = speakingSequence;
		}

		/// <summary>
		/// Clears the queued flag and moves the bubble under the holder. Passing false keeps the
		/// local position chosen in InitializeSpeechBubble. The bubble's icon text is the
		/// occupant's card name, or empty when the slot has no character.
		/// </summary>
		private void Speak(string word, SpeechBubbleType speechBubbleType = SpeechBubbleType.Shout, int? overrideSortingOrder = null)
		{
			IsSpeaking = true;
			isSpeakingInQueue = false;

			this.speechBubble.transform.SetParent(this.speechBubbleHolder.transform, false);
			Canvas speechBubbleCanvas = this.speechBubbleHolder.GetComponent<Canvas>();
			speechBubbleCanvas.sortingOrder = overrideSortingOrder ?? this.defaultSortingOrder;

			// 아이콘
			string slotIconString = string.Empty;
			if (Character != null)
			{
				slotIconString = Character.Card.Name;

			}

			this.speechBubble.gameObject.SetActive(true);
			this.speechBubble.Initialize(speechBubbleType, slotIconString, word, this.speechBubbleHolder, 0.02f);
			this.speechBubble.PlayAppearanceWithoutLockCutsceneController(true);
		}

		/// <summary>
		/// Does nothing unless a line is showing and the holder still exists. IsSpeaking turns
		/// false only when the disappearance finishes.
		/// </summary>
		public void SpeakEnd()
		{
			if (!this.IsSpeaking)
				return;

			if (this.speechBubbleHolder.IsDestroyed())
				return;
			Canvas speechBubbleCanvas = this.speechBubbleHolder.GetComponent<Canvas>();
			speechBubbleCanvas.sortingOrder = this.defaultSortingOrder;
			this.speechBubble.PlayDisappearance(false, () => {
					this.speechBubble.gameObject.SetActive(false);
					this.IsSpeaking = false;
			});
		}

		/// <summary>
		/// Starts the disappearance, kills any pending sequence and clears IsSpeaking at once, so
		/// the caller can schedule a new line immediately.
		/// </summary>
		private void ForceSpeakEnd()
		{
			SpeakEnd();
			if(speakingSequence != null)
			{
				speakingSequence.Kill();
				speakingSequence = null;
			}
			this.IsSpeaking = false;
		}

		/***********************************
		 *		     Operator
		 ***********************************/

		public static Vector2 GetSize()
		{
			// Loads the slot sprite on every call and returns its bounds size in world units.
			Sprite SlotImage = BundleResources.Load<Sprite>("Images/Battlefield/Slot_Fill");
			return SlotImage.bounds.size;
		}

		/// <summary>
		/// Sets both sides and tolerates null on either. Neither object's previous link is cleared.
		/// </summary>
		public static void Link(Slot slot, Character character)
		{
			if (slot != null)
				slot.Character = character;

			if (character != null)
				character.Slot = slot;
		}

		/// <summary>
		/// Clears both sides whether or not they were linked to each other.
		/// </summary>
		public static void Unlink(Slot slot, Character character)
		{
			if (slot != null)
				slot.Character = null;

			if (character != null)
				character.Slot = null;
		}

		/// <summary>
		/// Same two-way pattern as the Character overloads, for a Notice.
		/// </summary>
		public static void Link(Slot slot, Notice notice)
		{
			if (slot != null)
				slot.Notice = notice;

			if (notice != null)
				notice.Slot = slot;
		}

		public static void Unlink(Slot slot, Notice notice)
		{
			if (slot != null)
				slot.Notice = null;

			if (notice != null)
				notice.Slot = null;
		}
		/***********************************
		 *			 Property
		 ***********************************/

		public PlayerNo PlayerNo { get; private set; }

		/// <summary>
		/// Derived from SlotEnum, so it is the logical index, which is mirrored for Player2, not
		/// the layout index.
		/// </summary>
		public int Index { get { return SlotEnum.GetIndex(); } }

		public SlotEnum SlotEnum { get; private set; }

		public bool IsVisible { get; private set; }

		public bool ReadyForSweep { get; set; }

		public int Column { get; private set; }

		public int Row { get; private set; }

		public Character Character { get; set; }

		public Notice Notice { get; set; }

		/// <summary>
		/// Captured in Initialize from the starting local height.
		/// </summary>
		public float YPosition { get; private set; }

		public Transform Back { get { return back; } }

		/// <summary>
		/// Layout coordinates. They differ from Column and Row only where InitializeIndex mirrors
		/// the row.
		/// </summary>
		public int PresentationColumn { get; private set; }

		public int PresentationRow { get; private set; }


	}

}
