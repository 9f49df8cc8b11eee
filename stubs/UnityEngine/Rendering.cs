// Stand-in for the Unity engine: rendering (Camera, Renderer, MeshRenderer, Shader, Material, Sprite).
using System;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        [SerializeField] private float m_FieldOfView = 60f;

        public float fieldOfView { get => m_FieldOfView; set => m_FieldOfView = value; }
    }

    public class Renderer : Component
    {
        [SerializeField] private Material[] m_Materials = new Material[0];
        [NonSerialized] private bool instanced;

        public Material[] sharedMaterials
        {
            get => (Material[])m_Materials.Clone();
            set { m_Materials = (Material[])(value ?? new Material[0]).Clone(); instanced = false; }
        }

        // First read gives this renderer its own copies of the materials, as Unity does.
        public Material[] materials
        {
            get
            {
                if (!instanced)
                {
                    for (int i = 0; i < m_Materials.Length; i++)
                    {
                        if (m_Materials[i] != null)
                            m_Materials[i] = new Material(m_Materials[i]) { name = m_Materials[i].name + " (Instance)" };
                    }
                    instanced = true;
                }
                return (Material[])m_Materials.Clone();
            }
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public sealed class Shader : Object
    {
        public static Shader Find(string name)
        {
            // Any name gives a new Shader in this stub, so the result is never null, unlike Unity,
            // which returns null when no shader of that name is found.
            return new Shader { name = name };
        }
    }

    public class Material : Object
    {
        [SerializeField] private Color m_Color = Color.white;

        /// <summary>
        /// The shader argument is ignored and no shader is stored, unlike Unity, where the new
        /// material uses the given shader.
        /// </summary>
        public Material(Shader shader)
        {
        }

        public Material(Material source)
        {
            name = source.name;
            m_Color = source.m_Color;
        }

        public Color color { get => m_Color; set => m_Color = value; }
    }

    public sealed class Sprite : Object
    {
        [SerializeField] private Rect m_Rect;

        public Rect textureRect => m_Rect;

        // Blank placeholder for art that does not exist here.
        public static Sprite Create(string name)
        {
            return new Sprite { name = name, m_Rect = new Rect(0, 0, 100, 100) };
        }
    }
}
