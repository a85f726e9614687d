// Stand-in for UnityEngine's built-in components, assets and attributes (Animator, AudioSource, ParticleSystem...), plain.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        [NonSerialized]
        private readonly Dictionary<string, bool> _parameters = new Dictionary<string, bool>();

        public void SetBool(string name, bool value) => _parameters[name] = value;
        public bool GetBool(string name) => _parameters.TryGetValue(name, out bool value) && value;
        /// <summary>
        /// Here a trigger stays true and can be read back through GetBool, whereas Unity's Animator
        /// resets a trigger once a transition uses it.
        /// </summary>
        public void SetTrigger(string name) => _parameters[name] = true;
    }

    public class AudioSource : Behaviour
    {
        public int playCount { get; private set; }

        /// <summary>
        /// Only counts the call; no sound is played.
        /// </summary>
        public void PlayOneShot(AudioClip clip)
        {
            playCount++;
        }
    }

    public class ParticleSystem : Component
    {
        public int playCount { get; private set; }

        public void Play()
        {
            playCount++;
        }
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1f;
    }

    public class Collider : Component
    {
    }

    public class AudioClip : Object
    {
    }

    public class Material : Object
    {
    }

    public class Sprite : Object
    {
    }

    public class TextAsset : Object
    {
        public TextAsset(string text)
        {
            this.text = text;
        }

        public string text { get; }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public sealed class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header)
        {
        }
    }
}
