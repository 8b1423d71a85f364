/*
 * Static helpers that release what a variable holds and then null the variable through ref.
 * GameObjects, Transforms and Components whose PrefabTag has UsePool set go back to PrefabPool;
 * otherwise their GameObject is destroyed. Entities get Cleanup, Chores get Cancel, Materials get
 * SafeDespawn and textures get Object.Destroy. The list overloads release each element and then
 * clear the list.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Melvezo
{
    public static class Smart
    {
        /// <summary>
        /// A ref argument must be a variable of exactly the parameter type, so the overload is
        /// chosen by the variable's static type.
        /// </summary>
        public static void Cleanup(ref GameObject obj)
        {
            // Unity's == treats a destroyed object as null, so such a variable returns early and
            // is not nulled.
            if ( obj == null ) return;

            PrefabTag tag = obj.GetComponent<PrefabTag>();
            if ( tag != null && tag.UsePool )
                PrefabPool.Despawn(tag);
            else
                GameObjectEx.Destroy(obj);
            obj = null;
        }

        public static void Cleanup(ref List<GameObject> objs)
        {
            for ( int i = 0; i < objs.Count; i++ )
            {
                PrefabTag tag = objs[i].GetComponent<PrefabTag>();
                if ( tag != null && tag.UsePool )
                    PrefabPool.Despawn(tag);
                else
                    GameObjectEx.Destroy(objs[i]);
            }
            // Clears instead of nulling, so the caller keeps the same, now empty, list.
            objs.Clear();
        }

        public static void Cleanup(ref Transform tr)
        {
            if ( tr == null ) return;

            PrefabTag tag = tr.GetComponent<PrefabTag>();
            if ( tag != null && tag.UsePool )
                PrefabPool.Despawn(tag);
            else
                GameObjectEx.Destroy(tr.gameObject);
            tr = null;
        }

        public static void Cleanup(ref List<Transform> trs)
        {
            for ( int i = 0; i < trs.Count; i++ )
            {
                PrefabTag tag = trs[i].GetComponent<PrefabTag>();
                if ( tag != null && tag.UsePool )
                    PrefabPool.Despawn(tag);
                else
                    GameObjectEx.Destroy(trs[i].gameObject);
            }
            trs.Clear();
        }

        public static void Cleanup(ref EntityBase entity)
        {
            if ( entity == null ) return;

            entity.Cleanup();
            entity = null;
        }

        public static void Cleanup(ref Chore chore)
        {
            // Unlike the other overloads, this assigns null even when chore was already null.
            if ( chore != null ) chore.Cancel();
            chore = null;
        }

        public static void Cleanup(ref Material mat)
        {
            if ( mat == null ) return;

            mat.SafeDespawn();
            mat = null;
        }

        public static void Cleanup(ref Texture2D tex)
        {
            if ( tex == null ) return;

            // Textures are never pooled or checked for a PrefabTag; a zero delay still destroys
            // after the current update.
            Object.Destroy(tex, 0.0f);
            tex = null;
        }

        public static void Cleanup(ref RenderTexture tex)
        {
            if ( tex == null ) return;

            Object.Destroy(tex, 0.0f);
            tex = null;
        }

        /// <summary>
        /// The tag is looked up on the component's GameObject, and the whole GameObject is
        /// released, not just the component.
        /// </summary>
        public static void Cleanup<T>(ref T comp) where T : Component
        {
            if ( comp == null ) return;

            PrefabTag tag = comp.GetComponent<PrefabTag>();
            if ( tag != null && tag.UsePool )
                PrefabPool.Despawn(tag);
            else
                GameObjectEx.Destroy(comp.gameObject);
            comp = null;
        }

        /// <summary>
        /// The branch is picked once from T, not per element. T deriving from Component is released
        /// like the single-component overload, EntityBase or a subclass gets Cleanup, and Chore or
        /// a subclass gets Cancel. For any other T the list is only cleared, and null elements are
        /// skipped.
        /// </summary>
        public static void Cleanup<T>(ref List<T> list)
        {
            System.Type type = typeof (T);
            if ( type.IsSubclassOf(typeof (Component)) )
            {
                for ( int i = 0; i < list.Count; i++ )
                {
                    Component comp = list[i] as Component;
                    if ( comp != null )
                    {
                        PrefabTag tag = comp.GetComponent<PrefabTag>();
                        if ( tag != null && tag.UsePool )
                            PrefabPool.Despawn(tag);
                        else
                            GameObjectEx.Destroy(comp.gameObject);
                    }
                }
            }
            else if ( type == typeof (EntityBase) || type.IsSubclassOf(typeof (EntityBase)) )
            {
                for ( int i = 0; i < list.Count; i++ )
                {
                    EntityBase entity = list[i] as EntityBase;
                    if ( entity != null ) entity.Cleanup();
                }
            }
            else if ( type == typeof (Chore) || type.IsSubclassOf(typeof (Chore)) )
            {
                for ( int i = 0; i < list.Count; i++ )
                {
                    Chore chore = list[i] as Chore;
                    if ( chore != null ) chore.Cancel();
                }
            }
            list.Clear();
        }
    }
}
