using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using JetBrains.Annotations;
using UnityEngine;
using Debug = UnityEngine.Debug;



namespace Melvezo
{

/// <summary>
/// 사용 방법은 ObjectPool을 참조.
/// Inject()/Uninject() 사용 시 NullReferenceException이 나온다면, 
/// Inject를 할 때 프리팹 매니저가 참조하지 않는 프리팹을 또는 SceneObjectAttribute 가 잘못된 경로를 참조했을 수도 있음.
/// </summary>
public class PrefabPool
{
	private static GameObject poolObj;
	private static Dictionary<string, Pool> pools = new Dictionary<string, Pool>();
	private static Dictionary< Type, ClassInfo> classInfoes = new Dictionary< Type, ClassInfo>();
	private static Dictionary<string, GameObject> instantiatedPrefabs = new Dictionary<string, GameObject>();
	private static Dictionary<string, GameObject> spawnedPrefabs = new Dictionary<string, GameObject>();

	private const BindingFlags FLAGS =
		BindingFlags.Instance|BindingFlags.Public|
		BindingFlags.NonPublic|BindingFlags.DeclaredOnly|
		BindingFlags.SetField|BindingFlags.SetProperty;



	////////////////////////////////////////////////
	// data types /////////////////////////////////
	////////////////////////////////////////////////
	private class Pool
	{
		public string Name;
		public GameObject Prefab;
		public List<GameObject> Instances = new List<GameObject>();
	}
	
	private class ClassInfo
	{
		public Type Type;
		public List<PrefabInfo> PrefabInfoes = new List<PrefabInfo>();
	}

	private class PrefabInfo
	{
		public MemberInfo MemberInfo; // Property or Field.
		public PropertyInfo PropertyInfo;
		public FieldInfo FieldInfo;
		public bool UsePool;
		public string RawName;
		public string PrefabName;
		public string Id;
		public string ParentPath;
		public string InstanceName;
		public string ChildPath;
		public bool DoNotInitializeTransform;
	}



	////////////////////////////////////////////////
	// pool control ///////////////////////////////
	////////////////////////////////////////////////
	public static GameObject PoolObject => (poolObj != null) ? poolObj : (poolObj = CreatePoolObject());


	public static void Cleanup()
	{
		UnloadAll();
		classInfoes.Clear();

		// 에디터 코드 실행시에는 Object.Destroy는 지연하는 시점에 오브젝트가 파괴되므로
		// 다른 데서 쓰는 이 매서드를 계속 가동하면 클린업 전에 다른 오브젝트가 참조를 획득하는 등의
		// 부류의 이슈가 생기므로, 에디터에선 즉시 파괴한다.
		if (Application.isEditor && !Application.isPlaying)
			UnityEngine.Object.DestroyImmediate(poolObj);
		else
			UnityEngine.Object.Destroy(poolObj);
		poolObj = null;
	}
	
	public static GameObject Spawn(string prefabName, string parentPath=null, string instanceName=null, bool leavePosRotAsIs=false)
	{
		Transform parentTr = (parentPath == null) ? null : GameObjectEx.Find<Transform>(parentPath);
		return Spawn(prefabName, parentTr, instanceName, leavePosRotAsIs);
	}
	
	public static GameObject Spawn(string prefabName, Transform parentTr, string instanceName=null, bool leavePosRotAsIs=false)
	{
		var pool = GetOrCreatePool(prefabName);
		if (pool == null)
			return null;

		var gameObj = (pool.Instances.Count > 0) ? pool.Instances.RemoveLast() : CreateInstance(pool, true);
		Arrange(gameObj, parentTr, instanceName, leavePosRotAsIs);
		gameObj.SetActive(pool.Prefab.activeSelf);
		gameObj.SendMessage("OnSpawn", SendMessageOptions.DontRequireReceiver);
		return gameObj;
	}
	
	public static GameObject Spawn(string prefabName, string parentPath, string instanceName, Vector3 pos)
	{
		return Spawn(prefabName, parentPath, instanceName, pos, Quaternion.identity);
	}
		
