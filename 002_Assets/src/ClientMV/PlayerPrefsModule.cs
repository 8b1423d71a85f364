/*
 * Keeps all settings as one string-to-string dictionary, loaded from a single PlayerPrefs entry as
 * JSON when the module registers and written back whole by Save. Typed getters and setters convert
 * to and from strings, so ints and bools are stored as their ToString text. The ...WithoutSave
 * members change only memory, while Save...IfChanged, DeleteKey, DeleteAll and the reset handler
 * write through only when something changed. Any member that reads values needs OnRegistered to
 * have run first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Melvezo;
using Newtonsoft.Json;
using UnityEngine;

namespace ClientMV
{
	/// <summary>
	/// 게임 설정값 모듈. 값은 메모리에 두고, ...WithoutSave 로 바꾼 값은 Save() 때 한 번에 저장합니다.
	/// </summary>
	public class PlayerPrefsModule : Module
	{
		/// <summary> 신규 유저/튜토리얼 재시작: 저장된 값을 모두 지웁니다 </summary>
		public class ResetPlayerPrefsMessage : MessageBase
		{
		}

		private const string PREFS_KEY = "PlayerPrefsModule";
		private const string SPECIAL_MISSION_UNLOCK_KEY = "SpecialMissionUnlock";
		private const string SPECIAL_MISSION_HARD_UNLOCK_KEY = "SpecialMissionHardUnlock";

		/// <summary>
		/// Null until OnRegistered runs; PlayerPrefsReady reports exactly this.
		/// </summary>
		private Dictionary<string, string> values;

		public override void OnRegistered()
		{
			string saved = PlayerPrefs.GetString(PREFS_KEY, string.Empty);
			// A missing or empty entry starts an empty dictionary instead of being deserialized.
			values = string.IsNullOrEmpty(saved) ? new Dictionary<string, string>() : JsonConvert.DeserializeObject<Dictionary<string, string>>(saved);
		}

		public bool PlayerPrefsReady()
		{
			return values != null;
		}

		public bool HasKey(string key)
		{
			return values.ContainsKey(key);
		}

		public string GetString(string key, string defaultValue = "")
		{
			string value;
			return values.TryGetValue(key, out value) ? value : defaultValue;
		}

		public int GetInt(string key, int defaultValue = 0)
		{
			int value;
			// Passing null as the default makes a missing key fail TryParse, so defaultValue comes
			// back; a stored "abc" also gives defaultValue.
			return int.TryParse(GetString(key, null), out value) ? value : defaultValue;
		}

		public bool GetBool(string key, bool defaultValue = false)
		{
			bool value;
			return bool.TryParse(GetString(key, null), out value) ? value : defaultValue;
		}

		/// <returns> 값이 바뀌었으면 true </returns>
		public bool SetStringWithoutSave(string key, string value)
		{
			string old;
			// Returns false only when the key already holds an equal value; a new key or a
			// different value is stored.
			if (values.TryGetValue(key, out old) && old == value)
			{
				return false;
			}

			values[key] = value;
			return true;
		}

		public bool SetIntWithoutSave(string key, int value)
		{
			return SetStringWithoutSave(key, value.ToString());
		}

		public bool SetBoolWithoutSave(string key, bool value)
		{
			// bool.ToString writes "True" or "False", which bool.TryParse in GetBool reads back
			// case-insensitively.
			return SetStringWithoutSave(key, value.ToString());
		}

		public bool SaveStringIfChanged(string key, string value)
		{
			if (SetStringWithoutSave(key, value) == false)
			{
				return false;
			}

			Save();
			return true;
		}

		public bool SaveBoolIfChanged(string key, bool value)
		{
			return SaveStringIfChanged(key, value.ToString());
		}

		// 새 소식 표시(레드닷) 값. 키는 ReddotIndicatorModule 이 "Indicator_..." 로 만들어 주고, 지울 때(DeleteKeyWithoutSave)와 있는지 볼 때(HasKey)도 같은 키를 씁니다.
		public bool GetBool_Reddot(string key, bool defaultValue = false)
		{
			return GetBool(key, defaultValue);
		}

		public bool SetBoolWithoutSave_Reddot(string key, bool value)
		{
			return SetBoolWithoutSave(key, value);
		}

		public bool SaveBoolIfChanged_Reddot(string key, bool value)
		{
			return SaveBoolIfChanged(key, value);
		}

		public bool SaveIntIfChanged(string key, int value)
		{
			return SaveStringIfChanged(key, value.ToString());
		}

		public bool DeleteKeyWithoutSave(string key)
		{
			return values.Remove(key);
		}

		public void DeleteKey(string key)
		{
			if (DeleteKeyWithoutSave(key))
			{
				Save();
			}
		}

		public void DeleteAll(Predicate<string> match)
		{
			// The matching keys are copied into a list first, because removing from the dictionary
			// while enumerating its Keys would throw.
			List<string> keys = values.Keys.Where(key => match(key)).ToList();
			if (keys.Count == 0)
			{
				return;
			}

			keys.ForEach(key => values.Remove(key));
			Save();
		}

		public void Save()
		{
			PlayerPrefs.SetString(PREFS_KEY, JsonConvert.SerializeObject(values));
			PlayerPrefs.Save();
		}

		/// <summary> 언락된 스페셜 미션 스테이지. 스페셜 미션 장면이 그 스테이지를 먼저 보여줍니다 </summary>
		public void SetSpecialMissionUnlocked(bool hard, int stage)
		{
			SaveStringIfChanged(hard ? SPECIAL_MISSION_HARD_UNLOCK_KEY : SPECIAL_MISSION_UNLOCK_KEY, stage.ToString());
		}

		/// <summary> 스페셜 미션을 플레이하면 언락 표시는 끝납니다 </summary>
		public void SetSpecialMissionUnlockResolved()
		{
			bool changed = DeleteKeyWithoutSave(SPECIAL_MISSION_UNLOCK_KEY);
			// Uses |= rather than || so the hard key is removed even when the first removal
			// already succeeded.
			changed |= DeleteKeyWithoutSave(SPECIAL_MISSION_HARD_UNLOCK_KEY);
			if (changed)
			{
				Save();
			}
		}

		public int? GetSpecialMissionUnlock()
		{
			// HasKey separates never unlocked (null) from a stored stage; a stored value that
			// doesn't parse yields 0.
			return HasKey(SPECIAL_MISSION_UNLOCK_KEY) ? GetInt(SPECIAL_MISSION_UNLOCK_KEY) : (int?)null;
		}

		public int? GetSpecialMissionHardUnlock()
		{
			return HasKey(SPECIAL_MISSION_HARD_UNLOCK_KEY) ? GetInt(SPECIAL_MISSION_HARD_UNLOCK_KEY) : (int?)null;
		}

		[Handler]
		private void OnHandle(ResetPlayerPrefsMessage msg)
		{
			values.Clear();
			// Saving the cleared dictionary writes "{}", which the next OnRegistered loads as an
			// empty dictionary.
			Save();
		}
	}
}
