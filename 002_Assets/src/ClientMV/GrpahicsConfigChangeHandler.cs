/*
 * Forwards graphics quality changes for one config type to three callbacks. After RegisterSelf,
 * GameSystem delivers GraphicsConfigChangedBroadcast messages to the Handler method. That method
 * drops messages for other config types and invokes the callback matching the current quality
 * option with the message's config value. The finalizer unregisters if the owner never called
 * UnregisterSelf.
 */
using System;
using Melvezo;
using UnityEngine;

namespace ClientMV
{
    public class GraphicsConfigChangeHandler
    {
        private GraphicsConfigModule.ConfigType correspondingConfig;

        /// <summary>
        /// Each callback may be left unset; a null callback is skipped through the null-conditional
        /// invoke.
        /// </summary>
        public Action<GraphicsConfigModule.ConfigValue> OnLowQuality;
        public Action<GraphicsConfigModule.ConfigValue> OnNormalQuality;
        public Action<GraphicsConfigModule.ConfigValue> OnHighQuality;

        private bool isRegistered = false;

        public GraphicsConfigChangeHandler(GraphicsConfigModule.ConfigType correspondingConfig)
        {
            this.correspondingConfig = correspondingConfig;
        }

        ~GraphicsConfigChangeHandler()
        {
            if (isRegistered)
            {
                UnregisterSelf();
            }
        }
    
        public void RegisterSelf()
        {
            GameSystem.RegisterObject(this);
            isRegistered = true;
        }

        public void UnregisterSelf()
        {
            GameSystem.UnregisterObject(this);
            isRegistered = false;
        }

        /// <summary>
        /// Only the three listed quality options trigger a callback; any other value falls through
        /// with no action.
        /// </summary>
        [Handler]
        private void OnMessage(GraphicsConfigModule.GraphicsConfigChangedBroadcast msg)
        {
            if (msg.ConfigType != correspondingConfig)
            {
                return;
            }

            switch (msg.CurrentQuality)
            {
                case GraphicsConfigModule.QualityOption.LowQuality:
                    OnLowQuality?.Invoke(msg.ConfigValue);
                    break;
                case GraphicsConfigModule.QualityOption.NormalQuality:
                    OnNormalQuality?.Invoke(msg.ConfigValue);
                    break;
                case GraphicsConfigModule.QualityOption.HighQuality:
                    OnHighQuality?.Invoke(msg.ConfigValue);
                    break;
            }
        }
    }
}
