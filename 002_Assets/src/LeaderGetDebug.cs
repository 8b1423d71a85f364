/*
 * Declares an empty MonoBehaviour component with no fields, methods or Unity messages.
 */
using ClientMV.CardGetScene;
using DG.Tweening;
using Melvezo;
using UnityEngine;

public class LeaderGetDebug : MonoBehaviour
{
}
