/*
 * Shows or hides scene objects according to the graphics quality setting. The toggle compares the
 * Quality config value against a minimum and switches its own GameObject. The helper switches its
 * direct children on or off from one flag per quality level. It re-evaluates on enable and on each
 * GraphicsConfigSetMessage it receives while registered.
 */
using Melvezo;
using UnityEngine;
using UnityEngine.UI;

namespace ClientMV {
[DisallowMultipleComponent]
public partial class GraphicQualityOptionAffectedToggle : MonoBehaviour {
    void Awake() {
        // Registration is tied to Awake and OnDestroy rather than OnEnable and OnDisable, so
        // hiding this GameObject through SetActive does not unregister it.
        graphicsConfigChangeHandler.RegisterSelf();
        graphicsConfigChangeHandler.OnLowQuality = value => SetActive(value.GetValueQualityOption());
        graphicsConfigChangeHandler.OnNormalQuality = value => SetActive(value.GetValueQualityOption());
        graphicsConfigChangeHandler.OnHighQuality = value => SetActive(value.GetValueQualityOption());

        // Reads the current Quality setting so the object starts in the right state without
        // waiting for a callback.
        SetActive(GraphicsConfig.GetConfigValue(GraphicsConfigModule.ConfigType.Quality).GetValueQualityOption());
    }

    void OnDestroy() {
        graphicsConfigChangeHandler.UnregisterSelf();
    }

    void SetActive(GraphicsConfigModule.QualityOption qualityOption) {
        // The comparison uses the enum's underlying order, so the object stays active only when
        // the option is at or above minimumQuality.
        this.gameObject.SetActive(qualityOption >= minimumQuality);
    }
}

[DisallowMultipleComponent]
public partial class GraphicsConfigHelper : MonoBehaviour {
    [UnityHandler]
    void OnEnable() {
        // Registering before Refresh hooks the helper up for config messages, and its children
        // match the current setting as soon as it is enabled.
        GameSystem.RegisterObject(this, null);
        Refresh();
    }

    [UnityHandler]
    void OnDisable() {
        GameSystem.UnregisterObject(this, null);
    }

    void Refresh() {
        // Stays true if no quality flag is set. The checks are not exclusive, so a later true flag
        // overrides an earlier one, with High taking precedence.
        bool shouldShowChildren = true;

        if (GraphicsConfig.IsLowQuality)
            shouldShowChildren = showChildrenWhenLowQuality;

        if (GraphicsConfig.IsNormalQuality)
            shouldShowChildren = showChildrenWhenNormalQuality;

        if (GraphicsConfig.IsHighQuality)
            shouldShowChildren = showChildrenWhenHighQuality;

        // Only direct children are toggled, and deeper descendants follow through their parent's
        // active state.
        for (var i = 0; i < transform.childCount; i++) {
            transform.GetChild(i).gameObject.SetActive(shouldShowChildren);
        }
    }

    [Handler]
    void OnChangeConfig(GraphicsConfigModule.GraphicsConfigSetMessage msg) {
        Refresh();
    }
}
}
