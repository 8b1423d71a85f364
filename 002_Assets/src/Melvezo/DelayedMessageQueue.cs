/*
 * Holds messages with an absolute due time in a list sorted by that time, so DispatchAll only has
 * to check the front; each due entry goes to Dispatcher.Dispatch with its own receiver and filter.
 */
using System.Collections.Generic;

namespace Melvezo
{
	/// <summary>
	/// 시간이 지난 뒤에 디스패치할 메시지들.
	/// </summary>
	public class DelayedMessageQueue
	{
		private class Entry
		{
			public float Time;
			public object Receiver;
			public MessageBase Msg;
			public object Filter;
		}

		private readonly List<Entry> entries = new List<Entry>();

		public int Count
		{
			get { return entries.Count; }
		}

		public void EnqueueDispatch(float time, object receiver, MessageBase msg, object filter = null)
		{
			var entry = new Entry();
			entry.Time = TimeEx.Time + time;
			entry.Receiver = receiver;
			entry.Msg = msg;
			entry.Filter = filter;

			// Inserting after the last entry due no later keeps ties in enqueue order: with due
			// times 1, 2, 2, a new 2 goes to index 3.
			int index = entries.FindLastIndex(e => e.Time <= entry.Time);
			entries.Insert(index + 1, entry);
		}

		/// <summary>
		/// 시간이 된 메시지를 넣은 순서대로 디스패치합니다.
		/// </summary>
		public void DispatchAll(Dispatcher dispatcher)
		{
			float now = TimeEx.Time;
			while (entries.Count > 0 && entries[0].Time <= now)
			{
				Entry entry = entries[0];
				entries.RemoveAt(0);
				dispatcher.Dispatch(entry.Receiver, entry.Msg, entry.Filter);
			}
		}

		public void Clear()
		{
			entries.Clear();
		}
	}
}
