// Stand-in for the Unity engine: GameObject, the holder of a Transform and other components.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool active = true;
        internal bool prefabMark;
        private readonly Transform ownTransform;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name)
        {
            this.name = name;
            ownTransform = new Transform();
            Attach(ownTransform);
            World.Objects.Add(this);
        }

        public string tag { get; set; } = "Untagged";
        public int layer { get; set; }
        public Transform transform => ownTransform;

        public bool activeInHierarchy
        {
            get { return active && (ownTransform.parentT == null || ownTransform.parentT.gameObject.activeInHierarchy); }
        }

        internal bool IsPrefab
        {
            get
            {
                for (Transform t = ownTransform; t != null; t = t.parentT)
                {
                    if (t.gameObject.prefabMark)
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        // Live, in the scene (not a prefab) and active.
        internal bool InScene => !destroyed && !IsPrefab && activeInHierarchy;

        internal void Attach(Component c)
        {
            c.owner = this;
            components.Add(c);
            if (c is MonoBehaviour script)
            {
                World.Scripts.Add(script);
            }
        }

        public T AddComponent<T>() where T : Component
        {
            if (typeof(T) == typeof(Transform))
            {
                return (T)(Component)ownTransform;
            }
            T c = (T)Activator.CreateInstance(typeof(T));
            Attach(c);
            if (c is MonoBehaviour script)
            {
                // Awake comes here even when the object is inactive, unlike Unity, which waits
                // until the object becomes active.
                World.ScriptsCreated(new List<MonoBehaviour> { script });
            }
            return c;
        }

        public T GetComponent<T>() where T : Component
        {
            foreach (Component c in components)
            {
                if (!c.destroyed && c is T found)
                {
                    return found;
                }
            }
            return null;
        }

        public T GetComponentInChildren<T>() where T : Component
        {
            List<T> found = new List<T>();
            Collect(found, true);
            return found.Count > 0 ? found[0] : null;
        }

        public T[] GetComponentsInChildren<T>() where T : Component
        {
            List<T> found = new List<T>();
            Collect(found, false);
            return found.ToArray();
        }

        // Self first, then the children depth-first in child order; inactive objects are skipped.
        private void Collect<T>(List<T> found, bool firstOnly) where T : Component
        {
            if (!activeInHierarchy)
            {
                return;
            }
            foreach (Component c in components)
            {
                if (!c.destroyed && c is T match)
                {
                    found.Add(match);
                    if (firstOnly)
                    {
                        return;
                    }
                }
            }
            foreach (Transform child in ownTransform.children)
            {
                child.gameObject.Collect(found, firstOnly);
                if (firstOnly && found.Count > 0)
                {
                    return;
                }
            }
        }

        public bool CompareTag(string tag) => this.tag == tag;

        public Renderer renderer => GetComponent<Renderer>();
        public AudioSource audio => GetComponent<AudioSource>();
        public GUITexture guiTexture => GetComponent<GUITexture>();
        public ParticleEmitter particleEmitter => GetComponent<ParticleEmitter>();
        public Animation animation => GetComponent<Animation>();

        /// <summary>
        /// The name is matched whole, so a name with slashes is not read as a path through parents,
        /// unlike Unity.
        /// </summary>
        public static GameObject Find(string name) => World.SceneObjects().Find(go => go.name == name);
        /// <summary>
        /// A tag that is not defined gives an empty array here, unlike Unity, which reports an
        /// error.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag) => World.SceneObjects().FindAll(go => go.tag == tag).ToArray();
    }
}
