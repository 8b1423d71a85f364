/*
 * Maps a leader's name and a voice kind to speech lines from LeaderSpeechData and to MasterAudio
 * sound groups. Category folds per-screen aliases onto their base kind, Scripts picks that kind's
 * line array, IsAllowed checks the OptionKey template, and GroupName builds the group name from
 * the base kind, so aliases share their base kind's sounds. Lookups go through FindSpeechData,
 * which yields null when the repository, name or entry is missing, and callers see that as an
 * empty list, null, an empty string or -1.
 */
namespace IxmeZa
{
	using System;
	using System.Collections.Generic;
	using DarkTonic.MasterAudio;
	using ClientMV.Data;
	using ClientMV.Sound;
	using Melvezo;

	/// <summary>
	/// 리더 보이스. 대사는 LeaderSpeechData 의 종류별 줄('/'로 나뉜 번역문)이고, 그 n번째 줄의 소리는
	/// 사운드 그룹 "리더이름_종류_n" 입니다 (예: "IronManModel38TonyStark_MatchingScene_0").
	/// </summary>
	public static class VoiceHelper
	{
		public enum VoiceType
		{
			MatchingScene,
			StartOfTurn,
			AttackMove,
			FinishingAttack,
			MatchLoss,
			MatchWin,
			UsingActionCard,
			FirstShard,
			ShardObtainA,
			ShardObtainB,
			ShardObtainC,
			MaximumShards,
			InsufficientShards,
			CardSwitch,
			CatchPhrase,
			General,
			// 화면마다 부르는 다른 이름 (같은 대사 종류)
			SPECIALATTACK02,
			END,
			TURN_WIN,
			TURN_DEFEAT,
			Win,
			Lose,
			Victory,
			Defeat,
			ScoreboardWin,
			ScoreboardLose,
		}

		/// <summary>
		/// Carries enough to replay a chosen line; VoiceType may be an alias, which GroupName folds
		/// back to its base kind.
		/// </summary>
		public class SelectedVoice
		{
			public string LeaderName;
			public VoiceType VoiceType;
			public int VoiceIndex;
		}

		/// <summary>
		/// 다른 이름을 LeaderSpeechData 의 대사 종류로 바꿉니다.
		/// </summary>
		static VoiceType Category(VoiceType type)
		{
			// Base kinds map to themselves through the default case.
			switch (type)
			{
				case VoiceType.SPECIALATTACK02: return VoiceType.AttackMove;
				case VoiceType.END: return VoiceType.FinishingAttack;
				case VoiceType.TURN_WIN:
				case VoiceType.Win:
				case VoiceType.Victory:
				case VoiceType.ScoreboardWin: return VoiceType.MatchWin;
				case VoiceType.TURN_DEFEAT:
				case VoiceType.Lose:
				case VoiceType.Defeat:
				case VoiceType.ScoreboardLose: return VoiceType.MatchLoss;
				default: return type;
			}
		}

		static string[] Scripts(LeaderSpeechData data, VoiceType type)
		{
			if (data == null)
				return null;

			switch (Category(type))
			{
				case VoiceType.MatchingScene: return data.MatchingScene;
				case VoiceType.StartOfTurn: return data.StartOfTurn;
				case VoiceType.AttackMove: return data.AttackMove;
				case VoiceType.FinishingAttack: return data.FinishingAttack;
				case VoiceType.MatchLoss: return data.MatchLoss;
				case VoiceType.MatchWin: return data.MatchWin;
				case VoiceType.UsingActionCard: return data.UsingActionCard;
				case VoiceType.FirstShard: return data.FirstShard;
				case VoiceType.ShardObtainA: return data.ShardObtainA;
				case VoiceType.ShardObtainB: return data.ShardObtainB;
				case VoiceType.ShardObtainC: return data.ShardObtainC;
				case VoiceType.MaximumShards: return data.MaximumShards;
				case VoiceType.InsufficientShards: return data.InsufficientShards;
				case VoiceType.CardSwitch: return data.CardSwitch;
				case VoiceType.CatchPhrase: return data.CatchPhrase;
				// General, and any value outside the enum, reads the General lines.
				default: return data.General;
			}
		}

