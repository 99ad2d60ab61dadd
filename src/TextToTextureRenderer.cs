/*
 * Instantiates a prefab scene, writes the text and subtext into its first two TextMeshes, and
 * renders its camera into a 512x128 transparent RenderTexture. The pixels are then read back into
 * a new Texture2D. The prefab needs a child camera that has a parent and at least two TextMeshes.
 * The temporary RenderTexture and the scene are destroyed before the texture is returned.
 */
namespace Planetbase {
    using UnityEngine;

    // Renders a texture displaying text
    public class TextToTextureRenderer {
        public static Texture2D RenderTextToTexture(string text, string subtext, GameObject scenePrefab) {
            var scene = Object.Instantiate<GameObject>(scenePrefab);
            Camera camera = scene.GetComponentInChildren<Camera>();
            TextMesh[] texts = scene.GetComponentsInChildren<TextMesh>();

            texts[0].text = text;
            texts[1].text = subtext;

            // Longer titles get smaller fonts: 15 or more characters use 65, 13 to 14 use 70, and
            // anything shorter uses 75.
            if (text.Length > 14) {
                texts[0].fontSize = 65;
            }
            else if (text.Length > 12) {
                texts[0].fontSize = 70;
            }
            else {
                texts[0].fontSize = 75;
            }

            var renderTexture = new RenderTexture(512, 128, 0, RenderTextureFormat.ARGB32);
            renderTexture.generateMips = true;
            camera.targetTexture = renderTexture;
            camera.clearFlags = CameraClearFlags.SolidColor;
            // A clear alpha of zero leaves every pixel without text transparent.
            camera.backgroundColor = new Color(0f, 0f, 0f, 0f);
            camera.cullingMask = Constants.LayerMaskTextRendering;
            // ReadPixels copies from the active RenderTexture, so it must be active before the
            // render and the read, and reset to null afterwards.
            RenderTexture.active = renderTexture;
            camera.Render();
            Debug.Log("Rendering camera: " + camera.transform.parent.name);
            var texture = new Texture2D(camera.targetTexture.width, camera.targetTexture.height);
            Util.initTexture(texture, new Color32(0, 0, 0, 0));
            texture.ReadPixels(new Rect(0f, 0f, (float)camera.targetTexture.width, (float)camera.targetTexture.height), 0, 0);
            texture.Apply();
            RenderTexture.active = null;
            camera.targetTexture = null;
            renderTexture.Release();
            Object.Destroy(renderTexture);
            Object.Destroy(scene);

            return texture;
        }
    }
}
