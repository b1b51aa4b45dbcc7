// Stand-in for what UnityEngine draws with: textures and sprites hold real pixels, renderers,
// canvases and cameras hold their state; nothing is drawn to a screen.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum TextureFormat { RGBA32 }
    public enum FilterMode { Point, Bilinear }

    public class Texture2D : Object
    {
        Color32[] _pixels;
        public int width { get; }
        public int height { get; }
        /// <summary>
        /// Defaults to Point here, while a new Unity Texture2D filters Bilinear.
        /// </summary>
        public FilterMode filterMode { get; set; }

        public Texture2D(int width, int height, TextureFormat format = TextureFormat.RGBA32, bool mipChain = false)
        {
            this.width = width;
            this.height = height;
            _pixels = new Color32[width * height];
        }

        public Color32[] GetPixels32() => (Color32[])_pixels.Clone();
        public void SetPixels32(Color32[] colors) => _pixels = (Color32[])colors.Clone();
        /// <summary>
        /// Does nothing here; Unity uploads the pixels to the GPU.
        /// </summary>
        public void Apply() { }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Vector2 pivot { get; private set; }

        // pivot is given as a fraction of the rect and kept in pixels, as Unity does.
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) =>
            new Sprite { texture = texture, rect = rect, pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height) };
    }

    public class Material : Object
    {
        public Color color = Color.white;
    }

    public class SpriteRenderer : Behaviour
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class LineRenderer : Behaviour
    {
        Vector3[] _positions = new Vector3[0];
        public int sortingOrder;
        public float endWidth = 1;
        public Material sharedMaterial = new Material();

        public int positionCount
        {
            get => _positions.Length;
            set => System.Array.Resize(ref _positions, value);
        }

        public void SetPositions(Vector3[] positions)
        {
            for (var i = 0; i < _positions.Length && i < positions.Length; i++) _positions[i] = positions[i];
        }

        public Vector3 GetPosition(int index) => _positions[index];
    }

    public class Canvas : Behaviour { }

    public class CanvasGroup : Behaviour
    {
        public float alpha = 1;
        public bool interactable = true;
    }

    public class Camera : Behaviour
    {
        static readonly List<Camera> _cameras = new List<Camera>();
        public float orthographicSize = 5;

        public Camera() { _cameras.Add(this); }

        /// <summary>
        /// Picks the first active camera made, where Unity picks an enabled camera tagged
        /// MainCamera.
        /// </summary>
        public static Camera main => _cameras.FirstOrDefault(c => c && c.isActiveAndEnabled);

        // An orthographic camera looking down z: the view spans 2 * orthographicSize in height.
        public Vector3 WorldToScreenPoint(Vector3 world)
        {
            var local = world - transform.position;
            float unitsPerPixel = 2 * orthographicSize / Screen.height;
            return new Vector3(Screen.width / 2f + local.x / unitsPerPixel, Screen.height / 2f + local.y / unitsPerPixel, local.z);
        }
    }
}
