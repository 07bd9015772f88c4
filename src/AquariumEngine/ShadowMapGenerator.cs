/*
 * Renders a top-down orthographic view of one layer over the aquarium into a render texture and
 * returns it as a Texture2D through a stored callback. StartComputeShadowMapTex stores the handler
 * and size, builds the camera on first use, fits it over the tank, and renders once between two
 * PrepareShadowCreation calls. During that render, ShadowCamera.OnRenderImage copies the active
 * pixels into a new texture and passes it to ShadowMapTexCreated, which invokes the handler. All
 * state is static, so each call replaces the previous handler and size.
 */
using UnityEngine;

namespace AquariumEngine
{
    public class ShadowMapGenerator : MonoBehaviour
    {
        static Camera renderCamera;
        static GameObject __parentGO;
        static RenderTexture __renderTexture;
        public static int layer = 11;
        static int farPlane = 100;

        static TexFinishedHandler texFinishedHandler;

        public static GameObject ParentGO
        {
            get
            {
                // Unity's bool test also treats a destroyed object as missing, so the holder is
                // rebuilt after destruction. DontDestroyOnLoad keeps it alive across scene loads.
                if (!__parentGO)
                {
                    __parentGO = new GameObject("ShadowMapGenerator");
                    __parentGO.layer = layer;
                    GameObject.DontDestroyOnLoad(__parentGO);
                }
                return __parentGO;
            }
        }

        static RenderTexture renderTexture
        {
            get
            {
                // Recreates the GPU surface if it was lost. The size is read from textureSize, so
                // StartComputeShadowMapTex must set that before first use; a later size change
                // replaces the texture and points the camera at the new one.
                if (__renderTexture == null || __renderTexture.width != textureSize)
                {
                    if (__renderTexture != null) __renderTexture.Release();
                    __renderTexture = new RenderTexture(textureSize, textureSize, 0, RenderTextureFormat.ARGB32);
                    __renderTexture.Create();
                    if (renderCamera) renderCamera.targetTexture = __renderTexture;
                }
                else if (!__renderTexture.IsCreated())
                {
                    __renderTexture.Create();
                }
                return __renderTexture;
            }
        }

        static void __init()
        {
            // The camera is built only once. Later calls reuse it.
            if (renderCamera) return;
            GameObject rGO = GameObject.Instantiate<GameObject>(GameManager.Instance.ShadowCameraPrefab);
            rGO.transform.SetParent(ParentGO.transform, false);
            // A 90 degree pitch points the camera straight down.
            rGO.transform.localEulerAngles = new Vector3(90, 0, 0);
            renderCamera = rGO.GetComponent<Camera>();

            renderCamera.targetTexture = renderTexture;
            renderCamera.clearFlags = CameraClearFlags.SolidColor;
            renderCamera.backgroundColor = new Color(0, 0, 0, 0);
            // Kept disabled so it renders only on the explicit Render call, not every frame.
            renderCamera.enabled = false;
            renderCamera.depth = -100;
            // The culling mask restricts rendering to the single layer given by layer.
            renderCamera.cullingMask = 1 << layer;
            renderCamera.orthographic = true;
            renderCamera.orthographicSize = farPlane;
            renderCamera.nearClipPlane = 0;
            // The clip range runs from 0 to farPlane + 1 below the camera, which sits at the
            // tank's top height.
            renderCamera.farClipPlane = farPlane + 1;
            rGO.AddComponent<ShadowCamera>();
        }

        public static int textureSize { get; private set; }

        public static void StartComputeShadowMapTex(int texSize, Vector3 aquaSize, TexFinishedHandler tfHandler)
        {
            texFinishedHandler = tfHandler;
            textureSize = texSize;

            __init();
            // The camera sits over the tank's centre in x and z. orthographicSize is half the view
            // height, so half of z covers the depth, and aspect x/z stretches it to the full
            // width; a 55 by 25 tank gives size 12.5 and aspect 2.2.
            renderCamera.transform.localPosition = new Vector3(aquaSize.x * 0.5f, aquaSize.y, aquaSize.z * 0.5f);
            renderCamera.orthographicSize = aquaSize.z * 0.5f;
            renderCamera.aspect = aquaSize.x / aquaSize.z;
            // The previously active render texture is saved and restored afterwards. Making the
            // shadow texture active lets ReadPixels in OnRenderImage read from it.
            RenderTexture rTexture = RenderTexture.active;
            RenderTexture.active = renderTexture;
            // Shadow preparation is switched on only for the duration of this single synchronous
            // Render call.
            Aquarium.currentAquarium.PrepareShadowCreation(true);
            renderCamera.Render();
            Aquarium.currentAquarium.PrepareShadowCreation(false);
            renderTexture.DiscardContents();
            RenderTexture.active = rTexture;
        }

        public static void ShadowMapTexCreated(Texture2D tex)
        {
            // Invoking the stored delegate throws if StartComputeShadowMapTex has never set a
            // handler.
            texFinishedHandler(tex);
        }
    }

    public class ShadowCamera : MonoBehaviour
    {
        void OnRenderImage(RenderTexture source, RenderTexture destination)
        {
            int texSize = ShadowMapGenerator.textureSize;
            // The texture is square at textureSize, and the final true makes it linear. ReadPixels
            // copies from RenderTexture.active, which StartComputeShadowMapTex pointed at the
            // shadow texture.
            Texture2D outputTex = new Texture2D(texSize, texSize, TextureFormat.ARGB32, false, true);
            outputTex.ReadPixels(new Rect(0, 0, texSize, texSize), 0, 0);
            outputTex.anisoLevel = 5;
            outputTex.filterMode = FilterMode.Bilinear;
            outputTex.wrapMode = TextureWrapMode.Clamp;
            outputTex.Apply();
            ShadowMapGenerator.ShadowMapTexCreated(outputTex);
        }
    }
}
