/*
 * Pool tag on each pooled instance; Release sends it back to its own pool.
 */
using UnityEngine;

namespace com.torvinex.utils
{
    public class PooledGameObject : MonoBehaviour
    {
        internal GameObjectPool Pool;
        internal GameObject Prefab;
        internal bool Sleeping;

        public void Release()
        {
            Pool.Sleep(this);
        }
    }
}
