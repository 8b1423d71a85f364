using ClientMV.Presentation;
using UnityEngine;
using UnityEngine.Timeline;

namespace ClientMV.Presentation
{
}
