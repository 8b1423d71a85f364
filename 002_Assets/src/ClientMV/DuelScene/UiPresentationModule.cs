/*
 * Module whose one handler takes DrawMyCardMessage; it passes the Handler attribute
 * POST_HANDLE_PRIORITY, which is 3001.
 */
using EvtaRel;
using EvtaRel.Duel;
using EvtaRel.Duel.Execution;
using ClientMV.Presentation;
using Melvezo;
using DG.Tweening;
using UnityEngine;
using Ex = EvtaRel.Duel.Execution;
using ClientMV.Data;
using ClientMV.DuelScene;


namespace ClientMV.DuelScene
{
	internal class UiPresentationModule : Module
	{
		private const int POST_HANDLE_PRIORITY = 3001;

		[Handler(POST_HANDLE_PRIORITY)]
		private void OnHandle(DrawMyCardMessage msg)
		{
		}
	}
}
