// Stand-in for the Unity engine's rendering, audio and animation components. There is no renderer: the components
// hold their values (mesh data, line points, playing state) so the game's code runs and can be checked.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Sprite : Object { }

    public class Texture2D : Object
    {
        /// <summary>
        /// The width and height are ignored, and the texture holds no pixels.
        /// </summary>
        public Texture2D(int width, int height) { }
        internal Texture2D() { }
    }

    public class AudioClip : Object { }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;

        /// <summary>The first active camera tagged MainCamera.</summary>
        public static Camera main
        {
            // The camera's enabled flag is not checked here. Unity's Camera.main returns only an
            // enabled camera.
            get { return GameObject.FindGameObjectsWithTag("MainCamera").Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null); }
        }

        /// <summary>Perspective projection to pixels, origin bottom left; z is the depth in front of the camera.</summary>
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 p = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float depth = p.z == 0 ? 1e-5f : p.z;
            float halfHeight = depth * (float)System.Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            float halfWidth = halfHeight * Screen.width / Screen.height;
            return new Vector3(Screen.width * 0.5f * (1 + p.x / halfWidth), Screen.height * 0.5f * (1 + p.y / halfHeight), p.z);
        }
    }

    public static class RectTransformUtility
    {
        public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint)
        {
            return cam == null ? new Vector2(worldPoint.x, worldPoint.y) : (Vector2)cam.WorldToScreenPoint(worldPoint);
        }
    }

    public enum RenderMode { ScreenSpaceOverlay, ScreenSpaceCamera, WorldSpace }

    public class Canvas : Behaviour
    {
        public RenderMode renderMode;
    }

    public class CanvasGroup : Component
    {
        public float alpha = 1f;
        public bool interactable = true;
    }

    public class Mesh : Object
    {
        public Vector3[] vertices = new Vector3[0];
        public int[] triangles = new int[0];
        public Vector3[] normals = new Vector3[0];
        public Vector2[] uv = new Vector2[0];

        public void Clear()
        {
            vertices = new Vector3[0];
            triangles = new int[0];
            normals = new Vector3[0];
            uv = new Vector2[0];
        }

        /// <summary>
        /// This is empty here; Unity recomputes the bounds from the vertices.
        /// </summary>
        public void RecalculateBounds() { }
        public void Optimize() { }
    }

    public class MeshFilter : Component
    {
        Mesh instance;

        public Mesh mesh
        {
            get { return instance ?? (instance = new Mesh()); }
            set { instance = value; }
        }
    }

    public class MeshRenderer : Component { }

    public class LineRenderer : Component
    {
        readonly List<Vector3> points = new List<Vector3>();
        public bool useWorldSpace = true;

        public int positionCount { get { return points.Count; } }

        public void SetVertexCount(int count)
        {
            while (points.Count > count) points.RemoveAt(points.Count - 1);
            while (points.Count < count) points.Add(Vector3.zero);
        }

        public void SetPosition(int index, Vector3 position) { points[index] = position; }
        public Vector3 GetPosition(int index) { return points[index]; }
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }

        /// <summary>
        /// withChildren is ignored here, so no child systems start.
        /// </summary>
        public void Play(bool withChildren = true) { isPlaying = true; }
        public void Stop(bool withChildren = true) { isPlaying = false; }
    }

    public class Animator : Behaviour
    {
        /// <summary>Triggers set so far, in order (nothing animates here).</summary>
        public readonly List<string> triggers = new List<string>();

        public void SetTrigger(string name) { triggers.Add(name); }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public bool loop;
        public bool isPlaying { get; private set; }

        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
    }
}