	public static GameObject Spawn(string prefabName, Transform parentTr, string instanceName, Vector3 pos)
	{
		return Spawn(prefabName, parentTr, instanceName, pos, Quaternion.identity);
	}
	
	public static GameObject Spawn(string prefabName, string parentPath, string instanceName, Vector3 pos, Quaternion rot)
	{
		Transform parentTr = (parentPath == null) ? null : GameObjectEx.Find<Transform>(parentPath);
		return Spawn(prefabName, parentTr, instanceName, pos, rot);
	}
	
	public static GameObject Spawn(string prefabName, Transform parentTr, string instanceName, Vector3 pos, Quaternion rot)
	{
		var obj = Spawn(prefabName, parentTr, instanceName, true);
		if (obj != null)
		{
			Transform tr = obj.transform;
			tr.localPosition = pos;
			tr.localRotation = rot;
		}
		return obj;
	}


	public static void Despawn(GameObject obj, bool wash=true)
	{
		Despawn(obj.GetComponent<PrefabTag>(), wash);
	}
	
	// beware: wash is important (if true):
	// 
	// 오브젝트 풀링을 하려면 오브젝트에 스크립팅으로 추가했던 참조를 제거해야 한다.
	// 만일 오브젝트 개체 자체도 파괴되거나 해제하는 것이라면 파괴되면서 알아서 함께 파괴되기 때문에 안심이지만
	// 그렇지 않은 경우에는 직접 참조를 제거해야 문제가 발생하지 않는데, 그 역할을 wash에서 한다.
	// 씬 내 오브젝트에 리시버 애트리뷰트로 레퍼런스를 컨테이너에 담는 종류의 상세한 경우에 제대로 동작을 안함.
	public static void Despawn(Component comp, bool wash=true)
	{
		var prefabTag = comp as PrefabTag ?? comp.GetComponent<PrefabTag>();
		if (prefabTag == null)
		{
			Debug.LogError("PrefabPool.Despawn(): Can't find the PrefabTag: " + comp.name);
			return;
		}
		if (prefabTag.UsePool == false)
		{
			Debug.LogError("PrefabPool.Despawn(): Created for not Pooled: " + comp.name);
			return;
		}

		var pool = pools.GetOrDefault(prefabTag.PrefabName);
		if (pool == null)
		{
			Debug.LogError("PrefabPool.Despawn(): Can't find the pool for: " + prefabTag.PrefabName);
			return;
		}

		var tr = comp.transform;
		if (wash)
			WashReference(tr);
		
		var gameObj = comp.gameObject;
		gameObj.SendMessage("OnDespawn", SendMessageOptions.DontRequireReceiver);			
		tr.SetParent(PoolObject.transform, false);
		gameObj.SetActive(false);

		#if SUF_DEBUG
		DebugCheckDuplication(pool.Instances, gameObj);
		#endif

		pool.Instances.Add(gameObj);
	}
	
	public static void DespawnAll<T>(List<T> list) where T : Component
	{
		for (var i=0; i<list.Count; i++)
		{
			T obj = list[i];
			if (obj != null)
				Despawn(obj.gameObject);
		}
		list.Clear();
	}
	
	public static void DespawnAll(List<GameObject> list)
	{
		for (var i=0; i<list.Count; i++)
		{
			GameObject obj = list[i];
			if (obj != null)
				Despawn(obj);
		}
		list.Clear();
	}
	
	
	public static GameObject Instantiate(string prefabName, string parentPath=null, string instanceName=null, bool leavePosRotAsIs=false)
	{
		Transform parentTr = (parentPath == null) ? null : GameObjectEx.Find<Transform>(parentPath);
		return Instantiate(prefabName, parentTr, instanceName, leavePosRotAsIs);
	}
	
	public static GameObject Instantiate(string prefabName, Transform parentTr, string instanceName=null, bool leavePosRotAsIs=false)
	{
		var pool = GetOrCreatePool(prefabName);
		if (pool == null)
			return null;

		GameObject gameObj = CreateInstance(pool, false);
		Arrange(gameObj, parentTr, instanceName, leavePosRotAsIs);
		return gameObj;
	}
	
