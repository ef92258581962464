// Stand-in for Unity's UnityEngine (textures, sprites, webcam): not Unity's code; written from the callers.
// Texture2D keeps real pixels, row 0 at the bottom as in Unity; images are decoded with StbImageSharp.
using System;
using StbImageSharp;

namespace UnityEngine
{
    public abstract class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }

    public class Texture2D : Texture
    {
        private Color[] _pixels;
        public TextureFormat format { get; private set; }

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
        /// <summary>
        /// mipChain is ignored in this stub, so it keeps no mip levels; Unity builds a mip chain
        /// when it is true.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            this.width = width;
            this.height = height;
            format = textureFormat;
            _pixels = new Color[width * height];
        }

        /// <summary>
        /// This always clamps out-of-range coordinates to the edge. Unity clamps or repeats them
        /// according to the texture's wrap mode.
        /// </summary>
        private int Index(int x, int y) => Mathf.Clamp(y, 0, height - 1) * width + Mathf.Clamp(x, 0, width - 1);
        public Color GetPixel(int x, int y) => _pixels.Length == 0 ? default : _pixels[Index(x, y)];
        public void SetPixel(int x, int y, Color color) { if (x >= 0 && y >= 0 && x < width && y < height) _pixels[y * width + x] = color; }
        /// <summary>
        /// Apply does nothing here because the pixels are read back directly. Unity uploads the
        /// changed pixels to the GPU.
        /// </summary>
        public void Apply() { }

        /// <summary>Replaces size and pixels with a decoded PNG or JPG; false if the bytes are no image.</summary>
        public bool LoadImage(byte[] data)
        {
            ImageResult img;
            try { img = ImageResult.FromMemory(data, ColorComponents.RedGreenBlueAlpha); }
            catch (Exception) { return false; }
            width = img.Width;
            height = img.Height;
            format = TextureFormat.RGBA32;
            _pixels = new Color[width * height];
            for (int y = 0; y < height; y++)
                for (int x = 0; x < width; x++)
                {
                    int i = ((height - 1 - y) * width + x) * 4;
                    _pixels[y * width + x] = new Color32(img.Data[i], img.Data[i + 1], img.Data[i + 2], img.Data[i + 3]);
                }
            return true;
        }

        public byte[] EncodeToPNG()
        {
            var data = new byte[width * height * 4];
            for (int y = 0; y < height; y++)
                for (int x = 0; x < width; x++)
                {
                    Color32 c = _pixels[y * width + x];
                    int i = ((height - 1 - y) * width + x) * 4;
                    data[i] = c.r; data[i + 1] = c.g; data[i + 2] = c.b; data[i + 3] = c.a;
                }
            using var ms = new System.IO.MemoryStream();
            new StbImageWriteSharp.ImageWriter().WritePng(data, width, height, StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha, ms);
            return ms.ToArray();
        }
    }

    public class RenderTexture : Texture
    {
        public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; }
        public void DiscardContents() { }
        public void Release() { }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }

        internal static Sprite Create(Texture2D texture, Rect rect) => new Sprite { texture = texture, rect = rect, name = texture?.name ?? "" };
    }

    public struct WebCamDevice
    {
        internal string _name;
        internal bool _front;
        public string name => _name;
        public bool isFrontFacing => _front;
    }

    /// <summary>A device camera (from StandIn.DeviceHost): playing gives a frame size and the sensor's rotation.</summary>
    public class WebCamTexture : Texture
    {
        public static WebCamDevice[] devices => StandIn.DeviceHost.Cameras.ToArray();

        public string deviceName { get; set; }
        public bool isPlaying { get; private set; }

        public WebCamTexture() : this(devices.Length > 0 ? devices[0].name : "") { }
        public WebCamTexture(string deviceName) { this.deviceName = deviceName; width = height = 16; }

        public void Play()
        {
            if (Array.FindIndex(devices, d => d.name == deviceName) < 0) { Debug.LogError("Couldn't find a webcam named " + deviceName); return; }
            isPlaying = true;
            // This always reports a fixed 1280 by 720 once playing. Unity reports the device's
            // actual frame size.
            width = 1280;
            height = 720;
        }

        public void Stop() => isPlaying = false;

        /// <summary>The sensor is landscape: on a portrait screen the picture comes turned by 90 degrees.</summary>
        public int videoRotationAngle => Screen.height > Screen.width ? 90 : 0;
    }
}
