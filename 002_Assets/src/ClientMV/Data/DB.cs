/*
 * Planning-data repositories are built in two phases. PreAssetBundleInit clears IsInitialized and
 * builds only the constants and localization data. PostAssetBundleInit then builds every other
 * repository in the listed sequence and raises IsInitialized at the end. Each Create method is a
 * static partial method whose body, in its own part of the class, assigns a fresh instance to a
 * property with a private setter. Callers can therefore read the data, but only this class can
 * replace it. A rebuild swaps in new instances, and references captured earlier keep pointing at
 * the old data.
 */
namespace ClientMV.Data
{
	// 기획 데이터 저장소들. 저장소마다 DB.<저장소 이름>.cs 에 속성과 생성 함수가 있습니다.
	public static partial class DB
	{
		/// <summary>
		/// This is true only after PostAssetBundleInit reaches its last line, and
		/// PreAssetBundleInit clears it again. If any creator throws partway through, it stays
		/// false even though some properties already hold new instances.
		/// </summary>
		public static bool IsInitialized { get; private set; }

		// 앱에 포함된 번들만으로 만들 수 있는 데이터
		public static void PreAssetBundleInit()
		{
			// It is cleared first so that code polling IsInitialized does not treat the previous
			// repositories as current while the data is rebuilt.
			IsInitialized = false;
			// PostAssetBundleInit does not call these two creators, so the constants and
			// localization data survive a rebuild that runs only the second phase.
			CreateCommonConstants();
			CreateLocalizationDataRepository();
		}

		// 나머지 번들을 받은 뒤에 만드는 데이터
		public static void PostAssetBundleInit()
		{
			// Creators run one after another in exactly this sequence. A repository whose
			// constructor reads another DB property must come after that property's creator;
			// otherwise it sees null, or the previous instance on a rebuild. This method does not
			// clear IsInitialized itself, so calling it again without PreAssetBundleInit leaves
			// the flag true while the data is replaced.
			CreateCardDataRepository();
			CreateTriggerDataRepository();
			CreateSynergyDataRepository();
			CreateSynergyIconDataRepository();
			CreateLeaderDataRepository();
			CreateLeaderSpeechDataRepository();
			CreatePresentationDataRepository();
			CreateAIDataRepository();
			CreateAdvancedArenaDataRepository();
			CreateAllOutAttackFormationRepository();
			CreateAllOutAttackSequenceDataRepository();
			CreateBattleConfigDataRepository();
			CreateBlitzArenaDataRepository();
			CreateBlitzChallengeDataRepository();
			CreateBlitzModeDataRepository();
			CreateBlitzPVPTierDataRepository();
			CreateBlitzTrialDataManager();
			CreateBlitzTriggerDataRepository();
			CreateCampaignStageDataManager();
			CreateCardLevelEnhanceDataRepository();
			CreateCardRarityDataRepository();
			CreateCardLevelUpRepository();
			CreateCardRenewalDataRepository();
			CreateCensoredWordDataRepository();
			CreateCollectionDataRepository();
			CreateCompetitiveArenaDataRepository();
			CreateCutsceneDataRepository();
			CreateDuelPVPTierDataRepository();
			CreateDuelSceneParameterDataRepository();
			CreateEliminationTierDataRepository();
			CreateEventModeDataRepository();
			CreateEventQuestDataRepository();
			CreateGuildDataRepository();
			CreateInfinityModeDataRepository();
			CreateInitialDeckDataRepository();
			CreateKeyArtDataRepository();
			CreateMissionObjectiveDataRepository();
			CreateMissionTargetDataRepository();
			CreateNameRegexDataRepository();
			CreateOriginalStoryDataManager();
			CreateOperationDataManager();
			CreatePVPBattleRuleLaboratoryDataRepository();
			CreatePVPMainRuleLaboratoryDataRepository();
			CreateRandomBoxDataRepository();
			CreateRewardDataRepository();
			CreateShopItemDataRepository();
			CreateShopDataRepository();
			CreateSpecialMissionDataManager();
			CreateSubObjectiveDataRepository();
			CreateSubQuestDataRepository();
			CreateSubscriptionDataRepository();
			CreateTipSentenceDataRepository();
			CreateTitleDataRepository();
			// This also backs CosmicFragmentDropRatioDataRepository, which returns this same
			// instance rather than building its own.
			CreateTurnByCosmicFragmentDataRepository();
			CreateServerContantsRepository();
			CreateTutorialDataRepository();
			CreateUITutorialDataRepository();
			CreateTurnTime();
			CreateQuickExitButtonOptionRepository();
			CreateYoutubeDataRepository();
			CreateRoguelikeDataRepository();
			CreateNameCandidates();
			// It is set last so that it marks that every creator above returned without throwing.
			IsInitialized = true;
		}

