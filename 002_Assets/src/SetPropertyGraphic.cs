/*
 * Acts as a material modifier on a UI Graphic, in edit mode as well as play mode. SetFloat and
 * SetColor store property overrides in dictionaries and raise a dirty flag. Update passes that
 * flag to the Graphic as SetMaterialDirty, and the Graphic then rebuilds through
 * GetModifiedMaterial. That method reuses one material, recopies the base material into it and
 * reapplies every stored override.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Sirenix.OdinInspector;

using Melvezo;

[RequireComponent(typeof(Graphic))]
[ExecuteInEditMode]
public partial class SetPropertyGraphic : MonoBehaviour, IMaterialModifier
{
    void Update()
    {
        if (needsToSetMaterialDirty)
        {
            if (targetGraphic != null)
            {
                targetGraphic.SetMaterialDirty();
                // The flag is cleared only once a Graphic exists, so the request carries over to
                // later frames until then.
                needsToSetMaterialDirty = false;
            }
        }
    }

    public void SetFloat(string propertyName, float value)
    {
        if (targetGraphic == null)
        {
            targetGraphic = transform.GetComponent<Graphic>();
        }

        // A float within Approximately of its stored value leaves the flag alone, while a new name
        // or a changed value raises it.
        if (propertyFloat.ContainsKey(propertyName))
        {
            if (propertyFloat[propertyName].Approximately(value) == false)
            {
                needsToSetMaterialDirty = true;
            }
        }
        else
        {
            needsToSetMaterialDirty = true;
        }

        propertyFloat.AddOrUpdate(propertyName, value);
    }
    public void SetColor(string propertyName, Color value)
    {
        if (targetGraphic == null)
        {
            targetGraphic = transform.GetComponent<Graphic>();
        }

        // Colors always raise the flag, even when the stored value is unchanged.
        needsToSetMaterialDirty = true;
        propertyColor.AddOrUpdate(propertyName, value);
    }

    public Material GetModifiedMaterial(Material baseMaterial)
    {
        if (modifiedMaterial == null)
        {
            modifiedMaterial = new Material(baseMaterial);
        }
        modifiedMaterial.CopyPropertiesFromMaterial(baseMaterial);

        foreach (var element in propertyFloat)
        {
            modifiedMaterial.SetFloat(element.Key, element.Value);
        }
        foreach (var element in propertyColor)
        {
            modifiedMaterial.SetColor(element.Key, element.Value);
        }

        return modifiedMaterial;
    }
}
