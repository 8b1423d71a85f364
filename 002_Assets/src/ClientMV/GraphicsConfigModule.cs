/*
 * Owns the graphics settings as a table of string values, one per ConfigType. Queries read from
 * the table and set messages write into it. Each write broadcasts a change that this module also
 * handles: a Quality change applies a whole preset, and a QualityLimit change is copied into
 * EffectQualityLevelRepository. Each frame, Update drives a shader time vector. While measurement
 * is on, it also averages the frame rate over windows of about seven seconds and drops high
 * quality to normal when the rate stays under 30. Focus and scene-load events reset the clock and
 * the counters.
 */
namespace ClientMV
{
    using ClientMV.Presentation;
    using ClientMV.UI.Modal;
    using Melvezo;
    using System;
    using System.Collections.Generic;
    using UnityEngine;

    public class GraphicsConfigModule : Module
    {
        /// <summary>
        /// Seconds since the last focus, scene-load-start or scene-load-complete event; it is not
        /// tied to the engine's own clock.
        /// </summary>
        private double timeFixed = 0.0;
        /// <summary>
        /// Turned on by the high preset and by a completed scene load on high quality; the low and
        /// normal presets and a scene load start turn it off.
        /// </summary>
        private bool checkFrameCountPerSecond;
        /// <summary>
        /// Frames and seconds counted in the current measurement window.
        /// </summary>
        private int frameCount = 0;
        private double frameDeltaSeconds = 0.0;
        /// <summary>
        /// Empty until OnRegistered applies a preset. After that every ConfigType has an entry,
        /// because each of the three presets writes all 18 types.
        /// </summary>
        private Dictionary<ConfigType, ConfigValue> Configs = new Dictionary<ConfigType, ConfigValue>();
        [Injection]
        private CardViewImageRenderModule cardViewImageRenderModule;

        public override void OnRegistered()
        {
            // PlayerPrefs returns 0 for a missing key, and 0 is NormalQuality, so a first run
            // starts on normal quality; a stored undefined number such as 5 falls back to
            // HighQuality.
            int integer = PlayerPrefs.GetInt("GraphicQualityOption");
            QualityOption qualityOption = Enum.IsDefined(typeof(QualityOption), integer) ? ((QualityOption) integer) : QualityOption.HighQuality;
            // 0x600 is 1536 MB. On iOS devices with less memory, High is capped to Normal while
            // Low stays Low, and the quality option control is blocked.
            if (UnityPlatform.IsForIOS && (SystemInfo.systemMemorySize < 0x600))
            {
                if (qualityOption > QualityOption.LowQuality)
                {
                    qualityOption = QualityOption.NormalQuality;
                }
                new ClientMV.UI.Modal.ModalModule.SetBlockQualityOptionControl { Value = true }.Dispatch();
            }
            this.SetQuality(qualityOption);
        }

        /// <summary>
        /// Replies with the stored value; it returns false and leaves ConfigValue null when the
        /// type has no entry.
        /// </summary>
        [Handler]
        private bool OnQuery(GraphicsConfigQuery query) => 
            this.GetConfigValue(query.ConfigType, out query.ConfigValue);

        [Handler]
        private void OnHandle(InitialExecution.Focused msg)
        {
            this.timeFixed = 0.0;
            this.frameCount = 0;
            this.frameDeltaSeconds = 0.0;
        }

        [Handler]
        private void OnHandle(MVSceneLoadModule.LoadCompleted msg)
        {
            this.timeFixed = 0.0;
            this.frameCount = 0;
            this.frameDeltaSeconds = 0.0;
            // Measurement restarts after a load only when the current quality is high.
            this.checkFrameCountPerSecond = GraphicsConfig.IsHighQuality;
        }

        [Handler]
        private void OnHandle(MVSceneLoadModule.LoadStarted msg)
        {
            this.timeFixed = 0.0;
            this.frameCount = 0;
            this.frameDeltaSeconds = 0.0;
            this.checkFrameCountPerSecond = false;
        }

        [Handler]
        private void OnMessage(GraphicsConfigSetMessage msg)
        {
            this.SetConfigValue(msg.ConfigType, msg.ConfigValue);
        }

