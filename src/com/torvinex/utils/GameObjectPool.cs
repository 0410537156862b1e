/*
 * Reuses GameObject instances per prefab: TryGet pops a sleeping instance or instantiates one
 * tagged with PooledGameObject, then parents and activates it and calls OnPoolAwake on its
 * IPoolableGameObject components. Release goes through PooledGameObject into Sleep, which calls
 * OnPoolSleep, deactivates the instance and parks it under the root in its prefab's stack. Release
 * on an object without PooledGameObject just destroys it.
 */
using System.Collections.Generic;
using UnityEngine;

namespace com.torvinex.utils
{
    // Released instances sleep inactive under the root.
    public class GameObjectPool
    {
        /// <summary>
        /// Keyed by the prefab each instance came from, so all instances of one prefab share a
        /// stack.
        /// </summary>
        private readonly Dictionary<GameObject, Stack<PooledGameObject>> sleeping = new Dictionary<GameObject, Stack<PooledGameObject>>();
        private readonly Transform root;

        public GameObjectPool(Transform root)
        {
            this.root = root;
        }

        public PooledGameObject TryGet(GameObject prefab, Transform parent)
        {
            PooledGameObject pooled = null;
            Stack<PooledGameObject> stack;
            if (sleeping.TryGetValue(prefab, out stack))
            {
                // Instances destroyed while asleep (with their scene) compare equal to null.
                while (stack.Count > 0 && pooled == null)
                {
                    pooled = stack.Pop();
                }
            }

            // With nothing reusable, a fresh instance keeps the prefab's name without "(Clone)"
            // and is bound to this pool and prefab.
            if (pooled == null)
            {
                GameObject instance = Object.Instantiate(prefab, parent);
                instance.name = prefab.name;
                pooled = instance.AddComponent<PooledGameObject>();
                pooled.Pool = this;
                pooled.Prefab = prefab;
            }
            else
            {
                // false keeps the local position, rotation and scale, matching how Instantiate
                // with a parent places a fresh instance.
                pooled.transform.SetParent(parent, false);
            }

            pooled.Sleeping = false;
            pooled.gameObject.SetActive(true);
            foreach (IPoolableGameObject poolable in pooled.GetComponents<IPoolableGameObject>())
            {
                poolable.OnPoolAwake();
            }
            return pooled;
        }

        /// <summary>
        /// The prefab component is mapped to its GameObject, and the same component is then fetched
        /// from the instance.
        /// </summary>
        public T TryGetC<T>(T prefab, Transform parent) where T : Component
        {
            return TryGet(prefab.gameObject, parent).GetComponent<T>();
        }

        internal void Sleep(PooledGameObject pooled)
        {
            // Guards against a double release, so an instance never lands twice in a stack and is
            // never handed out twice.
            if (pooled.Sleeping)
            {
                return;
            }

            pooled.Sleeping = true;
            foreach (IPoolableGameObject poolable in pooled.GetComponents<IPoolableGameObject>())
            {
                poolable.OnPoolSleep();
            }

            if (root == null)
            {
                // The given root went with its scene, so nothing is kept.
                Object.Destroy(pooled.gameObject);
                return;
            }

            pooled.gameObject.SetActive(false);
            pooled.transform.SetParent(root, false);
            Stack<PooledGameObject> stack;
            if (!sleeping.TryGetValue(pooled.Prefab, out stack))
            {
                sleeping[pooled.Prefab] = stack = new Stack<PooledGameObject>();
            }
            stack.Push(pooled);
        }

        public static void Release(Component component)
        {
            PooledGameObject pooled = component.GetComponent<PooledGameObject>();
            if (pooled != null)
            {
                pooled.Release();
            }
            else
            {
                Object.Destroy(component.gameObject);
            }
        }
    }
}
