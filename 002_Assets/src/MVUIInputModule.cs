/*
 * Relays assist messages from UI components as input messages. Each Handle overload receives one
 * MVUIMessage assist type and passes it to the matching Dispatch method. That method copies the
 * GameObject, and any position or delta, into a static MVInput message and sends it with
 * GameSystem.Dispatch under the same Filter the assist message carried. Receivers therefore see
 * MVUIClick, MVUIDrag and the other input messages rather than the assist types.
 */
using Melvezo;
using UnityEngine;
using ClientMV.UI;

public class MVUIInputModule : Module
{
	public const string CARDSPRITE_FILTER = "CardSprite";
	public const string SLOT_FILTER = "Slot";
	public const string DETAIL_FILTER = "DetailCard";
	public const string LEADER_FILTER = "Leader";

	public class MVInputMessageBase : MessageBase
	{
		public GameObject GameObject;
	}

	public class MVUIClick : MVInputMessageBase { }
	public class MVUIEnter : MVInputMessageBase { }
	public class MVUIExit : MVInputMessageBase { }
	public class MVUIHold : MVInputMessageBase { }
	public class MVUIDrag : MVInputMessageBase
	{
		public Vector2 Delta;
		public Vector2 Origin;
	}
	public class MVUIBeginDrag : MVInputMessageBase { public Vector2 Origin; }
	public class MVUIDrop : MVInputMessageBase { public Vector2 Position; }
	public class MVUIUp : MVInputMessageBase { }
	public class MVUIDown : MVInputMessageBase { }

	/// <summary>
	/// Each outgoing message is one shared instance. It is refilled on every call, then its
	/// GameObject is reset to null after sending. Anything that holds on to a message past the
	/// dispatch will find GameObject null and other fields overwritten by the next event.
	/// </summary>
	static MVUIClick click = new MVUIClick();
	static MVUIEnter enter = new MVUIEnter();
	static MVUIExit exit = new MVUIExit();
	static MVUIHold hold = new MVUIHold();
	static MVUIBeginDrag beginDrag = new MVUIBeginDrag();
	static MVUIDrag drag = new MVUIDrag();
	static MVUIDrop drop = new MVUIDrop();
	static MVUIUp up = new MVUIUp();
	static MVUIDown down = new MVUIDown();

	[Handler]
	void Handle(MVUIMessage.AssistDown msg)
	{
		DispatchDown(msg);
	}

	[Handler]
	void Handle(MVUIMessage.AssistUp msg)
	{
		DispatchUp(msg);
	}

	[Handler]
	void Handle(MVUIMessage.AssistEnter msg)
	{
		DispatchEnter(msg);
	}

	[Handler]
	void Handle(MVUIMessage.AssistExit msg)
	{
		DispatchExit(msg);
	}

	[Handler]
	void Handle(MVUIMessage.AssistDrop msg)
	{
		DispatchDrop(msg);
	}

	[Handler]
	void Handle(MVUIMessage.AssistDrag msg)
	{
		DispatchDrag(msg);
	}

	[Handler]
	void Handle(MVUIMessage.AssistBeginDrag msg)
	{
		DispatchBeginDrag(msg);
	}

	[Handler]
	void Handle(MVUIMessage.AssistHold msg)
	{
		DispatchHold(msg);
	}

	[Handler]
	void Handle(MVUIMessage.AssistClick msg)
	{
		DispatchClick(msg);
	}

	void DispatchClick(MVUIMessage.AssistClick msg)
	{
		click.GameObject = msg.GameObject;
		// The original Filter is passed through unchanged, so the relayed click reaches the same
		// audience the assist message was aimed at.
		GameSystem.Dispatch(click, msg.Filter);
		// Clearing after the send keeps the shared instance from holding the clicked object
		// between events.
		click.GameObject = null;
	}

	void DispatchEnter(MVUIMessage.AssistEnter msg)
	{
		enter.GameObject = msg.GameObject;
		GameSystem.Dispatch(enter, msg.Filter);
		enter.GameObject = null;
	}

	void DispatchHold(MVUIMessage.AssistHold msg)
	{
		hold.GameObject = msg.GameObject;
		GameSystem.Dispatch(hold, msg.Filter);
		hold.GameObject = null;
	}

	void DispatchDrag(MVUIMessage.AssistDrag msg)
	{
		drag.GameObject = msg.GameObject;
		drag.Delta = msg.Delta;
		drag.Origin = msg.Origin;
		// Delta and Origin are not cleared afterward. They keep the last drag's values until the
		// next drag overwrites them.
		GameSystem.Dispatch(drag, msg.Filter);
		drag.GameObject = null;
	}

	void DispatchBeginDrag(MVUIMessage.AssistBeginDrag msg)
	{
		beginDrag.GameObject = msg.GameObject;
		beginDrag.Origin = msg.Origin;
		GameSystem.Dispatch(beginDrag, msg.Filter);
		beginDrag.GameObject = null;
	}

	void DispatchDrop(MVUIMessage.AssistDrop msg)
	{
		drop.GameObject = msg.GameObject;
		// Position is kept after the send, and only GameObject is reset.
		drop.Position = msg.Position;
		GameSystem.Dispatch(drop, msg.Filter);
		drop.GameObject = null;
	}

	void DispatchExit(MVUIMessage.AssistExit msg)
	{
		exit.GameObject = msg.GameObject;
		GameSystem.Dispatch(exit, msg.Filter);
		exit.GameObject = null;
	}

	void DispatchUp(MVUIMessage.AssistUp msg)
	{
		up.GameObject = msg.GameObject;
		GameSystem.Dispatch(up, msg.Filter);
		up.GameObject = null;
	}

	void DispatchDown(MVUIMessage.AssistDown msg)
	{
		down.GameObject = msg.GameObject;
		GameSystem.Dispatch(down, msg.Filter);
		down.GameObject = null;
	}
}
