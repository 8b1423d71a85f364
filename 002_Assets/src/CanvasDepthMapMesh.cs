/*
 * Declares a MonoBehaviour component whose Start and Update methods have empty bodies.
 */
using UnityEngine;
using UnityEngine.UI;
using Melvezo;
using ClientMV.Sound;
using UnityEngine.Rendering;
using UnityEngine.Events;

public class CanvasDepthMapMeshFX : MonoBehaviour
{

    void Start()
    {
    }

    void Update()
    {

    }

}
