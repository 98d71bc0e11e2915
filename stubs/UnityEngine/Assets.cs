// Stand-in for Unity's assets and their players: Sprite, AudioClip, AudioSource, ParticleSystem, Shader,
// Material, Renderer, and the inspector attributes. Nothing is drawn or heard; the state is kept so it can be shown.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;

namespace UnityEngine
{
    public class Sprite : Object { }

    public class AudioClip : Object
    {
        public float length = 1f;
    }

    public class AudioSource : Behaviour
    {
        double playedAt = double.NaN;

        public AudioClip clip;
        public bool loop;
        public float volume = 1f;
        public float pitch = 1f;

        /// <summary>A disabled source does not play.</summary>
        public void Play()
        {
            if (enabled) playedAt = Time.now;
        }

        /// <summary>Plays, looping or until its clip's length has passed; disabling the source stops it.</summary>
        public bool isPlaying => clip != null && !double.IsNaN(playedAt) && (loop || Time.now - playedAt < clip.length);

        internal override void OnDisabled() => playedAt = double.NaN;
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        public void Play() => isPlaying = true;
    }

    public enum HideFlags { None, DontSave }

    public class Shader : Object
    {
        static readonly List<string> properties = new List<string>();

        /// <summary>The shader whose asset file (*.shader beside the program) declares this name, else null.</summary>
        public static Shader Find(string name)
        {
            var declared = new Regex("^\\s*Shader\\s+\"([^\"]*)\"", RegexOptions.Multiline);
            foreach (string file in Directory.EnumerateFiles(AppContext.BaseDirectory, "*.shader", SearchOption.AllDirectories))
            {
                Match m = declared.Match(File.ReadAllText(file));
                if (m.Success && m.Groups[1].Value == name) return new Shader { name = name };
            }
            return null;
        }

        public static int PropertyToID(string name)
        {
            if (!properties.Contains(name)) properties.Add(name);
            return properties.IndexOf(name);
        }

        internal static string PropertyName(int id) => properties[id];
    }

    public class Material : Object
    {
        /// <summary>The floats set on this material, by property name.</summary>
        public readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        public readonly Shader shader;

        public Material(Shader shader) { this.shader = shader; }

        public void SetFloat(int nameID, float value) => floats[Shader.PropertyName(nameID)] = value;
    }

    public class Renderer : Component
    {
        public Material material;
    }

    public class Canvas : Behaviour
    {
        public bool overrideSorting;
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }

    [AttributeUsage(AttributeTargets.Field)]
    public class SpaceAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public class HideInInspectorAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Class)]
    public class ExecuteInEditMode : Attribute { }
}
