// Stand-in for UnityEngine's drawing types (Camera, Canvas, Renderer, SpriteRenderer, Sprite, Texture, Texture2D, Material, ParticleSystem, TextAsset, Gizmos): they keep the values the code sets; nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// An orthographic camera; WorldToScreenPoint maps world units to Screen pixels around the
    /// camera's position.
    /// </summary>
    public class Camera : Behaviour
    {
        public float orthographicSize { get; set; } = 5f;

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            float pixelsPerUnit = Screen.height / (2f * orthographicSize);
            Vector3 camera = transform.position;
            return new Vector3(Screen.width / 2f + (position.x - camera.x) * pixelsPerUnit, Screen.height / 2f + (position.y - camera.y) * pixelsPerUnit, position.z - camera.z);
        }
    }

    public class Canvas : Behaviour
    {
        public int sortingOrder { get; set; }
    }

    public class Renderer : Component
    {
        public bool enabled { get; set; } = true;
        public int sortingOrder { get; set; }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
        public bool flipX { get; set; }
    }

    /// <summary>
    /// A sprite asset; rect (in pixels) is whatever the scene gave it, settable here only.
    /// </summary>
    public class Sprite : Object
    {
        public Rect rect { get; set; }
    }

    public class Texture : Object
    {
        public int width { get; set; }
        public int height { get; set; }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }
    }

    /// <summary>
    /// Keeps its float and texture properties by name. The parameterless constructor is stand-in
    /// only (Unity builds materials from a shader).
    /// </summary>
    public class Material : Object
    {
        private Dictionary<string, float> m_floats = new Dictionary<string, float>();
        private Dictionary<string, Texture> m_textures = new Dictionary<string, Texture>();

        public int renderQueue { get; set; } = 2000;

        public Material()
        {
        }

        public Material(Material source)
        {
            name = source.name;
            renderQueue = source.renderQueue;
            m_floats = new Dictionary<string, float>(source.m_floats);
            m_textures = new Dictionary<string, Texture>(source.m_textures);
        }

        public void SetFloat(string name, float value)
        {
            m_floats[name] = value;
        }

        public void SetTexture(string name, Texture value)
        {
            m_textures[name] = value;
        }
    }

    public class ParticleSystem : Component
    {
    }

    public class TextAsset : Object
    {
        public TextAsset()
            : this("")
        {
        }

        public TextAsset(string text)
        {
            this.text = text;
        }

        public string text { get; private set; }
    }

    /// <summary>
    /// Editor drawing helpers; they draw nothing.
    /// </summary>
    public static class Gizmos
    {
        public static Color color { get; set; }

        public static void DrawCube(Vector3 center, Vector3 size)
        {
        }

        public static void DrawWireCube(Vector3 center, Vector3 size)
        {
        }

        public static void DrawLine(Vector3 from, Vector3 to)
        {
        }

        public static void DrawWireSphere(Vector3 center, float radius)
        {
        }
    }
}
