// Stand-in for the Unity engine: input, camera, bodies and colliders, rendering, sound, stored settings and links.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Input
    {
        public static Vector3 mousePosition;
        static bool down, up;

        /// <summary>
        /// The button name is ignored, and the one button last set by SetButton is reported; Unity
        /// reads the named input button.
        /// </summary>
        public static bool GetButtonDown(string buttonName) => down;
        public static bool GetButtonUp(string buttonName) => up;

        public static void SetButton(bool pressed)
        {
            down = pressed;
            up = !pressed;
        }

        internal static void EndFrame() => down = up = false;
    }

    public class Camera : Component
    {
        public float orthographicSize = 5, pixelWidth, pixelHeight;
        public static Camera main => GameObject.FindGameObjectWithTag("MainCamera")?.GetComponent<Camera>();

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            var centre = transform.position;
            var halfWidth = orthographicSize * pixelWidth / pixelHeight;
            return new Vector3(centre.x + (2 * position.x / pixelWidth - 1) * halfWidth,
                centre.y + (2 * position.y / pixelHeight - 1) * orthographicSize, centre.z + position.z);
        }
    }

    public enum ForceMode { Impulse }

    public class Rigidbody : Component
    {
        public Vector3 velocity, angularVelocity;
        public bool useGravity = true, isKinematic;

        public void AddForce(Vector3 force, ForceMode mode) => velocity += force;
    }

    public class Collider : Component
    {
        public bool isTrigger;
        public Vector3 size = new Vector3(1, 1, 1);
    }

    public class Collision
    {
        public GameObject gameObject;
    }

    public class Renderer : Component
    {
        public Material material = new Material();
    }

    public class Material
    {
        public Vector2 mainTextureOffset;
    }

    // Each clip is a blank placeholder: one that does not loop ends a second after it starts.
    public class AudioSource : Component
    {
        public float volume = 1;
        public bool loop, isPlaying;
        float played;

        public void Play()
        {
            isPlaying = true;
            played = 0;
        }

        public void Stop() => isPlaying = false;

        internal void Advance(float seconds)
        {
            if (!loop && (played += seconds) >= 1)
                isPlaying = false;
        }
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying;

        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
    }

    public class LineRenderer : Component { }

    public class Sprite : Object { }

    public static class PlayerPrefs
    {
        const string file = "PlayerPrefs.txt";
        static Dictionary<string, int> prefs;

        static Dictionary<string, int> Prefs => prefs ??= File.Exists(file)
            ? File.ReadAllLines(file).Select(l => l.Split('=', 2)).ToDictionary(p => p[0], p => int.Parse(p[1]))
            : new Dictionary<string, int>();

        public static int GetInt(string key, int defaultValue = 0) => Prefs.TryGetValue(key, out var value) ? value : defaultValue;

        /// <summary>
        /// Each SetInt rewrites PlayerPrefs.txt in the working directory at once; Unity keeps
        /// changes until Save or quit.
        /// </summary>
        public static void SetInt(string key, int value)
        {
            Prefs[key] = value;
            File.WriteAllLines(file, Prefs.Select(p => p.Key + "=" + p.Value));
        }
    }

    public static class Application
    {
        /// <summary>
        /// Only prints the address; Unity opens it.
        /// </summary>
        public static void OpenURL(string url) => Console.WriteLine("opens " + url);
    }
}

namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text;
    }

    public class Image : Component
    {
        public Sprite overrideSprite;
    }

    public class Button : Component { }
}

namespace UnityEngine.SceneManagement
{
    static class SceneManager { }
}
