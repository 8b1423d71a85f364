/*
 * Reacts to guild messages delivered to its [Handler] methods. It raises red-dot indicators for
 * unread guild chat and for join requests, and applies card-donation patches to the server data
 * module when that module is present. It also runs a countdown chore built from TimerChore, which
 * dispatches a card-request red-dot update once a server-given time has passed. The chore is
 * created on registration and cancelled on unregistration. Each alarm message resets it, stores a
 * new target time and starts it again.
 */
using ClientMV.Data;
using Melvezo;
using SELRINOR.Network;
using DrasaBex;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace ClientMV
{
    public class GuildHandlerModule : Module
    {
        private Chore timerChore;
        /// <summary>
        /// Shared with TimerChore, which reads it on every tick, so a newer alarm changes the
        /// deadline the countdown checks.
        /// </summary>
        private Timestamp targetTime;

        public GuildHandlerModule()
        {
        }

        public override void OnRegistered()
        {
            base.OnRegistered();

            timerChore = Chore.Create(TimerChore);
        }

        public override void OnUnregistering()
        {
            base.OnUnregistering();

            timerChore.Cancel();
        }

        [Handler]
        private void OnHandler(GuildChatMessage msg)
        {
            PlayerPrefsModule playerPrefsModule = GameSystem.FindModule<PlayerPrefsModule>();
            if (playerPrefsModule == null)
                return;
            // A missing key defaults to 0, so any positive chat index counts as unread; with a
            // stored 12, an incoming index of 12 raises nothing and 13 raises the indicator.
            int last_chat_id = playerPrefsModule.GetInt("guild_last_chat_id", 0);
            if (msg.ChatIndex <= last_chat_id) 
                return;
            new ReddotMessage.UpdateIndicatorMessage()
            {
                Type = IndicatorData.GuildChat,
                IsIndicate = true
            }.Dispatch();
        }

        [Handler]
        private void OnHandler(ReserveGuidCardRequestAlram msg)
        {
            timerChore.Reset();
            // Set before Execute so that the countdown's first remaining-time check already uses
            // the new deadline.
            targetTime = msg.CardRequestableTime;
            timerChore.Execute();
        }

        [Handler]
        private void OnHandler(GuildJoinRequestedMessage msg)
        {
            new ReddotMessage.UpdateIndicatorMessage()
            {
                // A count of zero clears the join-request indicator instead of leaving it lit.
                Type = IndicatorData.GuildJoinRequest,
                IsIndicate = msg.JoinRequestCount > 0
            }.Dispatch();

            new UI.Guild.GuildMessage.UpdateJoinRequestReddotUI().Dispatch();
        }

        [Handler]
        private void OnHandler(GuildCardDonatedMessage msg)
        {
            if (msg.Patch is not null)
            {
                var serverDataModule = GameSystem.FindModule<ServerDataModule>();
                if (serverDataModule is not null)
                {
                    serverDataModule.PatchDocument(msg.Patch);
                }
            }
        }

        private IEnumerator TimerChore()
        {
            // Polls once per second: a target 3 seconds ahead waits about three times and then
            // dispatches; a target already in the past dispatches at once without waiting.
            var remainTimeSpan = targetTime - Timestamp.FromDateTime(DateTime.UtcNow, Timezone.UTC);
            while (remainTimeSpan.Ticks > 0)
            {
                yield return WaitFor.Seconds(1.0f);
                remainTimeSpan = targetTime - Timestamp.FromDateTime(DateTime.UtcNow, Timezone.UTC);
            }
            new ReddotMessage.UpdateGuildCardRequestReddotCall().Dispatch();
        }
    }
}
