// Stand-in for Unity's renderer (UnityEngine): textures hold real pixels, a blit copies them and runs no shader,
// PNG files are read and written by the BigGustave package. Only the members that src/ and example/ call.
using System;
using System.Collections.Generic;
using System.Linq;
using BigGustave;

namespace UnityEngine
{
    /// <summary>
    /// Textures, materials, blits and an orthographic camera that keep pixels and settings in plain
    /// arrays and dictionaries.
    /// </summary>
    public enum TextureFormat { RGB24, RGBA32 }

    public class Texture : Object
    {
        public int width, height;
        internal Color[] pixels;
        protected Texture(int width, int height) { this.width = width; this.height = height; pixels = new Color[width * height]; }
    }

    public class Texture2D : Texture
    {
        /// <summary>
        /// Format and mipChain are ignored, and pixels are always stored as Color values.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat format = TextureFormat.RGBA32, bool mipChain = true) : base(width, height) { }
        public Color[] GetPixels() => (Color[])pixels.Clone();
        public void Apply() { }

        public void ReadPixels(Rect source, int destX, int destY)
        {
            RenderTexture from = RenderTexture.active;
            for (int y = 0; y < (int)source.height; y++)
                Array.Copy(from.pixels, ((int)source.y + y) * from.width + (int)source.x, pixels, (destY + y) * width + destX, (int)source.width);
        }

        /// <summary>
        /// Alpha is dropped, since the builder is created without an alpha channel, unlike Unity's
        /// RGBA32 encoding.
        /// </summary>
        public byte[] EncodeToPNG()
        {
            PngBuilder png = PngBuilder.Create(width, height, false);
            for (int i = 0; i < pixels.Length; i++)
                png.SetPixel(ToByte(pixels[i].r), ToByte(pixels[i].g), ToByte(pixels[i].b), i % width, i / width);
            return png.Save();
        }

        /// <summary>
        /// This always returns true, whereas Unity returns false for data it cannot decode.
        /// </summary>
        public bool LoadImage(byte[] data)
        {
            Png png = Png.Open(data);
            width = png.Width;
            height = png.Height;
            pixels = Enumerable.Range(0, width * height).Select(i => png.GetPixel(i % width, i / width))
                .Select(p => new Color(p.R / 255f, p.G / 255f, p.B / 255f, p.A / 255f)).ToArray();
            return true;
        }

        private static byte ToByte(float f) => (byte)MathF.Round(Math.Clamp(f, 0, 1) * 255);
    }

    public class RenderTexture : Texture
    {
        public static RenderTexture active;
        public RenderTexture(int width, int height, int depth) : base(width, height) { }
    }

    public static class GL
    {
        public static void Clear(bool clearDepth, bool clearColor, Color backgroundColor) => Array.Fill(RenderTexture.active.pixels, backgroundColor);
    }

    public static class Graphics
    {
        public static int blitCount; // stand-in's own: the blits so far
        public static Material lastBlitMaterial; // stand-in's own: the material of the last blit

        public static void Blit(Texture source, RenderTexture dest, Material mat)
        {
            if (source != null) Array.Copy(source.pixels, dest.pixels, dest.pixels.Length);
            blitCount++;
            lastBlitMaterial = mat;
        }
    }

    public class Shader : Object
    {
        private static readonly Dictionary<string, float> _globalFloats = new Dictionary<string, float>();
        public static void SetGlobalFloat(string name, float value) => _globalFloats[name] = value;
    }

    public class Material : Object
    {
        private readonly Dictionary<string, object> _values = new Dictionary<string, object>();
        /// <summary>
        /// The shader is ignored.
        /// </summary>
        public Material(Shader shader) { }
        public Material(Material source) { _values = new Dictionary<string, object>(source._values); }
        public Texture mainTexture { get => _values.GetValueOrDefault("_MainTex") as Texture; set => SetTexture("_MainTex", value); }
        public void SetTexture(string name, Texture value) => _values[name] = value;
        public void SetVector(string name, Vector4 value) => _values[name] = value;
        public void SetColor(string name, Color value) => _values[name] = value;
        public Vector4 GetVector(string name) => _values.GetValueOrDefault(name) is Vector4 v ? v : default;
        public Color GetColor(string name) => _values.GetValueOrDefault(name) is Color c ? c : default;
    }

    public class MeshRenderer : Component
    {
        public Material sharedMaterial, material;
    }

    public static class Gizmos
    {
        public static Color color;
        public static void DrawLine(Vector3 from, Vector3 to) { }
    }

    /// <summary>Stand-in: an orthographic camera looking along +z.</summary>
    public class Camera : Component
    {
        public float orthographicSize = 5;
        public int pixelWidth = 800, pixelHeight = 600;
        /// <summary>
        /// Returns the first camera found, while Unity picks the camera tagged MainCamera.
        /// </summary>
        public static Camera main => Object.FindObjectsByType<Camera>(FindObjectsSortMode.None).FirstOrDefault();
        private Vector3 View => new Vector3(2 * orthographicSize * pixelWidth / pixelHeight, 2 * orthographicSize, 1);

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 d = position - transform.position;
            return new Vector3(d.x / View.x + 0.5f, d.y / View.y + 0.5f, d.z);
        }

        public Vector3 ViewportToWorldPoint(Vector3 position) =>
            transform.position + new Vector3((position.x - 0.5f) * View.x, (position.y - 0.5f) * View.y, position.z);

        public Ray ScreenPointToRay(Vector3 pos) =>
            new Ray(ViewportToWorldPoint(new Vector3(pos.x / pixelWidth, pos.y / pixelHeight, 0)), new Vector3(0, 0, 1));
    }
}