        /// <summary>
        /// Also receives the broadcasts this module sends from SetConfigValue. Applying any preset
        /// therefore updates the repository limit: 10 for high, 0 for low and normal.
        /// </summary>
        [Handler]
        private void OnMessage(GraphicsConfigChangedBroadcast msg)
        {
            if (msg.ConfigType == ConfigType.Quality)
            {
                QualityOption valueQualityOption = msg.ConfigValue.GetValueQualityOption();
                this.SetQuality(valueQualityOption);
            }
            else if (msg.ConfigType == ConfigType.QualityLimit)
            {
                EffectQualityLevelRepository.QualityLimit = msg.ConfigValue.GetValueInt();
            }
        }

        /// <summary>
        /// Full emission and burst rates and every feature on except EffectPolishing and NoFX; the
        /// frame rate is uncapped at 60 and measurement starts.
        /// </summary>
        private void SetAsHighQuality()
        {
            // Quality is written straight into the table rather than through SetConfigValue, so no
            // Quality broadcast is sent and the handler above does not re-enter SetQuality.
            this.Configs[ConfigType.Quality] = new ConfigValue(QualityOption.HighQuality.ToString());
            this.SetConfigValue(ConfigType.QualityLimit, new ConfigValue(10.ToString()));
            this.SetConfigValue(ConfigType.EmissionRate, new ConfigValue("1.0"));
            this.SetConfigValue(ConfigType.BurstRate, new ConfigValue("1.0"));
            this.SetConfigValue(ConfigType.UseParticleMinimum, new ConfigValue(true.ToString()));
            this.SetConfigValue(ConfigType.Gyro, new ConfigValue(true.ToString()));
            this.SetConfigValue(ConfigType.BattlefieldGyro, new ConfigValue(true.ToString()));
            this.SetConfigValue(ConfigType.CardViewDetailReflection, new ConfigValue(true.ToString()));
            this.SetConfigValue(ConfigType.LeaderScaling, new ConfigValue(true.ToString()));
            this.SetConfigValue(ConfigType.CharacterScaling, new ConfigValue(true.ToString()));
            this.SetConfigValue(ConfigType.HandGlowing, new ConfigValue(true.ToString()));
            this.SetConfigValue(ConfigType.CameraBloom, new ConfigValue(true.ToString()));
            this.SetConfigValue(ConfigType.BattlefieldEffect, new ConfigValue(true.ToString()));
            this.SetConfigValue(ConfigType.BattlefieldBackgroundMotion, new ConfigValue(true.ToString()));
            this.SetConfigValue(ConfigType.UseHQTexture, new ConfigValue(true.ToString()));
            this.SetConfigValue(ConfigType.DepthMeshCard, new ConfigValue(true.ToString()));
            this.SetConfigValue(ConfigType.EffectPolishing, new ConfigValue(false.ToString()));
            this.SetConfigValue(ConfigType.NoFX, new ConfigValue(false.ToString()));
            this.SetTargetFPS(false);
            this.checkFrameCountPerSecond = true;
        }

        /// <summary>
        /// Zero emission and burst rates, features off except DepthMeshCard, EffectPolishing and
        /// NoFX, and a 30 fps target.
        /// </summary>
        private void SetAsLowQuality()
        {
            this.Configs[ConfigType.Quality] = new ConfigValue(QualityOption.LowQuality.ToString());
            this.SetConfigValue(ConfigType.QualityLimit, new ConfigValue(0.ToString()));
            this.SetConfigValue(ConfigType.EmissionRate, new ConfigValue(0.ToString()));
            this.SetConfigValue(ConfigType.BurstRate, new ConfigValue(0.ToString()));
            this.SetConfigValue(ConfigType.UseParticleMinimum, new ConfigValue(false.ToString()));
            this.SetConfigValue(ConfigType.Gyro, new ConfigValue(false.ToString()));
            this.SetConfigValue(ConfigType.BattlefieldGyro, new ConfigValue(false.ToString()));
            this.SetConfigValue(ConfigType.CardViewDetailReflection, new ConfigValue(false.ToString()));
            this.SetConfigValue(ConfigType.LeaderScaling, new ConfigValue(false.ToString()));
            this.SetConfigValue(ConfigType.CharacterScaling, new ConfigValue(false.ToString()));
            this.SetConfigValue(ConfigType.HandGlowing, new ConfigValue(false.ToString()));
            this.SetConfigValue(ConfigType.CameraBloom, new ConfigValue(false.ToString()));
            this.SetConfigValue(ConfigType.BattlefieldEffect, new ConfigValue(false.ToString()));
            this.SetConfigValue(ConfigType.BattlefieldBackgroundMotion, new ConfigValue(false.ToString()));
            this.SetConfigValue(ConfigType.UseHQTexture, new ConfigValue(false.ToString()));
            this.SetConfigValue(ConfigType.DepthMeshCard, new ConfigValue(true.ToString()));
            this.SetConfigValue(ConfigType.EffectPolishing, new ConfigValue(true.ToString()));
            this.SetConfigValue(ConfigType.NoFX, new ConfigValue(true.ToString()));
            this.SetTargetFPS(true);
            this.checkFrameCountPerSecond = false;
        }

