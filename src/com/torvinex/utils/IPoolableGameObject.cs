/*
 * Pool hooks: called when an instance is handed out or released.
 */
using UnityEngine;

namespace com.torvinex.utils
{
    public interface IPoolableGameObject
    {
        GameObject gameObject { get; }
        void OnPoolAwake();
        void OnPoolSleep();
    }
}
