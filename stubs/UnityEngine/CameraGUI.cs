// Part of a plain stand-in of the Unity engine: cameras (projection maths only), GUI elements, text and fonts.
using System;

namespace UnityEngine
{
    public enum CameraClearFlags { Skybox = 1, SolidColor = 2, Depth = 3, Nothing = 4 }
    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

    public class Camera : Behaviour
    {
        public bool orthographic;
        public float orthographicSize = 5f;
        public float fieldOfView = 60f;
        public float nearClipPlane = 0.3f;
        public float farClipPlane = 1000f;
        public float depth;
        public Rect rect = new Rect(0, 0, 1, 1);
        public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
        public int cullingMask = -1;
        float aspectSet = -1f;

        // The first enabled camera on an active object tagged "MainCamera".
        public static Camera main
        {
            get
            {
                foreach (GameObject go in GameObject.FindGameObjectsWithTag("MainCamera"))
                {
                    Camera c = go.GetComponent<Camera>();
                    if (c != null && c.enabled) return c;
                }
                return null;
            }
        }

        /// <summary>
        /// Here pixelRect is private and is worked out from the normalized rect and the Screen size
        /// on each read, while Unity's Camera.pixelRect is public and can be set.
        /// </summary>
        Rect pixelRect { get { return new Rect(rect.x * Screen.width, rect.y * Screen.height, rect.width * Screen.width, rect.height * Screen.height); } }

        // Width over height of the camera's pixel rect unless set.
        public float aspect
        {
            get { if (aspectSet > 0) return aspectSet; Rect p = pixelRect; return p.height > 0 ? p.width / p.height : 1f; }
            set { aspectSet = value; }
        }

        float TanHalf { get { return (float)Math.Tan(fieldOfView * Math.PI / 360.0); } }

        internal static Vector3 Rotate(Quaternion q, Vector3 v)
        {
            float tx = 2 * (q.y * v.z - q.z * v.y), ty = 2 * (q.z * v.x - q.x * v.z), tz = 2 * (q.x * v.y - q.y * v.x);
            return new Vector3(v.x + q.w * tx + (q.y * tz - q.z * ty), v.y + q.w * ty + (q.z * tx - q.x * tz), v.z + q.w * tz + (q.x * ty - q.y * tx));
        }
        static Quaternion Conj(Quaternion q) { return new Quaternion(-q.x, -q.y, -q.z, q.w); }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Transform t = transform;
            Vector3 v = Rotate(Conj(t.rotation), position - t.position);
            float nx, ny;
            if (orthographic) { nx = v.x / (orthographicSize * aspect); ny = v.y / orthographicSize; }
            else { nx = v.x / (v.z * TanHalf * aspect); ny = v.y / (v.z * TanHalf); }
            Rect p = pixelRect;
            return new Vector3(p.x + (nx + 1) * 0.5f * p.width, p.y + (ny + 1) * 0.5f * p.height, v.z);
        }

        // position.z is the distance in front of the camera.
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Rect p = pixelRect;
            float nx = (position.x - p.x) / p.width * 2 - 1, ny = (position.y - p.y) / p.height * 2 - 1, z = position.z;
            Vector3 v = orthographic ? new Vector3(nx * orthographicSize * aspect, ny * orthographicSize, z)
                : new Vector3(nx * z * TanHalf * aspect, ny * z * TanHalf, z);
            Transform t = transform;
            return t.position + Rotate(t.rotation, v);
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            Transform t = transform;
            Vector3 o = ScreenToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
            Vector3 d = orthographic ? Rotate(t.rotation, new Vector3(0, 0, 1)) : o - t.position;
            return new Ray(o, d / d.magnitude);
        }
    }

    /// <summary>
    /// This stub's GUILayer has no members, unlike Unity's, which offers HitTest.
    /// </summary>
    public class GUILayer : Behaviour { }

    public class Font : Object { }

    public class GUIElement : Behaviour
    {
        // In screen pixels, bottom-left origin, as Unity gives it.
        public virtual Rect GetScreenRect() { return new Rect(0, 0, 0, 0); }
    }

    // transform.position x,y: viewport 0..1; localScale: size as part of the screen; pixelInset: pixels.
    public class GUITexture : GUIElement
    {
        public Texture texture;
        public Rect pixelInset;

        public override Rect GetScreenRect()
        {
            float W = Screen.width, H = Screen.height;
            Vector3 p = transform.position, s = transform.localScale;
            return new Rect(p.x * W - s.x * W * 0.5f + pixelInset.x, p.y * H - s.y * H * 0.5f + pixelInset.y,
                s.x * W + pixelInset.width, s.y * H + pixelInset.height);
        }
    }

    public class GUIText : GUIElement
    {
        public string text = "";
        public Vector2 pixelOffset;
        Material mat;
        public Material material { get { if (mat == null) mat = new Material((Shader)null); return mat; } set { mat = value; } }

        // Without font metrics the size is estimated at 8 x 16 pixels a character, hanging down from the anchor point.
        public override Rect GetScreenRect()
        {
            string[] lines = (text ?? "").Split('\n');
            int longest = 0;
            foreach (string l in lines) longest = Math.Max(longest, l.Length);
            Vector3 p = transform.position;
            float hgt = lines.Length * 16f;
            return new Rect(p.x * Screen.width + pixelOffset.x, p.y * Screen.height + pixelOffset.y - hgt, longest * 8f, hgt);
        }
    }

    /// <summary>
    /// This stub's TextMesh keeps only text and anchor and renders nothing, while Unity's also has
    /// a font, a font size, a color and more.
    /// </summary>
    public class TextMesh : Component
    {
        public string text = "";
        public TextAnchor anchor = TextAnchor.UpperLeft;
    }
}
