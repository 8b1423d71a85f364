/*
 * Scene component whose only content is a public card name field.
 */
using System;
using ClientMV.AssetBundle;
using ClientMV.Data;
using ClientMV.Presentation;
using Melvezo;
using IxmeZa;
using Sirenix.OdinInspector;
using UnityEngine;
using Object = UnityEngine.Object;

public class CutInDebug : MonoBehaviour
{
    public string CardName;
}
