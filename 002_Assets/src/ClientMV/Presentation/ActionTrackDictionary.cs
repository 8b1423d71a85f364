/*
 * Maps string keys to float callbacks and records every key that is read, so callers can later
 * collect the callbacks that were never requested and run or inspect them.
 */
using System;
using System.Collections.Generic;

namespace ClientMV.Presentation
{
	public class ActionTrackDictionary
	{
		private Dictionary<string, Action<float>> dict = new Dictionary<string, Action<float>>();
		private List<string> called = new List<string>();

		//기본 빈 Action 설정 - 예기치 못한 Exception 방지하기 위함
		private Action<float> defaultAction = delegate { };

		public Action<float> this[string key]
		{
			get
			{
				// Each read is recorded, including reads of absent keys and repeated reads, so a
				// key counts as called after its first lookup until ClearCalledActionList runs.
				called.Add(key);
				return dict.ContainsKey(key) ? dict[key] : defaultAction;
			}
			set
			{
				dict[key] = value;
			}
		}

		public void Add(string key, Action<float> action)
		{
			dict[key] = action;
		}

		public bool ContainsKey(string key)
		{
			return dict.ContainsKey(key);
		}

        /// <summary>
        /// 호출되지 않은 Keys에 대한 Actions 리스트
        /// </summary>
        public List<Action<float>> GetNotCalledActions()
		{
			List<string> keys = new List<string>();
            foreach (var key in dict.Keys)
            {
                // A linear search of the called list for each stored key; a key read twice still
                // matches once.
                if (!called.Contains(key))
                {
                    keys.Add(key);
                }
            }
            List<Action<float>> actions = new List<Action<float>>();
            foreach (var key in keys)
            {
                actions.Add(dict[key]);
            }
			return actions;
		}

        public void ClearCalledActionList()
        {
            called.Clear();
        }
	}

}
