/*
 * Keeps static caches and pools of Unity materials so callers can get per-state copies or recycled
 * materials without creating and destroying them by hand. Three schemes share this class.
 * Path-managed copies are keyed by resource path and a state string. Managed copies are keyed by a
 * source material and a state. Pools are keyed by resource path or by shader; Spawn hands
 * materials out and Despawn takes them back. Each scheme owns the materials it creates and
 * destroys them in its own unload call, so callers must not destroy them. Cleanup empties all
 * three schemes and logs any pooled material still checked out.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

namespace Melvezo
{
    public static class MaterialEx
    {
        ////////////////////////////////////////////////////////////////////////
        // New instantiation

        public static Material Instantiate(string path)
        {
            // Returns a new, untracked copy of the resource material, or null when the path does
            // not load; unlike the managed functions below, the caller owns this copy and must
            // destroy it.
            var origMat = Resources.Load<Material>(path);
            if (origMat == null)
            {
                return null;
            }

            return UnityEngine.Object.Instantiate(origMat);
        }

        ////////////////////////////////////////////////////////////////////////
        // Make material state by path

        // return a material managed by a class
        // you do not have to destroy the material created from this function
        // if you call UnloadPathManaged/UnloadPathManagedAll, the destroy routine will be automatically called by MaterialEx Caches.
        //  if you mistakenly call Destroy macro, It will cause problems.

        public static Material LoadPathManaged(string path, string state = "")
        {
            // Each path gets one StateMaterial holding the loaded original, and each state string
            // under it gets exactly one copy. Repeated calls with the same path and state
            // therefore return the same instance. For example, LoadPathManaged("A", "hit") twice
            // yields one material, while LoadPathManaged("A") uses the state "" and yields a
            // second one.
            var stirlingMat = pathToMaterial.GetOrDefault(path);
            if (stirlingMat == null)
            {
                var origMat = Resources.Load<Material>(path);
                if (origMat == null)
                {
                    // Nothing is cached for a path that fails to load, so a later call tries the
                    // load again.
                    Debug.LogError("MaterialEx.LoadPathManaged(): No such material: " + path);
                    return null;
                }

                stirlingMat = new StateMaterial();
                stirlingMat.Original = origMat;
                pathToMaterial.Add(path, stirlingMat);
            }

            var newMat = stirlingMat.StateToMaterials.GetOrDefault(state);
            if (newMat == null)
            {
                // The copy is built from the loaded original, which stays unmodified and is shared
                // by every state of this path.
                newMat = new Material(stirlingMat.Original);
                stirlingMat.StateToMaterials.Add(state, newMat);
            }

            return newMat;
        }

        public static bool UnloadPathManaged(string path, string state = "")
        {
            var stirlingMat = pathToMaterial.GetOrDefault(path);
            if (stirlingMat == null)
            {
                return false;
            }

            var outMat = stirlingMat.StateToMaterials.GetOrDefault(state);
            if (outMat == null)
            {
                return false;
            }

            // Object.Destroy is deferred until the end of the frame, so the material stays usable
            // for the rest of the current frame. The state entry is removed now, so a later load
            // with the same state creates a new copy.
            UnityEngine.Object.Destroy(outMat, 0.0f);
            stirlingMat.StateToMaterials.Remove(state);
            return true;
        }

        public static bool UnloadPathManagedAllState(string path)
        {
            var stirlingMat = pathToMaterial.GetOrDefault(path);
            if (stirlingMat == null)
            {
                return false;
            }

            // Destroys every state copy for the path and drops the path entry; the loaded original
            // is only released from the table, not destroyed.
            foreach (var pair in stirlingMat.StateToMaterials)
            {
                UnityEngine.Object.Destroy(pair.Value, 0.0f);
            }

            stirlingMat.StateToMaterials.Clear();
            pathToMaterial.Remove(path);
            return true;
        }

        public static void UnloadPathManagedAll()
        {
            // Unlike UnloadPathManagedAllState, this only clears the inner tables and nulls
            // Original while iterating, because removing entries from pathToMaterial inside the
            // foreach would break the enumeration; the outer table is cleared after the loop.
            foreach (var pair in pathToMaterial)
            {
                foreach (var statePair in pair.Value.StateToMaterials)
                {
                    UnityEngine.Object.Destroy(statePair.Value, 0.0f);
                }
                pair.Value.StateToMaterials.Clear();
                pair.Value.Original = null;
            }
            pathToMaterial.Clear();
        }

        ////////////////////////////////////////////////////////////////////////
        // Instantaition by encapsulating material instantiation

        // it replace the Instantiate calls to this function
        // also, dynamically instantiated materials by Shader.Find should be handled by this function

        // this function hides the internal reference copies of material
        //   so that it removes an uncommon bug that is not updating the bones of SkinnedMR
        //   beucase of Mat.Original overwriting.

        // you do not have to destroy Material created from this function
        //  if you call RemoveManagedCopyAll, the destroy routine will be called automatically

        public static Material CreateManagedCopy(Material inputMat, string state = "")
        {
            // A material that is itself a managed copy is resolved to its source, so copies of
            // copies are never made. Passing the "hit" copy of M with state "x" returns the same
            // material as passing M with "x".
            var stirlingMat = copyToMaterial.GetOrDefault(inputMat);
            if (stirlingMat != null)
                return CreateManagedCopy(stirlingMat.Original, state);
            
            stirlingMat = originalToMaterial.GetOrDefault(inputMat);
            if (stirlingMat == null)
            {
                stirlingMat = new StateMaterial();
                stirlingMat.Original = inputMat;
                originalToMaterial.Add(inputMat, stirlingMat);
            }

            var outMat = stirlingMat.StateToMaterials.GetOrDefault(state);
            if (outMat == null)
            {
                // Each new copy is also registered in copyToMaterial, so both this method and
                // RemoveManagedCopyAll can map it back to its StateMaterial.
                outMat = new Material(stirlingMat.Original);
                stirlingMat.StateToMaterials.Add(state, outMat);
                copyToMaterial.Add(outMat, stirlingMat);
            }

            return outMat;
        }

        public static bool RemoveManagedCopyAll(Material inputMat)
        {
            // As in CreateManagedCopy, a copy is resolved to its source, so passing any one copy
            // removes every state of that source.
            var stirlingMat = copyToMaterial.GetOrDefault(inputMat);
            if (stirlingMat != null)
                return RemoveManagedCopyAll(stirlingMat.Original);
            
            stirlingMat = originalToMaterial.GetOrDefault(inputMat);
            if (stirlingMat == null)
            {
                return false;
            }

            foreach (var pair in stirlingMat.StateToMaterials)
            {
                // Copies are removed from the reverse table as they are destroyed, so no destroyed
                // material stays behind as a key there.
                copyToMaterial.Remove(pair.Value);
                UnityEngine.Object.Destroy(pair.Value, 0.0f);
            }

            stirlingMat.StateToMaterials.Clear();
            // The source material passed in by the caller is only dropped from the table, never
            // destroyed.
            stirlingMat.Original = null;
            originalToMaterial.Remove(inputMat);

            return true;
        }

        public static void RemoveManagedCopyAll()
        {
            // Destroys every managed copy of every source but leaves the source materials alone.
            // Both lookup tables are emptied after the loop, since they cannot be modified while
            // being enumerated.
            foreach (var pair in originalToMaterial)
            {
                pair.Value.Original = null;
                foreach (var statePair in pair.Value.StateToMaterials)
                {
                    UnityEngine.Object.Destroy(statePair.Value, 0.0f);
                }
                pair.Value.StateToMaterials.Clear();
            }
            originalToMaterial.Clear();
            copyToMaterial.Clear();
        }

        ////////////////////////////////////////////////////////////////////////
        // Pool

        // this pool wrap material creation / destruction of rendering components (EX: Image.material)
        // Multiple components use same material, but returnes different material. - important factor
        // Unsed pooled object can be auto clean-up by MaterialEx.Cleanup();

        public static Material Spawn(string path)
        {
            // A pool is created on the first Spawn for a path. If the resource does not load,
            // CreatePool logs the error, returns null and stores no pool, so the next call tries
            // again.
            var p = pathToPool.GetOrDefault(path) ?? CreatePool(path);
            if (p == null)
            {
                return null;
            }

            Material mat;
            if (p.Instances.Count > 0)
            {
                // A recycled instance may still carry property changes from its previous user, so
                // it is reset to the pool's original before it is handed out.
                mat = p.Instances.RemoveLast();
                mat.CopyPropertiesFromMaterial(p.Original);
            }
            else
            {
                mat = new Material(p.Original);
            }
            // Recording the owning path is what lets Despawn return the material to this pool;
            // Dictionary.Add throws if the same material is already recorded as spawned.
            matToPath.Add(mat, path);
            return mat;
        }

        public static Material Spawn(Shader shader)
        {
            // Shader pools need no resource load, so they are created on demand for any shader.
            var p = shaderToPool.GetOrDefault(shader) ?? CreatePool(shader);
            if (p == null)
            {
                return null;
            }

            Material mat;
            if (0 < p.Instances.Count)
            {
                // Unlike in the path pool, a recycled shader-pool material is not reset, so
                // properties set by its previous user remain.
                mat = p.Instances.RemoveLast();
            }
            else
            {
                mat = new Material(p.Shader);
            }
            matToShader.Add(mat, shader);
            return mat;
        }

        public static bool IsSpawned(Material mat)
        {
            // True only while a material is checked out; once despawned it sits in a pool's idle
            // list but in neither spawn table.
            return matToPath.GetOrDefault(mat) != null || matToShader.GetOrDefault(mat) != null;
        }

        public static void Despawn(Material mat)
        {
            // Path pools are checked first, then shader pools; any other material is only logged,
            // and is neither pooled nor destroyed.
            if (DespawnIfSpawnedByPath(mat))
            {
                return;
            }
            if (DespawnIfSpawnedByShader(mat))
            {
                return;
            }
            Debug.LogError("MaterialEx.Despawn(): Not pooled instance: " + mat.name);
        }

        public static void SafeDespawn(this Material mat)
        {
            // Extension form of Despawn that also accepts materials that are not from a pool.
            // Pooled ones go back to their pool. Sources and copies from CreateManagedCopy are
            // left to RemoveManagedCopyAll. Any other material is destroyed.
            if (DespawnIfSpawnedByPath(mat))
            {
                return;
            }
            if (DespawnIfSpawnedByShader(mat))
            {
                return;
            }

            // Check if it is managed material
            if (originalToMaterial.GetOrDefault(mat) != null)
            {
                return;
            }
            if (copyToMaterial.GetOrDefault(mat) != null)
            {
                return;
            }

            UnityEngine.Object.Destroy(mat, 0.0f);
        }

        public static void Unload(string path)
        {
            var p = pathToPool.GetOrDefault(path);
            if (p == null)
            {
                return;
            }
            // Only idle instances are destroyed. Materials still checked out stay recorded in
            // matToPath, and the pool is kept along with its original, so a later Despawn still
            // returns them here.
            for (int i = 0; i < p.Instances.Count; ++i)
            {
                UnityEngine.Object.Destroy(p.Instances[i], 0.0f);
            }
            p.Instances.Clear();
        }

        public static void Unload(Shader shader)
        {
            // Same as the path overload, applied to the shader pool's idle instances.
            var p = shaderToPool.GetOrDefault(shader);
            if (p == null)
            {
                return;
            }
            for (int i = 0; i < p.Instances.Count; ++i)
            {
                UnityEngine.Object.Destroy(p.Instances[i], 0.0f);
            }
            p.Instances.Clear();
        }

        public static void UnloadAll()
        {
            // Unload only touches each pool's instance list and never the pool tables, so
            // iterating the tables here is allowed.
            foreach (var pair in pathToPool)
            {
                Unload(pair.Key);
            }
            foreach (var pair in shaderToPool)
            {
                Unload(pair.Key);
            }
        }

        public static void Cleanup()
        {
            UnloadPathManagedAll();
            RemoveManagedCopyAll();

            // Check if not despawned material exist
            foreach (var pair in matToPath)
            {
                // Materials still checked out are only reported and forgotten, not destroyed or
                // returned. After Cleanup, a Despawn of one of them falls through to the
                // not-pooled error.
                Debug.LogError("MaterialEx.Cleanup(): Material(from Path) is not despawned: " + pair.Key.name + " / " + pair.Value);
            }
            matToPath.Clear();
            foreach (var pair in matToShader)
            {
                Debug.LogError("MaterialEx.Cleanup(): Material(from Shader) is not despawned: " + pair.Key.name + " / " + pair.Value.name);
            }
            matToShader.Clear();

            // Idle instances are destroyed while the pools still exist; then each path pool's
            // loaded original is destroyed, while shader pools have no original to destroy.
            UnloadAll();

            foreach (var pair in pathToPool)
            {
                UnityEngine.Object.Destroy(pair.Value.Original, 0.0f);
            }
            pathToPool.Clear();
            shaderToPool.Clear();
        }

        private static Pool CreatePool(string path)
        {
            var origMat = Resources.Load<Material>(path);
            if (origMat == null)
            {
                Debug.LogError("MaterialEx.CreatePool(): No such material: " + path);
                return null;
            }

            // A path pool keeps Shader null, and a shader pool keeps Path and Original null; Spawn
            // reads Original for path pools and Shader for shader pools.
            var p = new Pool();
            p.Path = path;
            p.Shader = null;
            p.Original = origMat;
            pathToPool.Add(path, p);
            return p;
        }

        private static Pool CreatePool(Shader shader)
        {
            var p = new Pool();
            p.Path = null;
            p.Shader = shader;
            p.Original = null;
            shaderToPool.Add(shader, p);
            return p;
        }

        private static bool DespawnIfSpawnedByPath(Material mat)
        {
            // Returns false only when the material is not a path-pool spawn, so Despawn can go on
            // to try the shader pools. A missing pool still counts as handled after the error is
            // logged, and the material is then just dropped from tracking.
            var path = matToPath.GetOrDefault(mat);
            if (path == null)
            {
                return false;
            }
            matToPath.Remove(mat);
            var p = pathToPool.GetOrDefault(path);
            if (p != null)
            {
                p.Instances.Add(mat);
            }
            else
            {
                Debug.LogError("MaterialEx.Despawn(): No such pool!!!: " + path);
            }
            return true;
        }

        private static bool DespawnIfSpawnedByShader(Material mat)
        {
            // Mirror of DespawnIfSpawnedByPath for shader pools.
            var shader = matToShader.GetOrDefault(mat);
            if (shader == null)
            {
                return false;
            }
            matToShader.Remove(mat);
            var p = shaderToPool.GetOrDefault(shader);
            if (p != null)
            {
                p.Instances.Add(mat);
            }
            else
            {
                Debug.LogError("MaterialEx.Despawn(): No such pool!!!: " + shader.name);
            }
            return true;
        }

        ////////////////////////////////////////////////////////////////////////
        // Members

        private class StateMaterial
        {
            /// <summary>
            /// One source material plus one copy per state string; both the path-managed and the
            /// managed-copy schemes use this type.
            /// </summary>
            public Material Original;
            public Dictionary<string, Material> StateToMaterials = new Dictionary<string, Material>();
        }

        /// <summary>
        /// Holds only idle instances waiting for reuse; checked-out instances are tracked in
        /// matToPath or matToShader, not here.
        /// </summary>
        private class Pool
        {
            public string Path;
            public Shader Shader;
            public Material Original;

            public List<Material> Instances = new List<Material>();
        }

        /// <summary>
        /// Path-managed cache: each resource path maps to its loaded original and its state copies.
        /// </summary>
        private static Dictionary<string, StateMaterial> pathToMaterial = new Dictionary<string, StateMaterial>();
        /// <summary>
        /// Managed-copy cache keyed by source material; copyToMaterial is the reverse table from
        /// each copy to the same StateMaterial.
        /// </summary>
        private static Dictionary<Material, StateMaterial> originalToMaterial = new Dictionary<Material, StateMaterial>();
        private static Dictionary<Material, StateMaterial> copyToMaterial = new Dictionary<Material, StateMaterial>();

        /// <summary>
        /// Pools by resource path and by shader.
        /// </summary>
        private static Dictionary<string, Pool> pathToPool = new Dictionary<string, Pool>();
        private static Dictionary<Shader, Pool> shaderToPool = new Dictionary<Shader, Pool>();

        /// <summary>
        /// Materials currently checked out, mapped to the pool key they came from; Despawn looks
        /// here to find where to return them.
        /// </summary>
        private static Dictionary<Material, string> matToPath = new Dictionary<Material, string>();
        private static Dictionary<Material, Shader> matToShader = new Dictionary<Material, Shader>();

    }
}