		/// <summary>
		/// These are the creator declarations. Under C# rules, a partial method that has no body in
		/// any part of the class has its calls removed at compile time, so the matching property
		/// would simply stay null.
		/// </summary>
		static partial void CreateCommonConstants();
		static partial void CreateLocalizationDataRepository();
		static partial void CreateCardDataRepository();
		static partial void CreateTriggerDataRepository();
		static partial void CreateSynergyDataRepository();
		static partial void CreateSynergyIconDataRepository();
		static partial void CreateLeaderDataRepository();
		static partial void CreateLeaderSpeechDataRepository();
		static partial void CreatePresentationDataRepository();
		static partial void CreateAIDataRepository();
		static partial void CreateAdvancedArenaDataRepository();
		static partial void CreateAllOutAttackFormationRepository();
		static partial void CreateAllOutAttackSequenceDataRepository();
		static partial void CreateBattleConfigDataRepository();
		static partial void CreateBlitzArenaDataRepository();
		static partial void CreateBlitzChallengeDataRepository();
		static partial void CreateBlitzModeDataRepository();
		static partial void CreateBlitzPVPTierDataRepository();
		static partial void CreateBlitzTrialDataManager();
		static partial void CreateBlitzTriggerDataRepository();
		static partial void CreateCampaignStageDataManager();
		static partial void CreateCardLevelEnhanceDataRepository();
		static partial void CreateCardRarityDataRepository();
		static partial void CreateCardLevelUpRepository();
		static partial void CreateCardRenewalDataRepository();
		static partial void CreateCensoredWordDataRepository();
		static partial void CreateCollectionDataRepository();
		static partial void CreateCompetitiveArenaDataRepository();
		static partial void CreateCutsceneDataRepository();
		static partial void CreateDuelPVPTierDataRepository();
		static partial void CreateDuelSceneParameterDataRepository();
		static partial void CreateEliminationTierDataRepository();
		static partial void CreateEventModeDataRepository();
		static partial void CreateEventQuestDataRepository();
		static partial void CreateGuildDataRepository();
		static partial void CreateInfinityModeDataRepository();
		static partial void CreateInitialDeckDataRepository();
		static partial void CreateMissionObjectiveDataRepository();
		static partial void CreateMissionTargetDataRepository();
		static partial void CreateNameRegexDataRepository();
		static partial void CreateOriginalStoryDataManager();
		static partial void CreatePVPBattleRuleLaboratoryDataRepository();
		static partial void CreatePVPMainRuleLaboratoryDataRepository();
		static partial void CreateRandomBoxDataRepository();
		static partial void CreateRewardDataRepository();
		static partial void CreateShopItemDataRepository();
		static partial void CreateShopDataRepository();
		static partial void CreateSpecialMissionDataManager();
		static partial void CreateSubObjectiveDataRepository();
		static partial void CreateSubQuestDataRepository();
		static partial void CreateSubscriptionDataRepository();
		static partial void CreateTipSentenceDataRepository();
		static partial void CreateTitleDataRepository();
		static partial void CreateTurnByCosmicFragmentDataRepository();
		static partial void CreateServerContantsRepository();
		static partial void CreateTutorialDataRepository();
		static partial void CreateUITutorialDataRepository();
		static partial void CreateTurnTime();
		static partial void CreateQuickExitButtonOptionRepository();
		static partial void CreateOperationDataManager();
		static partial void CreateNameCandidates();
	}
}
