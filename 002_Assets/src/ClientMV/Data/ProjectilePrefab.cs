/*
 * Holds a projectile's prefab resource path, which Json.NET fills through the one-argument
 * constructor; the parameterless constructor leaves it empty.
 */
using IxmeZa;
using Newtonsoft.Json;
using UnityEngine;

namespace ClientMV.Data {
	public class ProjectilePrefab {
		[JsonProperty, ResourcePath(typeof(GameObject), ".prefab")]
		public string Prefab { get; private set; }
		
		[JsonConstructor]
		public ProjectilePrefab(string prefab) {
			Prefab = prefab;
		}

		public ProjectilePrefab() {
			Prefab = string.Empty;
		}
	}
}
