// Stand-in for the Unity engine's camera and textures: only the members the scripts call. No
// renderer is rebuilt: a render clears the target and sends OnRenderImage.
namespace UnityEngine
{
    public enum CameraClearFlags { Skybox = 1, SolidColor = 2, Depth = 3, Nothing = 4 }
    public enum RenderTextureFormat { ARGB32 = 0 }
    public enum TextureFormat { ARGB32 = 5 }
    public enum FilterMode { Point = 0, Bilinear = 1, Trilinear = 2 }
    public enum TextureWrapMode { Repeat = 0, Clamp = 1 }

    public class Texture : Object
    {
        public int anisoLevel = 1;
        public FilterMode filterMode;
        public TextureWrapMode wrapMode;
        public int width { get; protected set; }
        public int height { get; protected set; }
        protected Color[] pixels;

        public Color GetPixel(int x, int y)
        {
            // This stub does no bounds check, so an out-of-range x runs into the next row or
            // throws; Unity clamps or repeats such coordinates by wrapMode.
            return pixels[y * width + x];
        }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
            pixels = new Color[width * height];
        }

        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain, bool linear) : this(width, height)
        {
        }

        /// <summary>
        /// Copies the source rectangle of RenderTexture.active to (destX, destY); pixels outside
        /// either texture are left out.
        /// </summary>
        public void ReadPixels(Rect source, int destX, int destY)
        {
            RenderTexture active = RenderTexture.active;
            for (int y = 0; y < (int)source.height; y++)
            {
                for (int x = 0; x < (int)source.width; x++)
                {
                    int sx = (int)source.x + x, sy = (int)source.y + y, dx = destX + x, dy = destY + y;
                    if (sx < active.width && sy < active.height && dx < width && dy < height)
                    {
                        pixels[dy * width + dx] = active.GetPixel(sx, sy);
                    }
                }
            }
        }

        /// <summary>
        /// This stub's Apply is empty, while Unity's Apply uploads the pixel changes to the GPU.
        /// </summary>
        public void Apply()
        {
        }
    }

    public class RenderTexture : Texture
    {
        public static RenderTexture active;

        public RenderTexture(int width, int height, int depth, RenderTextureFormat format)
        {
            this.width = width;
            this.height = height;
        }

        public bool Create()
        {
            pixels = new Color[width * height];
            return true;
        }

        public bool IsCreated()
        {
            return pixels != null;
        }

        public void DiscardContents()
        {
        }

        public void Release()
        {
            pixels = null;
        }

        internal void Clear(Color color)
        {
            for (int i = 0; i < pixels.Length; i++)
            {
                pixels[i] = color;
            }
        }
    }

    public sealed class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            // This stub ignores the pivot, while a Unity sprite keeps it.
            return new Sprite { texture = texture, rect = rect };
        }
    }

    public class Camera : Behaviour
    {
        public RenderTexture targetTexture;
        public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
        public Color backgroundColor;
        public float depth;
        public int cullingMask = -1;
        public bool orthographic;
        public float orthographicSize = 5f;
        public float nearClipPlane = 0.3f;
        public float farClipPlane = 1000f;
        public float aspect = 1f;

        /// <summary>
        /// Clears the target to backgroundColor, then sends OnRenderImage to the camera object's
        /// behaviours.
        /// </summary>
        public void Render()
        {
            if (clearFlags == CameraClearFlags.SolidColor)
            {
                targetTexture.Clear(backgroundColor);
            }
            Host.Send(gameObject, "OnRenderImage", targetTexture, targetTexture);
        }
    }
}
