/*
 * Empty MonoBehaviour component that declares no fields or methods.
 */
using ClientMV.CardLevelUpScene;
using Melvezo;
using UnityEngine;

public class CardLevelUpDebug : MonoBehaviour
{
}
