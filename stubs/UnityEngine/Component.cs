// Stand-in for the Unity engine: Component, Behaviour and MonoBehaviour.
using System;

namespace UnityEngine
{
    public class Component : Object
    {
        [NonSerialized] internal GameObject go;
        // Life-cycle state: Awake sent, Start sent, OnEnable sent without a matching OnDisable.
        [NonSerialized] internal bool awoken;
        [NonSerialized] internal bool started;
        [NonSerialized] internal bool enabledSent;

        public GameObject gameObject => go;
        public Transform transform => go?.transformRef;
        public string tag { get => go.tag; set => go.tag = value; }

        internal virtual bool isOn => true;

        public bool CompareTag(string tag) => go.CompareTag(tag);

        public T GetComponent<T>() => go.GetComponent<T>();
        public T[] GetComponents<T>() => go.GetComponents<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) => go.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => go.GetComponentsInChildren<T>(includeInactive);
    }

    public class Behaviour : Component
    {
        [SerializeField] private bool m_Enabled = true;

        // A change while the object is active sends OnEnable or OnDisable.
        public bool enabled
        {
            get => m_Enabled;
            set
            {
                if (m_Enabled == value)
                    return;
                m_Enabled = value;
                Lifecycle.SyncComponent(this);
            }
        }

        internal override bool isOn => m_Enabled;
    }

    public class MonoBehaviour : Behaviour
    {
        // Calls the named method of this script after `time` seconds of scaled time.
        public void Invoke(string methodName, float time) => EngineHost.AddInvoke(this, methodName, time);
    }
}
