// Stand-in for Unity's rendering, audio and UI (UnityEngine, UnityEngine.UI): nothing is drawn or
// played; the components keep what the scripts set, so the host can show it.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace UnityEngine {
    public class Sprite : Object { }

    public class AudioClip : Object { }

    public class Material : Object {
        readonly Dictionary<string, Color> colors = new Dictionary<string, Color> ();
        public void SetColor (string name, Color value) => colors[name] = value;
    }

    public class Renderer : Component {
        public bool enabled = true;
    }

    public class SpriteRenderer : Renderer {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class TrailRenderer : Renderer {
        public Material[] materials = { new Material () };
        public Color startColor, endColor;
    }

    public class TextMesh : Component {
        public string text = "";
        public Color color = Color.white;
    }

    public class Camera : Behaviour { }

    public class Animator : Behaviour { }

    public class Animation : Behaviour {
        public void Play () { }
    }

    public static class AudioListener {
        public static float volume = 1;
    }

    public class AudioSource : Behaviour {
        public AudioClip clip;
        public float volume = 1;
        public void Play () { }
        public void PlayDelayed (float delay) { }
        public void PlayOneShot (AudioClip clip, float volumeScale) { }
    }

    public enum TextureFormat { RGB24 }

    /// <summary>A blank picture: there is no screen to read, so every pixel stays black.</summary>
    public class Texture2D : Object {
        readonly int width, height;
        public Texture2D (int width, int height) { this.width = width; this.height = height; }
        public Texture2D (int width, int height, TextureFormat format, bool mipChain) : this (width, height) { }
        public void ReadPixels (Rect source, int destX, int destY) { }
        public void Apply () { }

        public byte[] EncodeToPNG () {
            var raw = new MemoryStream ();
            using (var z = new ZLibStream (raw, CompressionLevel.Fastest, true))
                for (int y = 0; y < height; y++) z.Write (new byte[1 + width * 3]);
            var png = new MemoryStream ();
            png.Write (new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
            var header = new byte[13];
            BigEndian (header, 0, width);
            BigEndian (header, 4, height);
            header[8] = 8; // bit depth; colour type 2 (RGB) follows
            header[9] = 2;
            Chunk (png, "IHDR", header);
            Chunk (png, "IDAT", raw.ToArray ());
            Chunk (png, "IEND", new byte[0]);
            return png.ToArray ();
        }

        static void BigEndian (byte[] b, int at, int v) {
            b[at] = (byte) (v >> 24); b[at + 1] = (byte) (v >> 16); b[at + 2] = (byte) (v >> 8); b[at + 3] = (byte) v;
        }

        static void Chunk (Stream s, string type, byte[] data) {
            var b = new byte[12 + data.Length];
            BigEndian (b, 0, data.Length);
            for (int i = 0; i < 4; i++) b[4 + i] = (byte) type[i];
            data.CopyTo (b, 8);
            uint crc = 0xFFFFFFFF;
            for (int i = 4; i < 8 + data.Length; i++) {
                crc ^= b[i];
                for (int k = 0; k < 8; k++) crc = (crc >> 1) ^ (0xEDB88320 & (uint) -(int) (crc & 1));
            }
            BigEndian (b, 8 + data.Length, (int) ~crc);
            s.Write (b);
        }
    }

    public class WWWForm {
        readonly Dictionary<string, object> fields = new Dictionary<string, object> ();
        public void AddField (string name, string value) => fields[name] = value;
        public void AddBinaryData (string name, byte[] contents, string fileName) => fields[name] = contents;
    }
}

namespace UnityEngine.UI {
    public class Text : Behaviour {
        public string text = "";
    }

    public class Image : Behaviour {
        public Sprite sprite;
        public Color color = Color.white;
        public float fillAmount = 1;
    }

    public class ScrollRect : Behaviour { }
}
