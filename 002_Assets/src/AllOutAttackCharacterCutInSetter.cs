/*
 * Fills an all-out-attack cut-in prefab with one character's art. SetCharacterCutIn builds the
 * depth-map mesh, puts the same character sprite into every listed image resized to a fixed
 * height, and sets the background sprite. The getters hand the background image, mesh and base
 * rect to the sequence that drives the cut-in.
 */
using ClientMV.AssetBundle;
using ClientMV.Data;
using ClientMV.Presentation;
using IxmeZa;
using Melvezo;
using UnityEngine;
using UnityEngine.UI;

public class AllOutAttackCharacterCutInSetter : MonoBehaviour
{
    [SerializeField] private Image backgroundImage;
    [SerializeField] private Image[] characterImages;

    [SerializeField] private CanvasDepthMapMeshCharacter depthMapMesh;

    [SerializeField] private RectTransform baseRect;

    public Image BackgroundImage
    {
        get
        {
            return backgroundImage;
        }
    }

    public CanvasDepthMapMeshCharacter CharacterDepthMapMesh
    {
        get
        {
            return depthMapMesh;
        }
    }

    public RectTransform BaseRectTransform
    {
        get
        {
            return baseRect;
        }
    }

    public void SetCharacterCutIn(string characterName)
    {
        depthMapMesh.Generate(characterName);

        // The sprite is loaded once and shared by all images.
        var characterSprite = AssetBundleManager.LoadCardAsset<Sprite>(characterName, "character");
        foreach(var img in characterImages)
        {
            img.sprite = characterSprite;
            img.ResizeImageWithHeight(MagicNumbers.OLD_CARDIMAGE_HEIGHT);
        }

        backgroundImage.sprite = AssetBundleManager.LoadCardAsset<Sprite>(characterName, "bg");
    }
}
