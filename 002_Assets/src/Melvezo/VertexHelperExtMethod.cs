/*
 * Reads every vertex position of a UI mesh under construction into a new list, in vertex index
 * order.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Melvezo
{
	public static class VertexHelperExtMethod
	{
		/// <summary>
		/// 메시에 들어 있는 정점들의 위치 (정점 순서대로).
		/// </summary>
		public static List<Vector3> GetPositions(this VertexHelper vh)
		{
			var positions = new List<Vector3>(vh.currentVertCount);
			// One UIVertex is reused because PopulateUIVertex overwrites it for each index.
			var vertex = new UIVertex();
			for (int i = 0; i < vh.currentVertCount; ++i)
			{
				vh.PopulateUIVertex(ref vertex, i);
				positions.Add(vertex.position);
			}
			return positions;
		}
	}
}
