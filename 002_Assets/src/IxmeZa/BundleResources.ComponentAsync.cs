/*
 * Loads an asset by path asynchronously as a ChoreReturn<T> enumerator; Component types load their
 * GameObject and call GetComponent, other types load directly.
 */
using System;
using System.Collections.Generic;
using Melvezo;
using UnityEngine;
using Os = UnityEngine.Object;

namespace IxmeZa
{
	// Resources.Load의 비동기형 버전입니다.
	public static partial class BundleResources
	{
		public static IEnumerator<ChoreReturn<T>> LoadComponentAsync<T>(string assetPath) where T : Os
		{
			// IsSubclassOf excludes Component itself, so T = Component takes the direct-load
			// branch.
			if (typeof(T).IsSubclassOf(typeof(Component)) == true)
			{
				var objectOp = WaitFor.Return(BundleResources.LoadAsyncInternal<GameObject>(assetPath));
				yield return (ChoreReturn<T>)ChoreReturn.Control(objectOp);
				// A null GameObject skips GetComponent and falls through to default(T).
				if (objectOp.Value != null)
				{
					yield return ChoreReturn.Return(objectOp.Value.GetComponent<T>());
				}
			}
			else
			{
				var assetOp = WaitFor.Return(BundleResources.LoadAsyncInternal<T>(assetPath));
				yield return (ChoreReturn<T>)ChoreReturn.Control(assetOp);
				yield return ChoreReturn.Return(assetOp.Value);
			}
			yield return ChoreReturn.Return(default(T));
		}

	}
}