	public static GameObject Instantiate(string prefabName, string parentPath, string instanceName, Vector3 pos)
	{
		return Instantiate(prefabName, parentPath, instanceName, pos, Quaternion.identity);
	}
		
	public static GameObject Instantiate(string prefabName, Transform parentTr, string instanceName, Vector3 pos)
	{
		return Instantiate(prefabName, parentTr, instanceName, pos, Quaternion.identity);
	}
	
	public static GameObject Instantiate(string prefabName, string parentPath, string instanceName, Vector3 pos, Quaternion rot)
	{
		Transform parentTr = (parentPath == null) ? null : GameObjectEx.Find<Transform>(parentPath);
		return Instantiate(prefabName, parentTr, instanceName, pos, rot);
	}
	
	public static GameObject Instantiate(string prefabName, Transform parentTr, string instanceName, Vector3 pos, Quaternion rot)
	{
		var obj = Instantiate(prefabName, parentTr, instanceName, true);
		if (obj != null)
		{
			Transform tr = obj.transform;
			tr.localPosition = pos;
			tr.localRotation = rot;
		}
		return obj;
	}
	
	
	// This method pre-creates pooled instances.
	// You can control the object creating hitch-timing by calling this.
	public static void Prepare(string prefabName, int count, bool leavePosRotAsIs=false)
	{
		var pool = GetOrCreatePool(prefabName);
		if (pool == null)
			return;

		while (pool.Instances.Count < count)
		{
			GameObject gameObj = CreateInstance(pool, true);
			gameObj.SetActive(false);
			if (leavePosRotAsIs == false)
			{
				Transform tr = gameObj.transform;
				tr.localPosition = Vector3.zero;
				tr.localRotation = Quaternion.identity;
			}
			pool.Instances.Add(gameObj);
		}
	}


	public static int PoolCount(string name)
	{
		Pool pool = pools.GetOrDefault(name);
		if (pool == null)
			return 0;
		else
			return pool.Instances.Count;
	}


	public static void Unload(string name)
	{
		Pool pool = pools.GetOrDefault(name);
		if (pool == null)
			return;
		
		for (var i=0; i<pool.Instances.Count; i++)
			UnityEngine.Object.Destroy(pool.Instances[i]);
		pool.Instances.Clear();
		pools.Remove(name);
	}

	
	public static void UnloadAll()
	{
		foreach (var pair in pools)
		{
			Pool pool = pair.Value;
			for (var i=0; i<pool.Instances.Count; i++)
				UnityEngine.Object.Destroy(pool.Instances[i]);
			pool.Instances.Clear();
		}
		pools.Clear();
	}


	public static void ShowPoolObject(bool value)
	{
		GameObject pool = PoolObject;
		pool.hideFlags = (value == false) ? HideFlags.HideInHierarchy : HideFlags.None;
	}
	
	
	
	////////////////////////////////////////////////
	// object injection ///////////////////////////
	////////////////////////////////////////////////
	public static void Inject(object obj)
	{
		var type = obj.GetType();
		var classInfo = classInfoes.GetOrDefault(type) ??
						CreateClassInfo(type);

		for (var i=0; i<classInfo.PrefabInfoes.Count; i++)
			InjectMember(obj, classInfo.PrefabInfoes[i]);
		
		instantiatedPrefabs.Clear();
		spawnedPrefabs.Clear();
	}

