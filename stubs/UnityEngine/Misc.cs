// Stands in for the Unity engine's renderer, sound, editor and Android parts: plain holders of
// what the game's scripts set, and nothing drawn or played.
using System;
using System.IO;

namespace UnityEngine
{
    public class Material : Object
    {
        public Vector2 mainTextureOffset;

        public Material(string name)
        {
            this.name = name;
        }
    }

    public class Renderer : Component
    {
        public Material material;
    }

    public class ParticleSystem : Component
    {
        public Color startColor = Color.white;
    }

    public class AudioClip : Object
    {
        public AudioClip(string name)
        {
            this.name = name;
        }
    }

    public class AudioSource : Behaviour
    {
        public void PlayOneShot(AudioClip clip)
        {
        }
    }

    public static class AudioListener
    {
        public static float volume = 1;
    }

    public class Camera : Behaviour
    {
        /// <summary>The first active camera tagged MainCamera.</summary>
        public static Camera main
        {
            get
            {
                foreach (GameObject go in Engine.Objects)
                    if (go.CompareTag("MainCamera") && go.activeInHierarchy && go.GetComponent<Camera>() != null) return go.GetComponent<Camera>();
                return null;
            }
        }
    }

    public static class Gizmos
    {
        public static Color color;
        public static void DrawCube(Vector3 center, Vector3 size) { }
        public static void DrawSphere(Vector3 center, float radius) { }
        public static void DrawLine(Vector3 from, Vector3 to) { }
    }

    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    public class SpaceAttribute : Attribute
    {
        public SpaceAttribute(float height) { }
    }

    public class HideInInspector : Attribute
    {
    }

    public class SerializeField : Attribute
    {
    }

    /// <summary>Stands in for the Android device's Java bridge: only android.os.SystemClock.elapsedRealtime.</summary>
    public class AndroidJavaObject
    {
        public AndroidJavaObject(string className, params object[] args)
        {
            if (className != "android.os.SystemClock") throw new NotSupportedException(className);
        }

        /// <summary>elapsedRealtime: the milliseconds since this machine booted.</summary>
        public T CallStatic<T>(string methodName, params object[] args)
        {
            if (methodName != "elapsedRealtime" || typeof(T) != typeof(long)) throw new NotSupportedException(methodName);
            // Reads the first field of the host's /proc/uptime, in seconds, instead of calling
            // into Java, so File.ReadAllText throws where that file does not exist; the cast to
            // long drops any fraction of a millisecond.
            string uptime = File.ReadAllText("/proc/uptime").Split(' ')[0];
            return (T)(object)(long)(double.Parse(uptime, System.Globalization.CultureInfo.InvariantCulture) * 1000);
        }
    }
}
