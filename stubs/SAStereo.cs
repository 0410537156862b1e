// Stands in for the iOS music plugin (SAStereoNS.SAStereo): a behaviour with a single instance that keeps the music on/off state.
using UnityEngine;

namespace SAStereoNS
{
    public class SAStereo : MonoBehaviour
    {
        public static SAStereo Instance { get; private set; }

        public static SAStereo CreateInstance() => Instance ? Instance : new GameObject("SAStereo", typeof(SAStereo)).GetComponent<SAStereo>();

        void Awake() => Instance = this;

        public bool IsOn { get; private set; } = true;

        public void SetOn(bool on) => IsOn = on;
    }
}