	public static void Uninject(object obj)
	{
		var type = obj.GetType();
		var classInfo = classInfoes.GetOrDefault(type);

		if (classInfo == null)
		{
			Debug.LogError("PrefabPool.Uninject(): This type have never created: " + type.Name);
			return;
		}

		for (var i=0; i<classInfo.PrefabInfoes.Count; i++)
			UninjectMember(obj, classInfo.PrefabInfoes[i]);

		if (0 < instantiatedPrefabs.Count)
		{
			foreach (var pair in instantiatedPrefabs) // Note: Uninstantiation.
			{
				GameObject prefab = pair.Value;
				UnityEngine.Object.Destroy(prefab);
			}
			instantiatedPrefabs.Clear();
		}

		if (0 < spawnedPrefabs.Count)
		{
			foreach (var pair in spawnedPrefabs)
			{
				GameObject prefab = pair.Value;
				Despawn(prefab, true);
			}
			spawnedPrefabs.Clear();
		}
	}



	////////////////////////////////////////////////
	// copying original ///////////////////////////
	////////////////////////////////////////////////
	public static GameObject GetOriginal(Component comp)
	{
		return GetOriginal(comp.gameObject);
	}

	public static GameObject GetOriginal(GameObject obj)
	{
		var tag = obj.GetComponent<PrefabTag>();

		if (tag == null)
		{
			Debug.LogError("PrefabPool.GetOriginal(): Can't find the PrefabTag: " + obj.transform.GetFullName());
			return null;
		}

		return GetOriginal(tag.PrefabName);
	}

	public static GameObject GetOriginal(string prefabName)
	{
		var pool = pools.GetOrDefault(prefabName);

		if (pool == null)
		{
			Debug.LogError("PrefabPool.GetOriginal(): Can't find the pool: " + prefabName);
			return null;
		}

		return pool.Prefab;
	}
	
	

	////////////////////////////////////////////////
	// helper methods /////////////////////////////
	////////////////////////////////////////////////
	private static GameObject CreatePoolObject()
	{
		var obj = new GameObject("PrefabPool");
		obj.SetActive(false);
		obj.hideFlags = HideFlags.HideInHierarchy;
		return obj;
	}
	
	private static Pool GetOrCreatePool(string name)
	{
		Pool pool = pools.GetOrDefault(name);
	
		if (pool == null)
		{
			GameObject prefab = Resources.Load<GameObject>(name);
			if (prefab == null)
			{
				Debug.LogError("PrefabPool.GetOrCreatePool(): No such Prefab: " + name);
				return null;
			}
			
			pool = new Pool();
			pool.Name = name;
			pool.Prefab = prefab;
			pools.Add(pool.Name, pool);
		}
		
		return pool;
	}

	private static GameObject CreateInstance(Pool pool, bool usePool)
	{
		var gameObj = (GameObject) UnityEngine.Object.Instantiate(pool.Prefab);
		PrefabTag tag = gameObj.GetOrAddComponent<PrefabTag>();
		tag.PrefabName = pool.Name;
		tag.UsePool = usePool;
		return gameObj;
	}
	
	[Conditional("SUF_DEBUG")]
	[AssertionMethod]
	private static void DebugCheckDuplication(List<GameObject> pool, GameObject gameObj)
	{
		if (pool.Contains(gameObj))
			throw new Exception("Same object despawned again: " + gameObj.transform.GetFullName());
	}
	
	private static void Arrange(GameObject obj, Transform parentTr, string instanceName, bool leavePosRotAsIs)
	{
		Transform tr = obj.transform;
		tr.SetParent(parentTr, false);
		
		if (instanceName != null)
			obj.name = instanceName;

		if (leavePosRotAsIs == false)
		{
			tr.localPosition = Vector3.zero;
			tr.localRotation = Quaternion.identity;
		}
	}
	
	
	// 사용되지 않을 오브젝트에 남아있는 레퍼런스를 제거한다.
	private static void WashReference(Transform tr)
	{
		UnityAssistant.SetReceiver(tr, null); // wash ScriptReceiver
		var tc = tr.GetComponent<TagComponent>();
		if (tc != null)
			tc.Tag = null; // wash TagComponent

		for (var i=0; i<tr.childCount; i++)
			WashReference(tr.GetChild(i));
	}
	
