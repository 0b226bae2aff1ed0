// Stand-in for the game engine's rendering side, which renders nothing here: materials are named
// placeholders, renderers and cameras only hold the values the game sets. Written from the game's calls.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material : Object
    {
        public Color color = Color.white;
    }

    public class Renderer : Component
    {
        [SerializeField] private Material m_Material;

        public Material material
        {
            get { return m_Material; }
            set { m_Material = value; }
        }

        public Material sharedMaterial
        {
            get { return m_Material; }
            set { m_Material = value; }
        }
    }

    public class Camera : Behaviour
    {
        public Color backgroundColor;
    }

    public class Animator : Behaviour
    {
    }

    public class CanvasGroup : Component
    {
        public bool interactable = true;
    }

    public static class RenderSettings
    {
        public static Color fogColor { get; set; } = Color.gray;
    }

    public struct LayerMask
    {
        private static readonly List<string> layers = new List<string> { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "" };

        /// <summary>The project's layers: the engine's built-in ones, then each new name at the next free index.</summary>
        public static int NameToLayer(string layerName)
        {
            int index = layers.IndexOf(layerName);
            if (index < 0 && !string.IsNullOrEmpty(layerName))
            {
                layers.Add(layerName);
                index = layers.Count - 1;
            }
            return index;
        }
    }
}
