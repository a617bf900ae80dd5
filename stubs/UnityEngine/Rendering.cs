// Part of a plain stand-in of the Unity engine: renderers, materials, textures, meshes (no real drawing).
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
    public enum TextureFormat { RGB24 = 3, ARGB32 = 5 }
    public enum ScaleMode { StretchToFill = 0, ScaleAndCrop = 1, ScaleToFit = 2 }

    public class Renderer : Component
    {
        Material[] mats = new Material[0];
        bool on = true;
        public bool enabled { get { return on; } set { on = value; } }

        public Material sharedMaterial
        {
            get { return mats.Length > 0 ? mats[0] : null; }
            set { Material[] m = mats.Length > 0 ? (Material[])mats.Clone() : new Material[1]; m[0] = value; mats = m; }
        }
        // Unity returns a copy of the array, so writing its elements changes nothing.
        public Material[] sharedMaterials
        {
            get { return (Material[])mats.Clone(); }
            set { mats = value == null ? new Material[0] : (Material[])value.Clone(); }
        }
        // The first access makes a copy owned by this renderer, as Unity does.
        public Material material
        {
            get
            {
                Material m = sharedMaterial;
                if (m == null) return null;
                if (m.owner != this) { m = new Material(m); m.name = m.name + " (Instance)"; m.owner = this; sharedMaterial = m; }
                return m;
            }
            set { sharedMaterial = value; }
        }
        // World-space bounds: the mesh bounds through the transform, else those of a unit box (the blank art) through it.
        public Bounds bounds
        {
            get
            {
                MeshFilter mf = GetComponent<MeshFilter>();
                Mesh mesh = mf != null ? mf.sharedMesh : null;
                Transform t = transform;
                Bounds mb = mesh == null || mesh.vertexCount == 0 ? new Bounds(Vector3.zero, Vector3.one) : mesh.bounds;
                Matrix4x4 m = t.localToWorldMatrix;
                Vector3 mn = mb.min, mx = mb.max;
                Bounds b = new Bounds(m.MultiplyPoint(mn), Vector3.zero);
                for (int i = 1; i < 8; i++)
                    b.Encapsulate(m.MultiplyPoint(new Vector3((i & 1) != 0 ? mx.x : mn.x, (i & 2) != 0 ? mx.y : mn.y, (i & 4) != 0 ? mx.z : mn.z)));
                return b;
            }
        }
    }

    public class MeshRenderer : Renderer { }

    public class Shader : Object
    {
        static readonly Dictionary<string, Shader> found = new Dictionary<string, Shader>();
        public Shader() { }
        public static Shader Find(string name)
        {
            Shader s;
            if (name == null) return null;
            // Every non-null name gives a shader here, created and cached on first request, unlike
            // Unity, which returns null for a shader it cannot find.
            if (!found.TryGetValue(name, out s)) { s = new Shader(); s.name = name; found[name] = s; }
            return s;
        }
    }

    public class Material : Object
    {
        internal Renderer owner;
        Shader sh;
        Dictionary<string, Color> colors = new Dictionary<string, Color>();
        Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
        Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();
        Dictionary<string, Vector2> scales = new Dictionary<string, Vector2>();

        internal Material() { colors["_Color"] = Color.white; }
        public Material(Shader shader) : this() { sh = shader; }
        public Material(Material source) : this() { if (source != null) { name = source.name; sh = source.sh; CopyPropertiesFromMaterial(source); } }

        public Shader shader { get { return sh; } set { sh = value; } }
        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
        public Texture mainTexture { get { Texture t; return textures.TryGetValue("_MainTex", out t) ? t : null; } set { textures["_MainTex"] = value; } }
        public Vector2 mainTextureOffset { get { return GetTextureOffset("_MainTex"); } set { SetTextureOffset("_MainTex", value); } }
        public Vector2 mainTextureScale { get { return GetTextureScale("_MainTex"); } set { SetTextureScale("_MainTex", value); } }

        public void SetColor(string prop, Color c) { colors[prop] = c; }
        public Color GetColor(string prop) { Color c; return colors.TryGetValue(prop, out c) ? c : new Color(0, 0, 0, 0); }
        public void SetTextureOffset(string prop, Vector2 v) { offsets[prop] = v; }
        public Vector2 GetTextureOffset(string prop) { Vector2 v; return offsets.TryGetValue(prop, out v) ? v : Vector2.zero; }
        public void SetTextureScale(string prop, Vector2 v) { scales[prop] = v; }
        public Vector2 GetTextureScale(string prop) { Vector2 v; return scales.TryGetValue(prop, out v) ? v : Vector2.one; }

        public void CopyPropertiesFromMaterial(Material m)
        {
            colors = new Dictionary<string, Color>(m.colors);
            textures = new Dictionary<string, Texture>(m.textures);
            offsets = new Dictionary<string, Vector2>(m.offsets);
            scales = new Dictionary<string, Vector2>(m.scales);
        }
    }

    public class Texture : Object
    {
        internal int w, h;
        public int width { get { return w; } }
        public int height { get { return h; } }
    }

    public class Texture2D : Texture
    {
        Color[] pixels;
        TextureFormat format;
        bool mipmap;

        public Texture2D(int width, int height) : this(width, height, TextureFormat.ARGB32, true) { }
        public Texture2D(int width, int height, TextureFormat format, bool mipmap)
        {
            this.format = format; this.mipmap = mipmap;
            SetSize(width, height);
        }

        // Stand-in only: gives the texture a new size with blank pixels (e.g. for a loaded image).
        internal void SetSize(int width, int height)
        {
            w = Math.Max(width, 0); h = Math.Max(height, 0);
            pixels = new Color[w * h];
            Color blank = format == TextureFormat.RGB24 ? new Color(0, 0, 0, 1) : new Color(0, 0, 0, 0);
            for (int i = 0; i < pixels.Length; i++) pixels[i] = blank;
        }

        public int mipmapCount
        {
            get { int n = 1, s = Math.Max(w, h); if (mipmap) while (s > 1) { s /= 2; n++; } return n; }
        }

        // Out-of-range coordinates repeat, as with Unity's default wrap mode.
        public Color GetPixel(int x, int y)
        {
            if (w == 0 || h == 0) return new Color(0, 0, 0, 0);
            x = ((x % w) + w) % w; y = ((y % h) + h) % h;
            return pixels[y * w + x];
        }
        public void SetPixel(int x, int y, Color c)
        {
            if (x < 0 || y < 0 || x >= w || y >= h) return;
            if (format == TextureFormat.RGB24) c.a = 1;
            pixels[y * w + x] = c;
        }
        public Color32[] GetPixels32()
        {
            Color32[] r = new Color32[pixels.Length];
            for (int i = 0; i < r.Length; i++) r[i] = new Color32 { r = B(pixels[i].r), g = B(pixels[i].g), b = B(pixels[i].b), a = B(pixels[i].a) };
            return r;
        }
        /// <summary>
        /// Empty here because no graphics card copy exists. Unity uploads the changed pixels to the
        /// graphics card.
        /// </summary>
        public void Apply() { }

        // There is no rendered frame: the read area becomes opaque black.
        public void ReadPixels(Rect source, int destX, int destY)
        {
            for (int y = 0; y < (int)source.height; y++)
                for (int x = 0; x < (int)source.width; x++)
                    SetPixel(destX + x, destY + y, new Color(0, 0, 0, 1));
        }

        static byte B(float f) { return (byte)Math.Round(Math.Clamp(f, 0f, 1f) * 255f); }

        public byte[] EncodeToPNG()
        {
            bool rgb = format == TextureFormat.RGB24;
            int bpp = rgb ? 3 : 4;
            MemoryStream raw = new MemoryStream();
            using (ZLibStream z = new ZLibStream(raw, CompressionLevel.Optimal, true))
            {
                byte[] row = new byte[1 + w * bpp];
                for (int y = h - 1; y >= 0; y--)
                {
                    for (int x = 0; x < w; x++)
                    {
                        Color c = pixels[y * w + x];
                        int o = 1 + x * bpp;
                        row[o] = B(c.r); row[o + 1] = B(c.g); row[o + 2] = B(c.b);
                        if (!rgb) row[o + 3] = B(c.a);
                    }
                    z.Write(row, 0, row.Length);
                }
            }
            MemoryStream png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
            byte[] ihdr = new byte[13];
            BE(ihdr, 0, w); BE(ihdr, 4, h);
            ihdr[8] = 8; ihdr[9] = (byte)(rgb ? 2 : 6);
            Chunk(png, "IHDR", ihdr);
            Chunk(png, "IDAT", raw.ToArray());
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        static void BE(byte[] b, int o, int v) { b[o] = (byte)(v >> 24); b[o + 1] = (byte)(v >> 16); b[o + 2] = (byte)(v >> 8); b[o + 3] = (byte)v; }

        static void Chunk(Stream s, string type, byte[] data)
        {
            byte[] buf = new byte[12 + data.Length];
            BE(buf, 0, data.Length);
            for (int i = 0; i < 4; i++) buf[4 + i] = (byte)type[i];
            Array.Copy(data, 0, buf, 8, data.Length);
            uint crc = 0xFFFFFFFF;
            for (int i = 4; i < 8 + data.Length; i++)
            {
                crc ^= buf[i];
                for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1;
            }
            BE(buf, 8 + data.Length, (int)~crc);
            s.Write(buf, 0, buf.Length);
        }
    }

    public struct CombineInstance
    {
        public Mesh mesh;
        public int subMeshIndex;
        public Matrix4x4 transform;
    }

    public class Mesh : Object
    {
        internal MeshFilter owner;
        Vector3[] verts = new Vector3[0], norms = new Vector3[0];
        Vector2[] uvs = new Vector2[0];
        Color[] cols = new Color[0];
        int[] tris = new int[0];
        Bounds box;

        public Mesh() { }

        // The getters and setters copy the arrays, as Unity does.
        public Vector3[] vertices { get { return (Vector3[])verts.Clone(); } set { verts = Copy(value); RecalculateBounds(); } }
        public Vector3[] normals { get { return (Vector3[])norms.Clone(); } set { norms = Copy(value); } }
        public Vector2[] uv { get { return (Vector2[])uvs.Clone(); } set { uvs = Copy(value); } }
        public Color[] colors { get { return (Color[])cols.Clone(); } set { cols = Copy(value); } }
        public int[] triangles { get { return (int[])tris.Clone(); } set { tris = Copy(value); } }
        public Bounds bounds { get { return box; } set { box = value; } }
        public int vertexCount { get { return verts.Length; } }

        static T[] Copy<T>(T[] a) { return a == null ? new T[0] : (T[])a.Clone(); }

        internal Mesh Duplicate()
        {
            Mesh m = new Mesh();
            m.name = name; m.verts = Copy(verts); m.norms = Copy(norms); m.uvs = Copy(uvs);
            m.cols = Copy(cols); m.tris = Copy(tris); m.box = box;
            return m;
        }

        public void Clear()
        {
            verts = new Vector3[0]; norms = new Vector3[0]; uvs = new Vector2[0]; cols = new Color[0]; tris = new int[0];
            box = new Bounds(Vector3.zero, Vector3.zero);
        }

        void RecalculateBounds()
        {
            if (verts.Length == 0) { box = new Bounds(Vector3.zero, Vector3.zero); return; }
            Bounds b = new Bounds(verts[0], Vector3.zero);
            for (int i = 1; i < verts.Length; i++) b.Encapsulate(verts[i]);
            box = b;
        }

        static Vector3 Cross(Vector3 a, Vector3 b) { return new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x); }
        static Vector3 Unit(Vector3 v) { float m = v.magnitude; return m > 1e-5f ? v / m : Vector3.zero; }

        public void RecalculateNormals()
        {
            Vector3[] n = new Vector3[verts.Length];
            for (int i = 0; i + 2 < tris.Length; i += 3)
            {
                int a = tris[i], b = tris[i + 1], c = tris[i + 2];
                if (a >= n.Length || b >= n.Length || c >= n.Length) continue;
                Vector3 f = Unit(Cross(verts[b] - verts[a], verts[c] - verts[a]));
                n[a] += f; n[b] += f; n[c] += f;
            }
            for (int i = 0; i < n.Length; i++) n[i] = Unit(n[i]);
            norms = n;
        }

        // Concatenates the meshes, moved by their matrices when useMatrices is set (one sub-mesh only).
        public void CombineMeshes(CombineInstance[] combine, bool mergeSubMeshes, bool useMatrices)
        {
            // mergeSubMeshes and each instance's subMeshIndex are ignored, and all triangles of
            // every mesh go into one list. Unity takes only the given sub-mesh and keeps one
            // sub-mesh per instance when merging is off.
            List<Vector3> v = new List<Vector3>(), n = new List<Vector3>();
            List<Vector2> u = new List<Vector2>();
            List<Color> c = new List<Color>();
            List<int> t = new List<int>();
            bool anyNormals = false, anyColors = false;
            foreach (CombineInstance ci in combine) if (ci.mesh != null) { anyNormals |= ci.mesh.norms.Length > 0; anyColors |= ci.mesh.cols.Length > 0; }
            foreach (CombineInstance ci in combine)
            {
                Mesh m = ci.mesh;
                if (m == null) continue;
                int baseIndex = v.Count;
                Matrix4x4 mat = ci.transform;
                Vector3 o = mat.MultiplyPoint(Vector3.zero);
                for (int i = 0; i < m.verts.Length; i++)
                {
                    v.Add(useMatrices ? mat.MultiplyPoint(m.verts[i]) : m.verts[i]);
                    if (anyNormals)
                    {
                        Vector3 nn = i < m.norms.Length ? m.norms[i] : Vector3.zero;
                        n.Add(useMatrices ? Unit(mat.MultiplyPoint(nn) - o) : nn);
                    }
                    u.Add(i < m.uvs.Length ? m.uvs[i] : Vector2.zero);
                    if (anyColors) c.Add(i < m.cols.Length ? m.cols[i] : Color.white);
                }
                foreach (int i in m.tris) t.Add(i + baseIndex);
            }
            verts = v.ToArray(); norms = n.ToArray(); uvs = u.ToArray(); cols = c.ToArray(); tris = t.ToArray();
            RecalculateBounds();
        }
    }

    public class MeshFilter : Component
    {
        Mesh shared;
        public Mesh sharedMesh { get { return shared; } set { shared = value; } }
        // Unity gives the filter its own copy on first access, or a new mesh when none is assigned.
        public Mesh mesh
        {
            get
            {
                if (shared == null) { shared = new Mesh(); shared.owner = this; }
                else if (shared.owner != this) { Mesh m = shared.Duplicate(); m.name = shared.name + " Instance"; m.owner = this; shared = m; }
                return shared;
            }
            set { shared = value; if (value != null) value.owner = this; }
        }
    }

    public class MeshCollider : Component { }

    public static class Graphics
    {
        /// <summary>
        /// Every DrawTexture overload draws nothing in this stub, unlike Unity, which draws the
        /// texture on screen during a GUI repaint.
        /// </summary>
        public static void DrawTexture(Rect screenRect, Texture texture) { }
        public static void DrawTexture(Rect screenRect, Texture texture, int leftBorder, int rightBorder, int topBorder, int bottomBorder) { }
        public static void DrawTexture(Rect screenRect, Texture texture, Rect sourceRect, int leftBorder, int rightBorder, int topBorder, int bottomBorder) { }
        public static void DrawTexture(Rect screenRect, Texture texture, Rect sourceRect, int leftBorder, int rightBorder, int topBorder, int bottomBorder, Color color) { }
    }
}