	// 오브젝트의 머테리얼을 원본 프리팹의 머테리얼로 돌린다.
	private static void Revert(Transform tr, GameObject prefab)
	{
		var rend = tr.GetComponent<Renderer>();
		var originalRend = prefab.GetComponent<Renderer>();
		if (rend != null && originalRend != null)
			rend.sharedMaterial = originalRend.sharedMaterial;

		for (var i=0; i<tr.childCount; i++)
			Revert(tr.GetChild(i), prefab);
	}
	
	
	
	////////////////////////////////////////////////
	// inject helpers /////////////////////////////
	////////////////////////////////////////////////
	private static ClassInfo CreateClassInfo(Type type)
	{
		var classInfo = new ClassInfo();
		classInfo.Type = type;
		classInfoes.Add(classInfo.Type, classInfo);
		
		// Note: We should check the attributes on base class too.
		for (; type != typeof(System.Object); type = type.BaseType)
		{
			MemberInfo[] members = type.GetMembers(FLAGS);
			foreach (MemberInfo m in members)
			{
				if (m.IsDeclaredOn(type) == false)
				{
					continue;
				} 
				
				ProcessPrefabAttribute(classInfo, m);
			}
		}
		return classInfo;
	}

	private static void ProcessPrefabAttribute(ClassInfo classInfo, MemberInfo m)
	{
		var attribute = m.GetAttribute<PrefabAttribute>(false);
		if (attribute == null)
			return;

		var info = new PrefabInfo();
		info.MemberInfo = m;
		info.PropertyInfo = m as PropertyInfo;
		info.FieldInfo = m as FieldInfo;
		info.UsePool = attribute.UsePool;
		info.RawName = attribute.PrefabName;
		info.ParentPath = attribute.ParentPath;
		info.InstanceName = attribute.InstanceName;
		info.ChildPath = attribute.ChildPath;
		info.DoNotInitializeTransform = attribute.DoNotInitializeTransform;
		ParseNamePart(info.RawName, out info.PrefabName, out info.Id);
		classInfo.PrefabInfoes.Add(info);
	}

	private static void ParseNamePart(string rawName, out string name, out string id)
	{
		int hashTagIndex = rawName.LastIndexOf('#');
		if (hashTagIndex == -1)
		{
			name = rawName;
			id = string.Empty;
		}
		else
		{
			name = rawName.Substring(0, hashTagIndex);
			if (rawName.Length <= hashTagIndex+1)
			{
				Debug.LogWarning("PrefabPool.ParseNamePart(): No Id Part: " + rawName);
				id = string.Empty;
			}
			else
			{
				id = rawName.Substring(hashTagIndex+1, rawName.Length-hashTagIndex-1);
			}
		}
	}

	private static GameObject CreatePrefab(PrefabInfo info)
	{
		// 풀 사용/미사용 처리 단계.
		if (info.UsePool)
		{
			GameObject prefab = spawnedPrefabs.GetOrDefault(info.RawName);
			if (prefab == null)
			{
				prefab = Spawn(info.PrefabName, info.ParentPath, info.InstanceName, info.DoNotInitializeTransform);
				if (prefab != null)
					spawnedPrefabs.Add(info.RawName, prefab);
			}
			return prefab;
		}
		else
		{
			GameObject prefab = instantiatedPrefabs.GetOrDefault(info.RawName);
			if (prefab == null)
			{
				prefab = Instantiate(info.PrefabName, info.ParentPath, info.InstanceName , info.DoNotInitializeTransform);
				if (prefab != null)
					instantiatedPrefabs.Add(info.RawName, prefab);
			}
			return prefab;
		}
	}

	private static GameObject FindPrefabRoot(GameObject gameObj)
	{
		for (Transform tr = gameObj.transform; tr != null; tr = tr.parent)
		{
			var prefabTag = tr.GetComponent<PrefabTag>();
			if (prefabTag != null)
				return tr.gameObject;
		}
		return null;
	}

