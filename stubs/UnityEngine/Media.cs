// A stand-in for the game engine (UnityEngine): materials, particles, animation, sound, UI text,
// pointer events and scenes. It draws nothing, runs no shader or state machine and plays no sound:
// AudioSource.heard lists the clips played.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Renderer : Component
    {
        public Material[] sharedMaterials;
        internal Material[] own;
        public Material[] materials => own ??= Array.ConvertAll(sharedMaterials, m => new Material(m));
        public Material material => materials[0];
    }

    public class Material : Object
    {
        public Color color = new Color(1, 1, 1, 1);
        public int renderQueue;
        Dictionary<string, float> values = new Dictionary<string, float>();
        HashSet<string> keywords = new HashSet<string>();

        public Material() { }

        public Material(Material source)
        {
            name = source.name;
            color = source.color;
            renderQueue = source.renderQueue;
            values = new Dictionary<string, float>(source.values);
            keywords = new HashSet<string>(source.keywords);
        }

        public void SetInt(string name, int value) => values[name] = value;
        public void SetFloat(string name, float value) => values[name] = value;
        public void EnableKeyword(string keyword) => keywords.Add(keyword);
        public void DisableKeyword(string keyword) => keywords.Remove(keyword);
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        /// <summary>
        /// Only sets the flag, which never goes back to false, and no particles are made. In Unity
        /// the flag clears once the system stops.
        /// </summary>
        public void Play() => isPlaying = true;
    }

    public class Animator : Behaviour
    {
        Dictionary<string, bool> values;

        public void SetBool(string name, bool value) => (values ??= new Dictionary<string, bool>())[name] = value;
        /// <summary>
        /// The trigger stays set as a plain bool, whereas in Unity it resets once a transition uses
        /// it.
        /// </summary>
        public void SetTrigger(string name) => SetBool(name, true);
        public bool GetBool(string name) => values != null && values.TryGetValue(name, out bool value) && value;
    }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public static List<AudioClip> heard = new List<AudioClip>();
        public AudioClip clip;
        public bool loop;
        public bool isPlaying { get; private set; }

        public void PlayOneShot(AudioClip clip) => heard.Add(clip);
        /// <summary>
        /// volumeScale is ignored, and the clip is only recorded.
        /// </summary>
        public void PlayOneShot(AudioClip clip, float volumeScale) => heard.Add(clip);

        public void Play()
        {
            isPlaying = true;
            heard.Add(clip);
        }
    }
}

namespace UnityEngine.Rendering
{
    public enum BlendMode { Zero, One, OneMinusSrcAlpha }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text;
    }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData { }

    public interface IPointerEnterHandler
    {
        void OnPointerEnter(PointerEventData eventData);
    }

    public interface IPointerDownHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex { get; internal set; }
    }

    public static class SceneManager
    {
        internal static int active;

        public static void LoadScene(int buildIndex)
        {
            active = buildIndex;
            Engine.loading = true;
        }

        public static Scene GetActiveScene() => new Scene { buildIndex = active };
    }
}
