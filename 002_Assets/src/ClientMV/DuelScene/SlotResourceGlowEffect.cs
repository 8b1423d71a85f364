/*
 * Manages a glow effect placed at a slot's position and created under a parent that
 * Spawn(Transform) records. On the two stage IDs checked in IsSpikeBrokenStage, a static spark
 * group loops at any quality. Elsewhere only high quality plays a timeline effect, and other
 * qualities create nothing. After RegisterSelf, each quality change removes the effect and, while
 * Enabled, recreates it under the recorded parent.
 */
using Melvezo;
using UnityEngine;

namespace ClientMV.DuelScene
{
    class SlotResourceGlowEffect
    {
	    public bool Enabled { get; set; }

	    private ClientMV.Presentation.PlayableDirectorHelper effectTimeline;
	    private GameObject effect;
	    private Transform parent;
	    private Slot slot;
	    
	    private GraphicsConfigChangeHandler qualityChangeHandler = new GraphicsConfigChangeHandler(GraphicsConfigModule.ConfigType.Quality);

	    public SlotResourceGlowEffect(Slot slot)
	    {
		    this.slot = slot;
		    
		    // Reuses the parent stored by the last Spawn(Transform) call, so that call must come
		    // before any quality change can produce an effect.
		    qualityChangeHandler.OnLowQuality = _ =>
		    {
			    Despawn();
			    if (Enabled)
			    {
				    Spawn();
			    }
		    };
            
		    qualityChangeHandler.OnNormalQuality = _ =>
		    {
			    Despawn();
			    if (Enabled)
			    {
				    Spawn();
			    }
		    };
            
		    qualityChangeHandler.OnHighQuality = _ =>
		    {
			    Despawn();
			    if (Enabled)
			    {
				    Spawn();
			    }
		    };
	    }
	    
	    public void RegisterSelf()
	    {
		    qualityChangeHandler.RegisterSelf();
	    }
	    
	    public void UnregisterSelf()
	    {
		    qualityChangeHandler.UnregisterSelf();
	    }

	    public void Spawn(Transform parent)
        {
            this.parent = parent;
            // The parent is recorded even when disabled. In that case any existing effect is left
            // in place, because Despawn is skipped.
            if (Enabled == false)
            {
                return;
            }

            Despawn();
            
            Spawn();
        }

        private void Spawn()
        {
	        // The stage check comes first, so those stages get the static group regardless of
	        // quality.
	        if (IsSpikeBrokenStage())
	        {
		        effect = ClientMV.CommonTools.EffectTool.PlayLoop("Prefabs/FX/Fx_Duel_SlotSparkStaticResourcesGroup", parent);
	        }
	        else if (GraphicsConfig.IsHighQuality)
	        {
		        effectTimeline = ClientMV.CommonTools.DirectorTool.PlayOnce("Prefabs/FX/Fx_Duel_SlotResource_Discover", parent);
		        effect = effectTimeline.gameObject;
	        }
	        
	        // Despawn runs before every Spawn, so effect is null here unless one of the branches
	        // created it.
	        if (effect != null)
	        {
		        // The world position is copied once and not parented to the slot, so the effect
		        // does not follow later slot movement.
		        effect.transform.position = slot.transform.position;
	        }
        }

        /// <summary>
        /// Looks up the duel module on every call and returns false when none is registered.
        /// </summary>
        private bool IsSpikeBrokenStage()
        {
            var duelSceneMain = GameSystem.FindModule<DuelSceneMainModule>();
            
            
            if (duelSceneMain != null)
            {
	            var stageID = duelSceneMain.Duel.StageID;

	            return stageID == 100208 || stageID == 100209;
            }
            return false;
        }
        
        public void Despawn()
        {
	        if (effect != null)
	        {
		        // Both kinds of effect are removed through DirectorTool.Destroy. Clearing both
		        // fields keeps Show from touching the old timeline.
		        ClientMV.CommonTools.DirectorTool.Destroy(effect);
		        effectTimeline = null;
		        effect = null;
	        }
        }
        
        /// <summary>
        /// A timeline that is still playing is left alone. Otherwise the timeline helper is reset
        /// before the object is activated. The static spark group has no timeline and is simply
        /// activated.
        /// </summary>
        public void Show()
        {
	        if (effect != null)
	        {
		        if (effectTimeline != null && effectTimeline.IsPlaying)
		        {
			        return;
		        }

		        if (effectTimeline != null)
		        {
			        effectTimeline.Reset();
		        }
		        effect.SetActive(true);
	        }
        }

        public void Hide()
        {
	        if (effect != null)
	        {
		        effect.SetActive(false);
	        }
        }
    }
}
