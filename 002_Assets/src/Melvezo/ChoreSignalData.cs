namespace Melvezo
{
	/// <summary>
	/// 값을 주고받으며 기다리는 신호. 입력을 기다리면(WaitFor.FetchInput) Chore.FetchInput() 으로 값을 넣을 때,
	/// 출력을 내놓으면(WaitFor.FetchOutput) Chore.FetchOutput() 으로 값을 가져갈 때 Chore 가 다시 돕니다.
	/// </summary>
	public class ChoreSignalData<T> : ChoreSignal
	{
		public bool IsInput { get; private set; }

		public T Value { get; private set; }

		public ChoreSignalData()
		{
			IsInput = true;
		}

		public ChoreSignalData(T value)
		{
			IsInput = false;
			Value = value;
		}

		public bool FetchInput(T value)
		{
			if (!IsInput || IsTriggered)
			{
				return false;
			}

			Value = value;
			Trigger();
			return true;
		}

		public bool FetchOutput(out T value)
		{
			value = default(T);
			if (IsInput || IsTriggered)
			{
				return false;
			}

			value = Value;
			Trigger();
			return true;
		}
	}
}
