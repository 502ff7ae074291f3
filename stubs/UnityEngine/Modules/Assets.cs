// Stand-in for the Unity engine's assets and renderers (Sprite, Material, Shader, Texture, Texture2D, RenderTexture, Renderer, TextMesh): blank named placeholders, nothing is drawn.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Rendering;

namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode
    {
        Off,
        On,
        TwoSided,
        ShadowsOnly
    }
}

namespace UnityEngine
{
    public sealed class Sprite : Object
    {
        public Sprite()
        {
        }
    }

    public sealed class Shader : Object
    {
        private Shader()
        {
        }

        // Every name gives a placeholder of that name.
        public static Shader Find(string name)
        {
            // Unity's Find returns null when no shader of that name is in the build; this stub
            // never returns null.
            Shader shader = new Shader();
            shader.name = name;
            return shader;
        }
    }

    // Stores the values it is given.
    public class Material : Object
    {
        private readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        private readonly Dictionary<string, Vector4> vectors = new Dictionary<string, Vector4>();

        /// <summary>
        /// Unity's Material has no parameterless constructor and is built from a Shader or another
        /// Material; this stub holds no shader.
        /// </summary>
        public Material()
        {
        }

        public void SetFloat(string name, float value)
        {
            floats[name] = value;
        }

        public void SetVector(string name, Vector4 value)
        {
            vectors[name] = value;
        }

        public Vector4 GetVector(string name)
        {
            Vector4 value;
            return vectors.TryGetValue(name, out value) ? value : Vector4.zero;
        }
    }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }

    public sealed class Texture2D : Texture
    {
        private static readonly byte[] PngSignature = { 137, 80, 78, 71, 13, 10, 26, 10 };

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        // Reads width and height from a PNG's IHDR chunk; other data is refused (the texture stays as it was).
        public bool LoadImage(byte[] data)
        {
            // Unity also accepts JPG data and decodes the pixels; here JPG gives false and no
            // pixels are kept.
            if (data == null || data.Length < 24)
            {
                return false;
            }
            for (int i = 0; i < PngSignature.Length; i++)
            {
                if (data[i] != PngSignature[i])
                {
                    return false;
                }
            }
            if (data[12] != 'I' || data[13] != 'H' || data[14] != 'D' || data[15] != 'R')
            {
                return false;
            }
            width = ReadInt(data, 16);
            height = ReadInt(data, 20);
            return true;
        }

        // Nothing is rendered, so there are no pixels to read.
        public void ReadPixels(Rect source, int destX, int destY)
        {
        }

        /// <summary>
        /// Unity uploads the changed pixels to the GPU here; this stub does nothing.
        /// </summary>
        public void Apply()
        {
        }

        // A PNG signature and IHDR chunk of this size (checksums left zero; no pixel data).
        public byte[] EncodeToPNG()
        {
            byte[] png = new byte[33];
            Array.Copy(PngSignature, png, PngSignature.Length);
            WriteInt(png, 8, 13);
            png[12] = (byte)'I';
            png[13] = (byte)'H';
            png[14] = (byte)'D';
            png[15] = (byte)'R';
            WriteInt(png, 16, width);
            WriteInt(png, 20, height);
            png[24] = 8;
            png[25] = 6;
            return png;
        }

        private static int ReadInt(byte[] data, int at)
        {
            return (data[at] << 24) | (data[at + 1] << 16) | (data[at + 2] << 8) | data[at + 3];
        }

        private static void WriteInt(byte[] data, int at, int value)
        {
            data[at] = (byte)(value >> 24);
            data[at + 1] = (byte)(value >> 16);
            data[at + 2] = (byte)(value >> 8);
            data[at + 3] = (byte)value;
        }
    }

    public sealed class RenderTexture : Texture
    {
        public static RenderTexture active { get; set; }

        public RenderTexture(int width, int height, int depth)
        {
            // depth is ignored here; Unity uses it as the bit count of the depth buffer.
            this.width = width;
            this.height = height;
        }
    }

    public class Renderer : Component
    {
        [SerializeField] private Material m_Material;
        [SerializeField] private ShadowCastingMode m_ShadowCastingMode = ShadowCastingMode.On;

        public Material material
        {
            get { return m_Material; }
            set { m_Material = value; }
        }

        public ShadowCastingMode shadowCastingMode
        {
            get { return m_ShadowCastingMode; }
            set { m_ShadowCastingMode = value; }
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class SkinnedMeshRenderer : Renderer
    {
    }

    public sealed class TextMesh : Component
    {
        [SerializeField] private string m_Text = string.Empty;
        [SerializeField] private Color m_Color = Color.white;

        public string text
        {
            get { return m_Text; }
            set { m_Text = value; }
        }

        public Color color
        {
            get { return m_Color; }
            set { m_Color = value; }
        }
    }
}