		/// <summary>
		/// 리더의 대사 템플릿(OptionKey)이 이 종류의 대사를 허락하는지.
		/// </summary>
		static bool IsAllowed(LeaderSpeechData data, VoiceType type)
		{
			// This read has no null check; callers only pass data from FindSpeechData, which is
			// non-null only when the repository exists.
			var templates = DB.LeaderSpeechDataRepository.SpeechAvailabilityTemplates;
			// A missing template key, a missing template table or an unknown key each allow every
			// kind.
			if (data.OptionKey.IsNullOrEmpty() || templates == null || !templates.TryGetValue(data.OptionKey, out var allow))
				return true;

			switch (Category(type))
			{
				case VoiceType.MatchingScene: return allow.AllowMatchingScene;
				case VoiceType.StartOfTurn: return allow.AllowStartOfTurn;
				case VoiceType.AttackMove: return allow.AllowAttackMove;
				case VoiceType.FinishingAttack: return allow.AllowFinishingAttack;
				case VoiceType.MatchLoss: return allow.AllowMatchLoss;
				case VoiceType.MatchWin: return allow.AllowMatchWin;
				case VoiceType.UsingActionCard: return allow.AllowUsingActionCard;
				case VoiceType.FirstShard: return allow.AllowFirstShard;
				case VoiceType.ShardObtainA: return allow.AllowShardObtainA;
				case VoiceType.ShardObtainB: return allow.AllowShardObtainB;
				case VoiceType.ShardObtainC: return allow.AllowShardObtainC;
				case VoiceType.MaximumShards: return allow.AllowMaximumShards;
				case VoiceType.InsufficientShards: return allow.AllowInsufficientShards;
				case VoiceType.CardSwitch: return allow.AllowCardSwitch;
				// CatchPhrase and General have no template flag and are always allowed.
				default: return true;
			}
		}

		static LeaderSpeechData FindSpeechData(string leaderName)
		{
			// A missing repository, table, name or entry gives null.
			var all = DB.LeaderSpeechDataRepository?.LeaderSpeechData;
			if (all == null || leaderName.IsNullOrEmpty())
				return null;

			all.TryGetValue(leaderName, out var data);
			return data;
		}

		static string GroupName(string leaderName, VoiceType type, int index)
		{
			// Uses the enum name of the base kind: leader "A", Win and index 2 give
			// "A_MatchWin_2".
			return $"{leaderName}_{Category(type)}_{index}";
		}

		/// <summary>
		/// 리더의 모든 대사(종류마다 대사 수만큼)의 사운드 그룹 이름들. 대사 데이터가 없으면 빈 목록.
		/// </summary>
		public static List<string> GetVoiceGroupNames(string leaderName)
		{
			var names = new List<string>();
			var data = FindSpeechData(leaderName);
			foreach (VoiceType type in Enum.GetValues(typeof(VoiceType)))
			{
				// Skips aliases so that each base kind's groups are listed once.
				if (Category(type) != type)
					continue;

				var scripts = Scripts(data, type);
				for (int i = 0; scripts != null && i < scripts.Length; ++i)
					names.Add(GroupName(leaderName, type, i));
			}
			return names;
		}

		static int RandomIndex(string[] scripts)
		{
			// The int overload of Range excludes the upper bound, so the result is a valid index,
			// or -1 for null or empty.
			return scripts.IsNullOrEmpty() ? -1 : UnityEngine.Random.Range(0, scripts.Length);
		}

