using Melvezo;
using UnityEngine;

namespace ClientMV.UI
{
	public class MVUIMessage
	{
		public class MVUIMessageBase : MessageBase
		{
			public GameObject GameObject;
		}

		public class AssistClick : MVUIMessageBase { }

		public class AssistHold : MVUIMessageBase { }

		public class AssistBeginDrag : MVUIMessageBase
		{
			public Vector2 Origin;
		}

		public class AssistDrag : MVUIMessageBase
		{
			public Vector2 Delta;
			public Vector2 Origin;
		}

		public class AssistDrop : MVUIMessageBase
		{
			public Vector2 Position;
		}

		public class AssistEnter : MVUIMessageBase { }

		public class AssistExit : MVUIMessageBase { }

		public class AssistDown : MVUIMessageBase { }

		public class AssistUp : MVUIMessageBase { }
	}
}
