// Stand-in for UnityEngine's state-holding components, assets and attributes: they keep what the
// scripts set (no animation playback, sound output or rendering).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        private readonly Dictionary<string, object> parameters = new Dictionary<string, object>();

        public void SetBool(string pName, bool pValue) => parameters[pName] = pValue;
        public void SetFloat(string pName, float pValue) => parameters[pName] = pValue;

        /// <summary>
        /// A trigger reads back as a true bool.
        /// </summary>
        public void SetTrigger(string pName) => parameters[pName] = true;

        public bool GetBool(string pName) => parameters.GetValueOrDefault(pName) is true;
        public float GetFloat(string pName) => parameters.GetValueOrDefault(pName) is float f ? f : 0;
    }

    public class AudioClip : Object
    {
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public bool isPlaying;

        /// <summary>
        /// Every clip that PlayOneShot was given, in order.
        /// </summary>
        public readonly List<AudioClip> oneShots = new List<AudioClip>();

        /// <summary>
        /// Play and Stop only set the flag here, unlike Unity, where isPlaying is read-only and
        /// turns false once the clip ends.
        /// </summary>
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
        /// <summary>
        /// PlayOneShot only records the clip, whereas Unity plays it.
        /// </summary>
        public void PlayOneShot(AudioClip pClip) => oneShots.Add(pClip);
    }

    public class Sprite : Object
    {
    }

    public class SpriteRenderer : Behaviour
    {
        public Sprite sprite;
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying;

        public void Play() => isPlaying = true;
    }

    public class SerializeField : Attribute
    {
    }

    public class Space : Attribute
    {
    }

    public class Header : Attribute
    {
        public Header(string pHeader)
        {
        }
    }

    public class Tooltip : Attribute
    {
        public Tooltip(string pTooltip)
        {
        }
    }

    public class CreateAssetMenu : Attribute
    {
        public string fileName;
        public string menuName;
        public int order;
    }

    public class AddComponentMenu : Attribute
    {
        public AddComponentMenu(string pMenuName)
        {
        }
    }
}

namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        public Sprite sprite;
        public float alphaHitTestMinimumThreshold;
    }
}

namespace UnityEngine.Events
{
    public class UnityEvent<T>
    {
        private readonly List<Action<T>> listeners = new List<Action<T>>();

        public void AddListener(Action<T> pCall) => listeners.Add(pCall);
        public void Invoke(T pValue)
        {
            foreach (Action<T> listener in listeners.ToArray())
                listener(pValue);
        }
    }
}

namespace UnityEngine.SceneManagement
{
    /// <summary>
    /// No scene files exist: a load destroys every root object not kept by DontDestroyOnLoad and
    /// notes the scene's name.
    /// </summary>
    public static class SceneManager
    {
        /// <summary>
        /// Unity's SceneManager has no loadedScene member; Status reads it here.
        /// </summary>
        public static string loadedScene { get; internal set; } = "Game";

        public static void LoadScene(string pSceneName)
        {
            loadedScene = pSceneName;
            foreach (GameObject root in EngineLoop.roots.ToArray())
            {
                if (!root.kept)
                    Object.Destroy(root);
            }
        }
    }
}
