/*
 * Keeps a static map from group name to a parent GameObject. addLine and addCube create that
 * parent on first use through addGroup and put unlit, shadowless debug shapes under it. clearGroup
 * destroys the parent and everything under it, so the group starts fresh on the next add. The
 * build-info pair works separately: clearBuildInfo resets a horizontal cursor, and each
 * addBuildInfo call draws a label on the bottom screen edge and moves the cursor right. Because
 * GUI.Label is used, those two calls belong inside a GUI pass, in that order.
 */
namespace Planetbase
{
    using System.Collections.Generic;
    using UnityEngine;

    // This class is used to render debug information on top of the scene
    class DebugRenderer
    {
        private static GUIContent mContent = new GUIContent();
        private static Rect mInfoRect;
        private static Dictionary<string, GameObject> mDebugObjects = new Dictionary<string, GameObject>();

        public static void addLine(string group, Vector3 startPoint, Vector3 endPoint, Color color, float size) {
            var parent = addGroup(group);
            var lineObject = new GameObject();
            var lineRenderer = lineObject.AddComponent<LineRenderer>();

            lineObject.layer = Constants.LayerIgnoreRaycasts;

            lineRenderer.SetVertexCount(2);
            lineRenderer.SetPosition(0, startPoint);
            lineRenderer.SetPosition(1, endPoint);
            lineRenderer.SetWidth(size, size);
            lineRenderer.name = "Line";
            lineRenderer.GetComponent<Renderer>().material = ResourceList.getInstance().Materials.PlainColor;
            // A property block sets the colour on this renderer only, so every debug shape shares
            // the one material.
            var propertyBlock = new MaterialPropertyBlock();
            propertyBlock.SetColor(ShaderProperty.MainColor, color);
            lineRenderer.SetPropertyBlock(propertyBlock);
            // Vertex colours are set as well as the shader colour.
            lineRenderer.SetColors(color, color);
            lineRenderer.transform.parent = parent.transform;
            lineRenderer.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
            lineRenderer.receiveShadows = false;
        }

        public static void addCube(string group, Vector3 position, Color color, float size) {
            var parent = addGroup(group);
            GameObject cube = GameObject.CreatePrimitive(PrimitiveType.Cube);

            cube.layer = Constants.LayerIgnoreRaycasts;
            cube.name = "Cube";
            cube.transform.position = position;
            // This lookup only works because addGroup above has already inserted the group key.
            cube.transform.parent = mDebugObjects[group].transform;
            cube.transform.localScale = new Vector3(size, size, size);
            cube.transform.parent = parent.transform;

            var cubeRenderer = cube.GetComponent<Renderer>();

            cubeRenderer.material = ResourceList.getInstance().Materials.PlainColor;
            var propertyBlock = new MaterialPropertyBlock();
            propertyBlock.SetColor(ShaderProperty.MainColor, color);
            cubeRenderer.SetPropertyBlock(propertyBlock);
            cubeRenderer.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
            cubeRenderer.receiveShadows = false;
        }

        /// <summary>
        /// An unknown group does nothing. Removing the key means the next add creates a new parent
        /// instead of reusing the destroyed one.
        /// </summary>
        public static void clearGroup(string group) {
            if (mDebugObjects.ContainsKey(group)) {
                Object.Destroy(mDebugObjects[group]);
                mDebugObjects.Remove(group);
            }
        }

        private static GameObject addGroup(string group) {
            if (!mDebugObjects.ContainsKey(group)) {
                var go = new GameObject();
                go.name = group;
                mDebugObjects.Add(group, go);
                return go;
            }

            return mDebugObjects[group];
        }

        public static void clearBuildInfo() {
            // Only the x cursor is reset; y, width and height are rewritten by every addBuildInfo
            // call.
            mInfoRect.x = 0f;
        }

        public static void addBuildInfo(string text) {
            mContent.text = text;
            var size = GUI.skin.label.CalcSize(mContent);

            // The label gets 12 px of padding and is at least 30 px wide, with a 5 px gap before
            // the next one. For example, a measured width of 100 gives a width of 112, and the
            // next label starts 117 px further right. A width of 10 gives max(22, 30) = 30.
            size.x = Mathf.Max(size.x + 12f, 30f);
            mInfoRect.y = Screen.height - size.y;
            mInfoRect.width = size.x;
            mInfoRect.height = size.y;
            GUI.Label(mInfoRect, text);
            mInfoRect.x += size.x + 5f;
        }
    }
}
