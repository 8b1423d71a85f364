using Spine.Unity;
using ClientMV.Presentation;
using UnityEngine;
using UnityEngine.UI;
using Animator = UnityEngine.Animator;

namespace ClientMV.Presentation
{
}
