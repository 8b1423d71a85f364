namespace ClientMV
{
	using System;
	using System.Collections.Generic;
	using System.Globalization;
	using UnityEngine;
	using Sirenix.OdinInspector;

	[Serializable]
	public class SerializableDictionary
	{
		[Serializable]
		public class Container
		{
			[SerializeField]
			[HorizontalGroup(0.5f), LabelWidth(40)]
			public string Key;

			[SerializeField]
			[HorizontalGroup(0.5f), LabelWidth(40)]
			public string Value;
		}

		public bool ContainsKey(string key)
		{
			return Dictionary.ContainsKey(key);
		}

		public int Count
		{
			get
			{
				return Dictionary.Count;
			}
		}

		public ICollection<string> Keys
		{
			get
			{
				return Dictionary.Keys;
			}
		}

		public ICollection<string> Values
		{
			get
			{
				return Dictionary.Values;
			}
		}

		[SerializeField, LabelText("  ")]
		public Container[] ContainerList;

		#region Implementation Details

		private int innerCount
		{
			get
			{
				return innerDictionary.Count;
			}
		}

		private readonly Dictionary<string, string> innerDictionary = new Dictionary<string, string>();

		private Dictionary<string, string> Dictionary
		{
			get
			{
				// An empty dictionary is refilled on every access, so an empty ContainerList makes
				// each lookup rescan it.
				if (innerCount == 0)
				{
					return Initialize();
				}
				else
				{
					return innerDictionary;
				}
			}
		}

		public Dictionary<string, string> Initialize()
		{
			// A null ContainerList throws NullReferenceException here. Dictionary.Add throws on a
			// duplicate or null key, and calling Initialize again while the dictionary is filled
			// fails on its first key.
			foreach (var container in ContainerList)
			{
				var key = container.Key;
				var value = container.Value;

				innerDictionary.Add(key, value);
			}

			return innerDictionary;
		}

		public string this[string key]
		{
			get
			{
				return Dictionary[key];
			}
		}

		public T Get<T>(string key)
		{
			if (innerCount == 0)
			{
				Initialize();
			}

			if (innerDictionary.ContainsKey(key))
			{
				// With the invariant culture, "1.5" read as float gives 1.5 on any machine. Text
				// that cannot be converted throws instead of taking the missing-key branch.
				return (T)Convert.ChangeType(innerDictionary[key], typeof(T), CultureInfo.InvariantCulture);
			}
			else
			{
				// A missing key only logs an error and yields default(T), for example 0 for int.
				Debug.LogError(key + "키가 없음");
				return default(T);
			}
		}

		public bool TryGetValue<T>(string key, out T value, bool debug = false)
		{
			if (innerCount == 0)
			{
				Initialize();
			}

			if (innerDictionary.ContainsKey(key))
			{
				value = (T)Convert.ChangeType(innerDictionary[key], typeof(T), CultureInfo.InvariantCulture);
				return true;
			}
			else
			{
				value = default(T);

				if (debug)
				{
					// The log is written only when debug is true. A present key whose text fails
					// conversion still throws rather than returning false.
					Debug.LogError(key + "does not exist");
				}

				return false;
			}
		}

		#endregion Implementation Details

	}



}
