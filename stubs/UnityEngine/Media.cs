// Stand-in for the Unity engine: sprites, renderers, UI images, canvas groups, the animator, text
// assets and sound. Nothing is drawn; AudioSource prints what it plays and at which volume.
using System;

namespace UnityEngine
{
    public class Sprite : Object
    {
        internal override Object Clone() => new Sprite { name = name };
    }

    public class TextAsset : Object
    {
        public string text { get; }

        public TextAsset(string text) { this.text = text; }
    }

    public class AudioClip : Object
    {
    }

    public class SpriteRenderer : Component
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
        public string sortingLayerName { get; set; } = "Default";
    }

    public class CanvasGroup : Component
    {
        public float alpha { get; set; } = 1;
    }

    /// <summary>
    /// An empty body: it plays no animation and takes no parameters, unlike Unity's Animator.
    /// </summary>
    public class Animator : Behaviour
    {
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1;
        public bool loop { get; set; }
        public bool mute { get; set; }

        public void Play() => Console.WriteLine($"sound {clip?.name} plays at volume {volume}{(loop ? ", looping" : "")}{(mute ? ", muted" : "")}");
        public void Stop() => Console.WriteLine($"sound {clip?.name} stops");
        public void PlayOneShot(AudioClip shot, float volumeScale = 1) => Console.WriteLine($"sound {shot?.name} plays at volume {volume * volumeScale}{(mute ? ", muted" : "")}");
    }
}

namespace UnityEngine.UI
{
    public class Image : Component
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
    }
}
