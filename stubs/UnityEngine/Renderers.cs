// Stand-in for UnityEngine's renderers and camera: Renderer, SpriteRenderer, MeshRenderer, MeshFilter,
// TrailRenderer, LineRenderer, TextMesh, Camera, FlareLayer. Nothing is drawn; they keep what is set on them.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum CameraClearFlags { Skybox = 1, Color = 2, SolidColor = 2, Depth = 3, Nothing = 4 }
    public enum SpriteDrawMode { Simple = 0, Sliced = 1, Tiled = 2 }
    public enum TextAlignment { Left = 0, Center = 1, Right = 2 }

    public enum TextAnchor
    {
        UpperLeft = 0, UpperCenter = 1, UpperRight = 2, MiddleLeft = 3, MiddleCenter = 4, MiddleRight = 5,
        LowerLeft = 6, LowerCenter = 7, LowerRight = 8
    }

    public abstract class Renderer : Component
    {
        private Material[] _materials = new Material[0];

        public bool enabled { get; set; } = true;
        /// <summary>
        /// In this stub, isVisible is just enabled and active in the hierarchy. In Unity, it is
        /// true only while some camera actually renders the object.
        /// </summary>
        public bool isVisible { get { return enabled && gameObject.activeInHierarchy; } }
        public string sortingLayerName { get; set; } = "Default";
        public int sortingLayerID { get; set; }
        public int sortingOrder { get; set; }
        /// <summary>
        /// bounds is a zero-size box at the transform's position. Unity's bounds encloses the
        /// geometry the renderer draws.
        /// </summary>
        public Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }

        public Material material
        {
            get
            {
                if (_materials.Length == 0 || _materials[0] == null) return null;
                if (!_instanced) { _materials[0] = new Material(_materials[0]); _instanced = true; }
                return _materials[0];
            }
            set { sharedMaterial = value; }
        }

        private bool _instanced;

        public Material sharedMaterial
        {
            get { return _materials.Length == 0 ? null : _materials[0]; }
            set { _materials = new[] { value }; _instanced = false; }
        }

        /// <summary>
        /// materials returns a copy of the shared array without instancing any material. Unity
        /// gives per-renderer copies here, as material does for the first one.
        /// </summary>
        public Material[] materials { get { return (Material[])_materials.Clone(); } set { _materials = (Material[])value.Clone(); } }
        public Material[] sharedMaterials { get { return (Material[])_materials.Clone(); } set { _materials = (Material[])value.Clone(); } }
    }

    public sealed class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
        public bool flipX { get; set; }
        public bool flipY { get; set; }
        public SpriteDrawMode drawMode { get; set; }
        public Vector2 size { get; set; } = Vector2.one;
    }

    public sealed class MeshRenderer : Renderer { }

    public sealed class MeshFilter : Component
    {
        public Mesh mesh { get; set; }
        public Mesh sharedMesh { get { return mesh; } set { mesh = value; } }
    }

    public sealed class TrailRenderer : Renderer
    {
        public float time { get; set; } = 5f;
        public float startWidth { get; set; } = 1f;
        public float endWidth { get; set; } = 1f;
        public Color startColor { get; set; } = Color.white;
        public Color endColor { get; set; } = Color.white;
        public bool emitting { get; set; } = true;
        public bool autodestruct { get; set; }
        /// <summary>
        /// The trail keeps no points, so positionCount is always zero and Clear does nothing. In
        /// Unity, positionCount counts the trail's current points.
        /// </summary>
        public int positionCount { get { return 0; } }
        public void Clear() { }
    }

    public sealed class LineRenderer : Renderer
    {
        private Vector3[] _positions = new Vector3[0];

        public int positionCount
        {
            get { return _positions.Length; }
            set { System.Array.Resize(ref _positions, value); }
        }
        public float startWidth { get; set; } = 1f;
        public float endWidth { get; set; } = 1f;
        public Color startColor { get; set; } = Color.white;
        public Color endColor { get; set; } = Color.white;
        public bool useWorldSpace { get; set; } = true;
        public void SetPosition(int index, Vector3 position) { _positions[index] = position; }
        public Vector3 GetPosition(int index) { return _positions[index]; }
        /// <summary>
        /// SetPositions replaces the whole array, so positionCount becomes the given array's
        /// length. In Unity, positionCount stays as it was set and must be set first.
        /// </summary>
        public void SetPositions(Vector3[] positions) { _positions = (Vector3[])positions.Clone(); }
    }

    public sealed class TextMesh : Component
    {
        public string text { get; set; } = "Hello World";
        public Color color { get; set; } = Color.white;
        public Font font { get; set; }
        public int fontSize { get; set; }
        public FontStyle fontStyle { get; set; }
        public float characterSize { get; set; } = 1f;
        public float lineSpacing { get; set; } = 1f;
        public float offsetZ { get; set; }
        public float tabSize { get; set; } = 4f;
        public bool richText { get; set; } = true;
        public TextAnchor anchor { get; set; }
        public TextAlignment alignment { get; set; }
    }

    public sealed class FlareLayer : Behaviour { }

    public sealed class Camera : Behaviour
    {
        private static readonly List<Camera> _all = new List<Camera>();

        public Camera() { _all.Add(this); }

        public static Camera main
        {
            get
            {
                foreach (var c in _all.ToArray())
                    if (Alive(c) && c.isActiveAndEnabled && c.CompareTag("MainCamera")) return c;
                return null;
            }
        }

        /// <summary>
        /// current always gives main here. In Unity, it is the camera rendering at that moment and
        /// null outside rendering.
        /// </summary>
        public static Camera current { get { return main; } }

        public static Camera[] allCameras
        {
            get { _all.RemoveAll(c => !Alive(c)); return _all.FindAll(c => c.isActiveAndEnabled).ToArray(); }
        }

        public static int allCamerasCount { get { return allCameras.Length; } }

        public bool orthographic { get; set; }
        public float orthographicSize { get; set; } = 5f;
        public float fieldOfView { get; set; } = 60f;
        public float nearClipPlane { get; set; } = 0.3f;
        public float farClipPlane { get; set; } = 1000f;
        public float depth { get; set; }
        public int cullingMask { get; set; } = -1;
        public int eventMask { get; set; } = -1;
        public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
        public Color backgroundColor { get; set; } = new Color(0.19f, 0.3f, 0.47f, 0f);
        public RenderTexture targetTexture { get; set; }
        public Rect rect { get; set; } = new Rect(0, 0, 1, 1);
        public bool allowHDR { get; set; }
        public bool allowMSAA { get; set; }
        public bool useOcclusionCulling { get; set; }

        public Rect pixelRect
        {
            get
            {
                float w = targetTexture != null ? targetTexture.width : Screen.width;
                float h = targetTexture != null ? targetTexture.height : Screen.height;
                return new Rect(rect.x * w, rect.y * h, rect.width * w, rect.height * h);
            }
        }

        public int pixelWidth { get { return (int)pixelRect.width; } }
        public int pixelHeight { get { return (int)pixelRect.height; } }
        /// <summary>
        /// Assigning aspect is ignored, so it always follows pixelRect. In Unity, a set aspect
        /// holds until ResetAspect.
        /// </summary>
        public float aspect { get { return pixelRect.height == 0 ? 1f : pixelRect.width / pixelRect.height; } set { } }

        public void Render() { }
        public void ResetAspect() { }

        // orthographic (and, near enough, perspective at the focal plane) projection between world and screen
        private float HalfHeight(float z)
        {
            if (orthographic) return orthographicSize;
            return Mathf.Abs(z) * Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 local = transform.InverseTransformPoint(position);
            Vector3 v = new Vector3(local.x, local.y, local.z);
            float hh = HalfHeight(v.z);
            Rect pr = pixelRect;
            float x = pr.x + (v.x / (hh * aspect) * 0.5f + 0.5f) * pr.width;
            float y = pr.y + (v.y / hh * 0.5f + 0.5f) * pr.height;
            return new Vector3(x, y, v.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Rect pr = pixelRect;
            float hh = HalfHeight(position.z);
            float lx = ((position.x - pr.x) / pr.width - 0.5f) * 2f * hh * aspect;
            float ly = ((position.y - pr.y) / pr.height - 0.5f) * 2f * hh;
            return transform.TransformPoint(new Vector3(lx, ly, position.z));
        }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 s = WorldToScreenPoint(position);
            Rect pr = pixelRect;
            return new Vector3((s.x - pr.x) / pr.width, (s.y - pr.y) / pr.height, s.z);
        }

        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            Rect pr = pixelRect;
            return ScreenToWorldPoint(new Vector3(pr.x + position.x * pr.width, pr.y + position.y * pr.height, position.z));
        }

        public Vector3 ScreenToViewportPoint(Vector3 position)
        {
            Rect pr = pixelRect;
            return new Vector3((position.x - pr.x) / pr.width, (position.y - pr.y) / pr.height, position.z);
        }

        public Vector3 ViewportToScreenPoint(Vector3 position)
        {
            Rect pr = pixelRect;
            return new Vector3(pr.x + position.x * pr.width, pr.y + position.y * pr.height, position.z);
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            Vector3 origin = ScreenToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
            return new Ray(origin, orthographic ? transform.forward : (origin - transform.position).normalized);
        }
    }

    public struct Ray
    {
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
        public Vector3 origin { get; set; }
        /// <summary>
        /// Only the constructor normalizes direction; this setter stores the value as given.
        /// Unity's Ray normalizes in the setter too.
        /// </summary>
        public Vector3 direction { get; set; }
        public Vector3 GetPoint(float distance) { return origin + direction * distance; }
    }
}
