/*
 * Holds references for one world-map prop: its transform, stage name, optional detail object and
 * transform, the enclosing Canvas, and a camera offset that starts at zero. IsDetail is true only
 * when both detail references are set.
 */
using UnityEngine;

namespace ClientMV.Worldmap
{
    public class WorldmapProp
    {
        public Transform Transform;
        public string StageName;
        public GameObject Detail;
        public Transform DetailTransform;
        public Canvas Layer;
        public Vector3 CameraOffset;

        public WorldmapProp(Transform transf, string stageName, GameObject detail, Transform detailTransf)
        {
            Transform = transf;
            StageName = stageName;
            Detail = detail;
            DetailTransform = detailTransf;
            CameraOffset = Vector3.zero;
            // GetComponentInParent also checks the transform itself, and returns null when no
            // Canvas is found.
            Layer = transf.GetComponentInParent<Canvas>();
        }

        public void SetOffest(Vector3 offset)
        {
            CameraOffset = offset;
        }

        public bool IsDetail()
        {
            return (Detail != null) && (DetailTransform != null);
        }

    }

}