        /// <summary>
        /// Keeps full emission but cuts bursts to 0.1, keeps Gyro, LeaderScaling, background motion
        /// and HQ textures on, and targets 30 fps; this is also the automatic downgrade target.
        /// </summary>
        private void SetAsNormalQuality()
        {
            this.Configs[ConfigType.Quality] = new ConfigValue(QualityOption.NormalQuality.ToString());
            this.SetConfigValue(ConfigType.QualityLimit, new ConfigValue(0.ToString()));
            this.SetConfigValue(ConfigType.EmissionRate, new ConfigValue("1.0"));
            this.SetConfigValue(ConfigType.BurstRate, new ConfigValue("0.1"));
            this.SetConfigValue(ConfigType.UseParticleMinimum, new ConfigValue(true.ToString()));
            this.SetConfigValue(ConfigType.Gyro, new ConfigValue(true.ToString()));
            this.SetConfigValue(ConfigType.BattlefieldGyro, new ConfigValue(false.ToString()));
            this.SetConfigValue(ConfigType.CardViewDetailReflection, new ConfigValue(false.ToString()));
            this.SetConfigValue(ConfigType.LeaderScaling, new ConfigValue(true.ToString()));
            this.SetConfigValue(ConfigType.CharacterScaling, new ConfigValue(false.ToString()));
            this.SetConfigValue(ConfigType.HandGlowing, new ConfigValue(false.ToString()));
            this.SetConfigValue(ConfigType.CameraBloom, new ConfigValue(false.ToString()));
            this.SetConfigValue(ConfigType.BattlefieldEffect, new ConfigValue(false.ToString()));
            this.SetConfigValue(ConfigType.BattlefieldBackgroundMotion, new ConfigValue(true.ToString()));
            this.SetConfigValue(ConfigType.UseHQTexture, new ConfigValue(true.ToString()));
            this.SetConfigValue(ConfigType.DepthMeshCard, new ConfigValue(true.ToString()));
            this.SetConfigValue(ConfigType.EffectPolishing, new ConfigValue(true.ToString()));
            this.SetConfigValue(ConfigType.NoFX, new ConfigValue(false.ToString()));
            this.SetTargetFPS(true);
            this.checkFrameCountPerSecond = false;
        }

        /// <summary>
        /// Toggles the FxPro component on the main camera when there is one. The table entry is
        /// written even when no camera or component exists, so it records the request rather than
        /// the scene's state.
        /// </summary>
        private void SetCameraBloom(bool isEnable)
        {
            Camera main = Camera.main;
            if (main != null)
            {
                FxPro component = main.GetComponent<FxPro>();
                if ((component != null) && (component.enabled != isEnable))
                {
                    component.enabled = isEnable;
                }
            }
            this.Configs[ConfigType.CameraBloom] = new ConfigValue(isEnable.ToString());
        }

        private bool GetConfigValue(ConfigType configType, out ConfigValue configValue)
        {
            // For a type with no entry, logs a warning and returns false with configValue left
            // null.
            if (!this.Configs.TryGetValue(configType, out configValue))
            {
                Debug.LogWarning("존재하지 않는 GraphicsConfig Key를 얻어오려 했습니다. : " + configType);
                return false;
            }
            return true;
        }

        private void SetConfigValue(ConfigType configType, ConfigValue configValue)
        {
            // Null values are rejected with a warning; nothing is stored or broadcast.
            if (configValue == null)
            {
                Debug.LogWarning(configType + " 을 null로 설정하려 했습니다.");
            }
            else
            {
                // Bloom is applied to the camera first. SetCameraBloom writes its own entry, which
                // the next line then replaces with the passed object.
                if (configType == ConfigType.CameraBloom)
                {
                    this.SetCameraBloom(configValue.GetValueBool());
                }
                this.Configs[configType] = configValue;
                // Every accepted write is broadcast, even one that repeats the current value.
                new GraphicsConfigChangedBroadcast { 
                    ConfigType = configType,
                    ConfigValue = configValue
                }.Dispatch();
            }
        }

