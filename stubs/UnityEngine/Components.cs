// Stand-in for the Unity engine: Component, Behaviour, MonoBehaviour and the attributes scripts name.
using System;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject owner;

        public GameObject gameObject => owner;
        public Transform transform => owner.transform;

        public override string name { get => owner.name; set => owner.name = value; }

        public string tag { get => owner.tag; set => owner.tag = value; }

        public T GetComponent<T>() where T : Component { return owner.GetComponent<T>(); }
        public T GetComponentInChildren<T>() where T : Component { return owner.GetComponentInChildren<T>(); }
        public T[] GetComponentsInChildren<T>() where T : Component { return owner.GetComponentsInChildren<T>(); }
        public bool CompareTag(string tag) => owner.CompareTag(tag);

        public Renderer renderer => owner.renderer;
        public AudioSource audio => owner.audio;
        public GUITexture guiTexture => owner.guiTexture;
        public ParticleEmitter particleEmitter => owner.particleEmitter;
        public Animation animation => owner.animation;

        // An engine component's copy for Instantiate: its own state, then AfterClone fixes references.
        internal Component ShallowCopy()
        {
            Component copy = (Component)MemberwiseClone();
            copy.id = World.NextId();
            copy.owner = null;
            return copy;
        }

        internal virtual void AfterClone(Func<object, object> map) { }
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// Only a flag here: changing it calls no OnEnable or OnDisable, unlike Unity, which calls
        /// them on scripts.
        /// </summary>
        public bool enabled { get; set; } = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken;
        internal bool started;
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class AddComponentMenu : Attribute
    {
        public AddComponentMenu(string menuName) { }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        /// <summary>
        /// The type is ignored, so AddComponent adds no required components in this stub, unlike
        /// Unity, which adds them.
        /// </summary>
        public RequireComponent(Type requiredComponent) { }
    }
}
