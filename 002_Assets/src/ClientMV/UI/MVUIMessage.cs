/*
 * Declares the assist message types that UI components send. A shared base carries the source
 * GameObject and the filter used when dispatching. Each pointer event has its own subclass, and
 * the drag and drop kinds add positions or a movement delta.
 */
using Melvezo;
using UnityEngine;

namespace ClientMV.UI
{
	public class MVUIMessage
	{
		public class MVUIMessageBase : MessageBase
		{
			public GameObject GameObject;
			public object Filter; // 보낸 쪽이 디스패치한 필터: MVUIInputModule 이 MVUIClick 등을 같은 필터로 다시 보냅니다
		}

		public class AssistClick : MVUIMessageBase { }

		public class AssistHold : MVUIMessageBase { }

		public class AssistBeginDrag : MVUIMessageBase
		{
			public Vector2 Origin;
		}

		public class AssistDrag : MVUIMessageBase
		{
			/// <summary>
			/// Movement since the point held in Origin.
			/// </summary>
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
