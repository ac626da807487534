// Stand-in for the Unity engine: renderers, materials, text, GUI textures, sound, animation and
// particles. Nothing is drawn or played; each keeps the state the scripts set and read.
using System;

namespace UnityEngine
{
    public class Material : Object
    {
        public Color color { get; set; } = Color.white;
    }

    public class Renderer : Component
    {
        public bool enabled { get; set; } = true;
        public Material material { get; set; } = new Material();

        internal override void AfterClone(Func<object, object> map)
        {
            if (material != null)
            {
                Material own = new Material();
                own.name = material.name;
                own.color = material.color;
                material = own;
            }
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class SkinnedMeshRenderer : Renderer
    {
        public Transform[] bones { get; set; } = new Transform[0];

        internal override void AfterClone(Func<object, object> map)
        {
            base.AfterClone(map);
            bones = (Transform[])map(bones);
        }
    }

    public class TextMesh : Component
    {
        public string text { get; set; } = "";
        public float characterSize { get; set; } = 1f;
    }

    public class Texture : Object
    {
    }

    public class Texture2D : Texture
    {
        /// <summary>
        /// The width and height are dropped here, whereas Unity's Texture2D keeps them as its size,
        /// readable through width and height.
        /// </summary>
        public Texture2D(int width, int height) { }
    }

    public class GUITexture : Behaviour
    {
        public Texture texture { get; set; }
        public Rect pixelInset { get; set; }
    }

    public class AudioClip : Object
    {
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }

        public void Play() { }
    }

    public class Animation : Behaviour
    {
        public void Play() { }
    }

    public class ParticleEmitter : Component
    {
        public bool emit { get; set; } = true;
        public float maxEnergy { get; set; } = 3f;
    }

    public class ParticleAnimator : Component
    {
        public Color[] colorAnimation { get; set; } = new Color[5];

        internal override void AfterClone(Func<object, object> map) => colorAnimation = (Color[])map(colorAnimation);
    }
}
