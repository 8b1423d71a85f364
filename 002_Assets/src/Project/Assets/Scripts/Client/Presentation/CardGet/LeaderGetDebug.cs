using ClientMV.CardGetScene;
using EvtaRel.Protocol;
using DG.Tweening;
using Melvezo;
using UnityEngine;

public class LeaderGetDebug : MonoBehaviour
{
}