	private static void InjectMember(object obj, PrefabInfo info)
	{
		GameObject prefab = CreatePrefab(info);
		if (prefab == null)
		{
			Debug.LogError("PrefabPool.InjectMember(): Can't find the Prefab: " + info.RawName);
			return;
		}

		if (info.ChildPath.IsNullOrEmpty() == false)
		{
			prefab = prefab.FindChild(info.ChildPath);
			if (prefab == null)
			{
				Debug.LogError("PrefabPool.InjectMember(): Can't find the Child: " + info.RawName + " / " +  info.ChildPath);
				return;
			}
		}
		
		if (info.PropertyInfo != null)
		{
			if (info.PropertyInfo.PropertyType == typeof(GameObject))
			{
				info.PropertyInfo.SetValue(obj, prefab, null);
			}
			else
			{
				// Inject only first component.
				Component comp = prefab.GetComponent(info.PropertyInfo.PropertyType);

				if (comp == null)
				{
					Debug.LogError("PrefabPool.InjectMember(): Can't find the Component: " + info.PropertyInfo.DumpString() + " / " +  info.RawName);
					return;
				}

				info.PropertyInfo.SetValue(obj, comp, null);
			}
		}
		else if (info.FieldInfo != null)
		{
			if (info.FieldInfo.FieldType == typeof(GameObject))
			{
				info.FieldInfo.SetValue(obj, prefab);
			}
			else
			{
				// Inject only first component.
				Component comp = prefab.GetComponent(info.FieldInfo.FieldType);

				if (comp == null)
				{
					Debug.LogError("PrefabPool.InjectMember(): Can't find the Component: " + info.FieldInfo.DumpString() + " / " +  info.RawName);
					return;
				}

				info.FieldInfo.SetValue(obj, comp);
			}
		}
		else
		{
			Debug.LogError("PrefabPool.InjectMember(): FAIL: " + info.MemberInfo.DumpString());
		}
	}

	private static void UninjectMember(object obj, PrefabInfo info)
	{
		GameObject prefab = null;

		if (info.PropertyInfo != null)
		{
			if (info.PropertyInfo.PropertyType == typeof(GameObject))
			{
				prefab = info.PropertyInfo.GetValue(obj, null) as GameObject;
			}
			else
			{
				var comp = info.PropertyInfo.GetValue(obj, null) as Component;
				if (comp != null)
					prefab = comp.gameObject;
			}

			info.PropertyInfo.SetValue(obj, null, null);
		}
		else if (info.FieldInfo != null)
		{
			if (info.FieldInfo.FieldType == typeof(GameObject))
			{
				prefab = info.FieldInfo.GetValue(obj) as GameObject;
			}
			else
			{
				var comp = info.FieldInfo.GetValue(obj) as Component;
				if (comp != null)
					prefab = comp.gameObject;
			}

			info.FieldInfo.SetValue(obj, null);
		}
		else
		{
			Debug.LogError("PrefabPool.InjectMember(): FAIL: " + info.MemberInfo.DumpString());
			return;
		}

		if (prefab == null)
		{
			Debug.LogError("PrefabPool.UninjectMember(): Injected member should not be set to null: " + info.MemberInfo.DumpString());
			return;
		}

		if (info.ChildPath.IsNullOrEmpty() == false)
		{
			// Find the prefab root.
			prefab = FindPrefabRoot(prefab);
		}

		if (info.UsePool)
			spawnedPrefabs.TryAdd(info.RawName, prefab);
		else
			instantiatedPrefabs.TryAdd(info.RawName, prefab);
	}
}



////////////////////////////////////////////////
// attribute //////////////////////////////////
////////////////////////////////////////////////
[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
[MeansImplicitUse(ImplicitUseKindFlags.Assign)]
public class SceneObjectAttribute : Attribute
{
	public string		Path;
	public string[]		PathTokens;
	
	public SceneObjectAttribute(string path)
	{
		Path = path;
		if (path.IsNullOrEmpty())
			return;

		PathTokens = path.Split(Separator.SLASH_SEPARATOR, StringSplitOptions.RemoveEmptyEntries);
	}
	
	public bool IsLocalPath => PathTokens.IsNullOrEmpty() == false && PathTokens[0] == ".";
}
}