		/// <summary>
		/// 리더의 SelectionVoiceTypes(쉼표로 나눈 종류들)의 모든 대사 가운데 하나를 고릅니다. 없으면 null.
		/// </summary>
		public static SelectedVoice SelectFromVoicePool(string leaderName)
		{
			var data = FindSpeechData(leaderName);
			if (data == null || data.SelectionVoiceTypes.IsNullOrEmpty())
				return null;

			var pool = new List<SelectedVoice>();
			// A kind listed twice adds its lines twice and so weights the draw.
			foreach (var token in data.SelectionVoiceTypes.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
			{
				// Unknown names are skipped; Enum.TryParse is case-sensitive here.
				if (!Enum.TryParse(token.Trim(), out VoiceType type))
					continue;

				var scripts = Scripts(data, type);
				for (int i = 0; scripts != null && i < scripts.Length; ++i)
				{
					pool.Add(new SelectedVoice { LeaderName = leaderName, VoiceType = type, VoiceIndex = i });
				}
			}

			// Each pool entry is equally likely.
			return pool.Count == 0 ? null : pool[UnityEngine.Random.Range(0, pool.Count)];
		}

		public static string GetExactVoiceScript(string leaderName, VoiceType voiceType, int index)
		{
			// Out-of-range or missing lines give an empty string instead of null.
			var scripts = Scripts(FindSpeechData(leaderName), voiceType);
			if (scripts == null || index < 0 || index >= scripts.Length)
				return string.Empty;

			return scripts[index];
		}

		/// <summary>
		/// 대전에서 말할 대사. 이 대전 종류(VoiceOptionData)가 내 쪽/상대 쪽 리더의 보이스를 끄거나 템플릿이 막으면 soundIndex 는 -1 이고 null 을 돌려줍니다.
		/// soundIndex 가 음수이면 임의의 대사를 고릅니다.
		/// </summary>
		public static string GetVoiceScript(string characterName, bool isMyLeaders, VoiceType voiceType, EvtaRel.Duel.DuelType duelType, ref int soundIndex)
		{
			var data = FindSpeechData(characterName);
			var options = DB.LeaderSpeechDataRepository?.StageOptionData;
			if (data != null && options != null && options.TryGetValue(duelType.ToString(), out var option))
			{
				// A stage option that turns this side off blanks data, which leads to soundIndex
				// -1 and a null result below; a missing option leaves voices on.
				if (isMyLeaders ? !option.My : !option.Opponent)
					data = null;
			}

			var scripts = data != null && IsAllowed(data, voiceType) ? Scripts(data, voiceType) : null;
			// A given index is kept only if it is in range, e.g. 5 with three lines is replaced by
			// a random 0..2; with no lines RandomIndex gives -1.
			if (soundIndex < 0 || scripts == null || soundIndex >= scripts.Length)
				soundIndex = RandomIndex(scripts);

			return soundIndex < 0 ? null : scripts[soundIndex];
		}

		/// <summary>
		/// 보이스 소리의 길이(초). 소리가 없으면 0.
		/// </summary>
		public static float GetVoiceLength(string leaderName, VoiceType voiceType, int index)
		{
			// Only the first variation's clip is measured.
			var variations = MasterAudio.GetAllVariationsOfGroup(GroupName(leaderName, voiceType, index), false);
			if (variations == null || variations.Count == 0 || variations[0].VarAudio == null || variations[0].VarAudio.clip == null)
				return 0f;

			return variations[0].VarAudio.clip.length;
		}

		/// <summary>
		/// 리더의 템플릿이 허락하는 대사만 재생합니다. index 가 음수이면 임의의 대사. 재생한 소리의 길이, 재생하지 않았으면 -1.
		/// </summary>
		public static float PlayVoice(string leaderName, VoiceType voiceType, int index = -1, float delay = 0f)
		{
			var data = FindSpeechData(leaderName);
			if (data == null || !IsAllowed(data, voiceType))
				return -1f;

			// An explicit index is passed on without a check against the line count.
			if (index < 0)
				index = RandomIndex(Scripts(data, voiceType));

			return index < 0 ? -1f : PlayVoiceAnywhere(leaderName, voiceType, index, delay);
		}

		/// <summary>
		/// 템플릿과 상관없이 그 대사의 소리를 재생합니다. 재생한 소리의 길이, 소리가 없으면 -1.
		/// </summary>
		public static float PlayVoiceAnywhere(string leaderName, VoiceType voiceType, int index, float delay = 0f)
		{
			// Plays at volume 1 with default pitch, waiting delay seconds before playback.
			var result = MasterAudio.PlaySound(GroupName(leaderName, voiceType, index), 1f, null, delay);
			if (SoundModule.IsDebugging)
				UnityEngine.Debug.LogFormat("[Voice] {0} {1} {2} : {3}", leaderName, voiceType, index, result.SoundPlayed);

			// A sound that played but has no readable clip returns 0, not -1.
			return result.SoundPlayed ? GetVoiceLength(leaderName, voiceType, index) : -1f;
		}
	}
}
