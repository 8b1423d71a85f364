/*
 * Loads a card's character sprite and depth map from asset bundles and hands both textures to the
 * base Generate, which builds the mesh.
 */
using UnityEngine;
using ClientMV.AssetBundle;
using Sirenix.OdinInspector;

namespace ClientMV.Presentation
{
    public class CanvasDepthMapMeshCharacter : CanvasDepthMapMesh
    {
        public string CardName { get; private set; }

        [Button("Generate")]
        public void Generate(string cardName)
        {
            // This is set before either load, so it keeps the name even when a load fails and no
            // mesh is made.
            CardName = cardName;
            var sprite = AssetBundleManager.LoadCardAsset<Sprite>(cardName, "character");
            if ( sprite == null )
            {
                Debug.LogError( cardName + " 텍스쳐 로드 실패" );
                return;
            }

            var texture = AssetBundleManager.LoadDefaultResolutionCardAsset<Texture2D>(cardName, "depthmap");
            if (texture == null)
            {
                Debug.LogError(cardName + "에 depthmap이 존재하지 않습니다.");
                return;
            }

            // The sprite's whole texture is used as the main texture.
            Generate(sprite.texture, texture);
        }
    }
}
