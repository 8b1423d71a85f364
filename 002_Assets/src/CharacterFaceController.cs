/*
 * Shows a row of character faces, one per card name, under this UI transform.
 * UpdateCharacterFaceController rebuilds the faces only when the name list has changed. For each
 * name it instantiates the prefab that Start loaded, then scales and offsets the face image from
 * the card's view data. It places each face along a sloped line through CalculatePositionByIndex,
 * and ResetCharacterFaces removes the previous faces first. Start must have run before the first
 * update, or there is no prefab to instantiate.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using static ClientMV.Data.DB;
using Melvezo;
using ClientMV.AssetBundle;

public class CharacterFaceController : MonoBehaviour 
{
    GameObject prefab;
    /// <summary>
    /// Copy of the last names applied, compared element by element to skip rebuilds. It stays null
    /// until the first update.
    /// </summary>
    List<string> currentNames;

    readonly string prefabPath = "Prefabs/UI/CharacterFace";

    void Start () 
    {
        prefab = IxmeZa.BundleResources.Load<GameObject>(prefabPath);
	}

    public void UpdateCharacterFaceController(List<string> cardNames)
    {
        // On the first call there are no faces to destroy, so the faces are built without a reset.
        if (currentNames == null)
        {
            currentNames = new List<string>();
            currentNames.AddRange(cardNames);
        }
        else 
        {
            if (currentNames.Count == cardNames.Count)
            {
                bool isDifferent = false;
                for(int i=0; i<cardNames.Count; i++)
                {
                    // A mismatch at any position marks the list as changed, so the same names in
                    // another order still cause a rebuild.
                    isDifferent |= !currentNames[i].Equals(cardNames[i]);
                }

                if (!isDifferent)
                {
                    return;
                }
            }

            currentNames = new List<string>();
            currentNames.AddRange(cardNames);
            ResetCharacterFaces();
        }

        for(int i=0; i<cardNames.Count; i++)
        {
            var instance = Instantiate(prefab, this.transform);
            instance.SetActive(true);
            Image faceImage = instance.transform.Find("Mask/FaceArea/Face").GetComponent<Image>();
            faceImage.sprite = AssetBundleManager.LoadCardAsset<Sprite>(cardNames[i], "character");
            faceImage.rectTransform.pivot = new Vector2(0.5f, 0.5f);
            faceImage.rectTransform.anchorMax = new Vector2(0.5f, 0.5f);
            faceImage.rectTransform.anchorMin = new Vector2(0.5f, 0.5f);

            float scaleX = CardDataRepository.FindCardCompactViewData(cardNames[i]).CharacterScale.ToVector3().x * 0.52f;
            float scaleY = CardDataRepository.FindCardCompactViewData(cardNames[i]).CharacterScale.ToVector3().y * 0.52f;

            faceImage.rectTransform.localScale = new Vector3(scaleX, scaleY, 1);

            Vector2 position = CardDataRepository.FindCardViewFaceData(cardNames[i]).FacePosition.ToVector2();

            // Offsets the image by the negated face position times the scale, so the face point
            // lands on the centered anchor. For example, a face position of (10, 20) with a scale
            // of (0.5, 0.5) gives (-5, -10).
            faceImage.rectTransform.anchoredPosition = new Vector2(position.x * scaleX * -1f, position.y * scaleY * -1f);
            instance.transform.SetAsLastSibling();
            // Later names are drawn on top and get lower indexes. The last name sits at index 0,
            // nearest the start of the row, and the first name sits farthest out.
            instance.GetComponent<RectTransform>().anchoredPosition = CalculatePositionByIndex(cardNames.Count - 1 - i, cardNames.Count);
        }
    }

    public void ResetCharacterFaces()
    {
        // Walks backwards over the children that carry a PrefabTag and destroys each GameObject.
        // The null check skips entries that are already gone.
        List<PrefabTag> childs = transform.FindChilds<PrefabTag>();

        for(int i=childs.Count - 1; i>=0; i--)
        {
            if (childs[i] != null)
            {
                Destroy(childs[i].gameObject);
            }
        }
    }

    /// <summary>
    /// Up to four faces are spaced 25 units apart; more faces are spread over 130 units, and y
    /// follows the line y = 0.172x + 2.564. For 5 faces at index 4, x = -12 - 26*4 = -116 and y ≈
    /// -17.39. For 3 faces at index 2, x = -62 and y = -8.1.
    /// </summary>
    static Vector2 CalculatePositionByIndex(int index, int totalCount)
    {
        float x;

        if (totalCount > 4)
        {
            x = -12f - (130f / totalCount * index);
        }
        else
        {
            x = -12f -(25 * index);
        }
        
        var y = x * 0.172f + 2.564f;
        return new Vector2(x, y);
    }
}
