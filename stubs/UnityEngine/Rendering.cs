// Stand-in for the Unity engine: renderers, sprites, materials, the camera and GUI elements.
// They only hold their values; nothing is drawn. The camera maps world and screen points with a
// plain orthographic projection centred on its position and knows no perspective or rotation.
using System;

namespace UnityEngine
{
    public class Renderer : Component
    {
        public bool enabled { get; set; } = true;
        public string sortingLayerName { get; set; } = "Default";
        public int sortingOrder { get; set; }
    }

    public class SpriteRenderer : Renderer
    {
        public Color color { get; set; } = Color.white;
        public Sprite sprite { get; set; }
    }

    public class LineRenderer : Renderer
    {
        internal Vector3[] positions = new Vector3[2];

        public void SetVertexCount(int count)
        {
            Array.Resize(ref positions, Math.Max(count, 0));
        }

        public void SetPosition(int index, Vector3 position)
        {
            if (index < 0 || index >= positions.Length)
            {
                Debug.LogError("LineRenderer.SetPosition index out of bounds!");
                return;
            }
            positions[index] = position;
        }
    }

    public class Sprite : Object
    {
        internal Sprite() { }
    }

    public class Material : Object
    {
        internal Material() { }

        public Color color { get; set; } = Color.white;
    }

    public class Camera : Behaviour
    {
        internal float orthographicSize = 5f;

        public static Camera main
        {
            get
            {
                foreach (Camera camera in Engine.All<Camera>())
                    if (camera.enabled && camera.CompareTag("MainCamera")) return camera;
                return null;
            }
        }

        public Color backgroundColor { get; set; }

        private float PixelsPerUnit
        {
            get { return Screen.height / (2f * orthographicSize); }
        }

        /// <summary>
        /// The input z passes through unchanged, unlike Unity, where the result's z is the distance
        /// from the camera.
        /// </summary>
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 centre = transform.position;
            return new Vector3((position.x - centre.x) * PixelsPerUnit + Screen.width / 2f,
                               (position.y - centre.y) * PixelsPerUnit + Screen.height / 2f, position.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Vector3 centre = transform.position;
            return new Vector3((position.x - Screen.width / 2f) / PixelsPerUnit + centre.x,
                               (position.y - Screen.height / 2f) / PixelsPerUnit + centre.y, position.z);
        }
    }

    public class GUIElement : Behaviour
    {
    }

    public class GUIText : GUIElement
    {
        private Material textMaterial;

        public string text { get; set; } = "";
        public Color color { get; set; } = Color.white;

        public Material material
        {
            get
            {
                if (textMaterial == null) textMaterial = new Material();
                return textMaterial;
            }
            set { textMaterial = value; }
        }
    }

    public class GUITexture : GUIElement
    {
        public Rect pixelInset { get; set; }
    }
}
