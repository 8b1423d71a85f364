using System;
using UnityEngine;

//사용법
// [BlankLineHeader] 인스펙터에서 다음 항목(보통 LineHeader) 앞에 빈 줄을 하나 둔다.
[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property, AllowMultiple = true)]
public class BlankLineHeaderAttribute : PropertyAttribute
{
}