        private void SetQuality(QualityOption qualityOption)
        {
            // There is no default case, so an undefined option such as one parsed from "5" applies
            // no preset but still unloads the pool and logs.
            switch (qualityOption)
            {
                case QualityOption.LowQuality:
                    this.SetAsLowQuality();
                    break;

                case QualityOption.NormalQuality:
                    this.SetAsNormalQuality();
                    break;

                case QualityOption.HighQuality:
                    this.SetAsHighQuality();
                    break;
            }
            // Runs after every preset applied through this method, so pooled effect prefabs are
            // dropped on each quality switch.
            EffectPrefabPool.UnloadAll();
            Debug.Log("Current Graphics Quality Setting: " + qualityOption);
        }

        private void SetTargetFPS(bool isLimited)
        {
            Application.targetFrameRate = !isLimited ? 60 : 30;
        }

        public override void Update()
        {
            float deltaTime = Time.deltaTime;
            this.timeFixed += deltaTime;
            // The vector is (t/20, t, 2t, 3t); at t = 10 s it is (0.5, 10, 20, 30).
            Shader.SetGlobalVector("_TimeFixed", new Vector4((float) (this.timeFixed / 20.0), (float) this.timeFixed, (float) (this.timeFixed * 2.0), (float) (this.timeFixed * 3.0)));
            // Frames and time spent while the card image render module is busy are left out of the
            // average.
            if (this.checkFrameCountPerSecond && !this.cardViewImageRenderModule.IsBusy())
            {
                this.frameCount++;
                this.frameDeltaSeconds += deltaTime;
                // A window closes after more than 7 s. For example, 180 frames in 7.2 s is 25 fps,
                // which is under 30, so high quality steps down unless the
                // DisableAutoQualityChange config is on. The counters reset either way.
                if (this.frameDeltaSeconds > 7.0)
                {
                    if (GraphicsConfig.IsHighQuality && ((((double) this.frameCount) / this.frameDeltaSeconds) < 30.0))
                    {
                        if (!GameSystem.IsConfigOn("DisableAutoQualityChange"))
                        {
                            // Calls the preset directly instead of SetQuality, so the effect pool
                            // is not unloaded here. The preset also clears
                            // checkFrameCountPerSecond, which ends measurement.
                            this.SetAsNormalQuality();
                        }
                    }
                    this.frameCount = 0;
                    this.frameDeltaSeconds = 0.0;
                }
            }
        }

        public class ConfigValue
        {
            public readonly string Value;

            private ConfigValue()
            {
            }

            public ConfigValue(string value)
            {
                // Null becomes an empty string, so Value is never null.
                this.Value = value ?? string.Empty;
            }
        }

        public class GraphicsConfigChangedBroadcast : MessageBase
        {
            public GraphicsConfigModule.ConfigType ConfigType;
            public GraphicsConfigModule.ConfigValue ConfigValue;

            /// <summary>
            /// Parses this broadcast's own value, so it means something only for Quality
            /// broadcasts. A QualityLimit broadcast with "10" would parse as HighQuality, and
            /// "True" would fail and also give HighQuality.
            /// </summary>
            public GraphicsConfigModule.QualityOption CurrentQuality => ConfigValue.GetValueQualityOption();
        }

        public class GraphicsConfigQuery : QueryBase
        {
            public GraphicsConfigModule.ConfigType ConfigType;
            /// <summary>
            /// OnQuery fills this field through its out parameter.
            /// </summary>
            [QueryReply]
            public GraphicsConfigModule.ConfigValue ConfigValue;
        }

        public class GraphicsConfigSetMessage : MessageBase
        {
            public GraphicsConfigModule.ConfigType ConfigType;
            public GraphicsConfigModule.ConfigValue ConfigValue;
        }

        public enum ConfigType
        {
            Quality,
            QualityLimit,
            Gyro,
            BattlefieldGyro,
            CardViewDetailReflection,
            CameraBloom,
            LeaderScaling,
            CharacterScaling,
            HandGlowing,
            BattlefieldEffect,
            EmissionRate,
            BurstRate,
            UseParticleMinimum,
            BattlefieldBackgroundMotion,
            UseHQTexture,
            NoFX,
            DepthMeshCard,
            EffectPolishing
        }

        /// <summary>
        /// The numbers order the options so that comparisons such as &lt;= NormalQuality work, and
        /// they are what OnRegistered matches the stored PlayerPrefs integer against.
        /// </summary>
        public enum QualityOption
        {
            LowQuality = -10,
            NormalQuality = 0,
            HighQuality = 10
        }
    }
}
