// A plain stand-in for the Unity engine: only the members that src/ and example/ call.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;

        // The copy gets copies of the components, so each block keeps its own colour and pitch.
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            GameObject copy = new GameObject(original.name);
            // The rotation argument is ignored in this stub, unlike Unity, which sets it on the
            // copy's transform.
            copy.transform.position = position;
            foreach (Component component in original.m_components)
            {
                Component own = (Component)component.MemberwiseClone();
                own.gameObject = copy;
                copy.m_components.Add(own);
            }
            return copy;
        }
    }

    public class GameObject : Object
    {
        public Transform transform = new Transform();
        internal List<Component> m_components = new List<Component>();

        public GameObject(string name) { this.name = name; }

        public T GetComponent<T>() where T : Component => (T)m_components.Find(c => c is T);

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T { gameObject = this };
            m_components.Add(component);
            return component;
        }

        /// <summary>
        /// Only non-public instance methods are found and invoked in this stub, and a name with no
        /// receiver is silently skipped, unlike Unity, which also calls public methods and by
        /// default logs an error when no component has the method.
        /// </summary>
        public void SendMessage(string methodName)
        {
            foreach (Component component in m_components)
                component.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.NonPublic)?.Invoke(component, null);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject;

        public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();
    }

    public class MonoBehaviour : Component { }

    // No parents here, so the local position is the position.
    public class Transform
    {
        public Vector3 position;
        public Vector3 localPosition { get => position; set => position = value; }
    }

    public struct Vector2 { public float x, y; }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
    }

    /// <summary>
    /// identity is a default, all-zero struct in this stub, unlike Unity's identity, which is (0,
    /// 0, 0, 1).
    /// </summary>
    public struct Quaternion { public static Quaternion identity; }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a = 1f) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public static Color operator +(Color x, Color y) => new Color(x.r + y.r, x.g + y.g, x.b + y.b, x.a + y.a);
        public static Color operator -(Color x, Color y) => new Color(x.r - y.r, x.g - y.g, x.b - y.b, x.a - y.a);
        public override string ToString() => $"RGBA({r:0.00}, {g:0.00}, {b:0.00})";
    }

    public static class Random
    {
        static System.Random m_random = new System.Random();

        public static float Range(float min, float max) => min + (float)m_random.NextDouble() * (max - min);
        public static int Range(int min, int max) => m_random.Next(min, max);
    }

    public static class Mathf
    {
        public static int Clamp(int value, int min, int max) => Math.Clamp(value, min, max);
        public static int RoundToInt(float f) => (int)Math.Round(f);
    }

    public enum KeyCode { None, Space, Escape }

    // The host sets the key put down in this frame; it records Quit and acts on it at the frame's end.
    public static class Input
    {
        public static KeyCode keyDown;
        public static bool GetKeyDown(KeyCode key) => key == keyDown;
    }

    public static class Application
    {
        public static int targetFrameRate;
        public static bool quitAsked;
        public static void Quit() => quitAsked = true;
    }

    public class Camera : Component { public float aspect; public Color backgroundColor; }

    // A struct, so each copy of a renderer has its own material.
    public struct Material { public Color color; }

    public class Renderer : Component { public Material material; }

    public class SpriteRenderer : Component { public Color color; }

    public class TextMesh : Component { public Color color; }

    // The speaker: each note is a console line.
    public class AudioSource : Component
    {
        public float pitch;
        public void PlayOneShot(AudioClip clip) => Console.WriteLine($"{clip.name} at pitch {pitch:0.00}");
    }

    public class AudioClip : Object { }

    public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
}

namespace UnityEngine.SceneManagement
{
    // Recorded; the host builds the scene anew at the frame's end.
    public static class SceneManager
    {
        public static string sceneAsked;
        public static void LoadScene(string sceneName) => sceneAsked = sceneName;
    }
}
