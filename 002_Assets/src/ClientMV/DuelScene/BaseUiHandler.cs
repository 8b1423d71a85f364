/*
 * Base for duel-scene UI handlers. Construction registers the handler with GameSystem and keeps
 * the shared handler list it is given. Destroy removes the handler from that list, unregisters it,
 * and then runs the OnDestroy hook that subclasses override.
 */
using System.Collections.Generic;
using EvtaRel;
using Melvezo;
using Melvezo.Core;
using UnityEngine;
using IxmeZa;
using DG.Tweening;
using ClientMV.UI;
using ClientMV.Data;
using ClientMV.Presentation;

namespace ClientMV.DuelScene
{
	internal class BaseUiHandler
	{
		private List<BaseUiHandler> uiHandlers;

		protected BaseUiHandler(List<BaseUiHandler> uiHandlers)
		{
			this.uiHandlers = uiHandlers;
			GameSystem.RegisterObject(this);
		}

		public void Destroy()
		{
			uiHandlers.Remove(this);
			GameSystem.UnregisterObject(this);
			OnDestroy();
		}

		public virtual void OnDestroy()
		{
		}
	}
}
