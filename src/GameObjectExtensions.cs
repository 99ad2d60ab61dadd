/*
 * Extension methods for Unity GameObjects that search, recolour, change materials, hide, change
 * layers, animate and swap meshes across an object and its descendants. Most of them walk the
 * hierarchy in one of two ways: GetComponentsInChildren(true), which includes inactive children,
 * or explicit depth-first recursion over transform children that checks the object itself before
 * its children. Colour changes go through one shared MaterialPropertyBlock, so the renderer's
 * material asset is not edited. Material and mesh swaps keep the replaced value in a
 * MaterialComponent or MeshComponent added to the object. So setMaterialRecursive(…, true) has to
 * run before restoreMaterialRecursive, and calculateSmoothMeshRecursive or smoothRecursive before
 * restoreMeshRecursive.
 */
using System.Collections.Generic;
using UnityEngine;
namespace Planetbase
{
    public static class GameObjectExtensions
    {
        /// <summary>
        /// One scratch block is shared by setColor and setColorPropertyRecursive. Each use clears
        /// it and then reloads the target renderer's current block, so values from a previously
        /// coloured renderer never carry over and other properties already set on the target are
        /// kept.
        /// </summary>
        private static MaterialPropertyBlock mColorPropertyBlock = new MaterialPropertyBlock();
        public static bool hasProperty(this GameObject gameObject, int property)
        {
            var renderer = gameObject.GetComponent<Renderer>();
            // Checks the renderer's material rather than sharedMaterial, and only on this object's
            // own Renderer; children are not searched, and a missing Renderer gives false.
            return renderer != null && renderer.material.HasProperty(property);
        }
        /// <summary>
        /// Depth-first search that returns the sharedMaterial of the first renderer that has one,
        /// checking this object first and then each child's subtree in order. Returns null when
        /// nothing in the hierarchy has one.
        /// </summary>
        public static Material getFirstMaterial(this GameObject gameObject)
        {
            var renderer = gameObject.GetComponent<Renderer>();
            if (renderer != null && renderer.sharedMaterial != null)
            {
                return renderer.sharedMaterial;
            }
            foreach (Transform child in gameObject.transform)
            {
                var material = child.gameObject.getFirstMaterial();
                if (material != null)
                {
                    return material;
                }
            }
            return null;
        }
        /// <summary>
        /// Returns null for a root object.
        /// </summary>
        public static GameObject getParent(this GameObject gameObject)
        {
            if (gameObject.transform.parent != null)
            {
                return gameObject.transform.parent.gameObject;
            }
            return null;
        }
        /// <summary>
        /// Pre-order depth-first search: the object itself is tested first, then each child's whole
        /// subtree before the next child, so the first match in that order wins, or null if none.
        /// findNamedObject below walks the hierarchy the same way but compares names exactly.
        /// </summary>
        public static GameObject findTaggedObject(this GameObject gameObject, string tag)
        {
            if (gameObject.CompareTag(tag))
            {
                return gameObject;
            }
            var childCount = gameObject.transform.childCount;
            for (int i = 0; i < childCount; ++i)
            {
                var child = gameObject.transform.GetChild(i).gameObject;
                var match = child.findTaggedObject(tag);
                if (match != null)
                {
                    return match;
                }
            }
            return null;
        }
        public static GameObject findNamedObject(this GameObject gameObject, string name)
        {
            if (gameObject.name == name)
            {
                return gameObject;
            }
            var childCount = gameObject.transform.childCount;
            for (int i = 0; i < childCount; ++i)
            {
                var child = gameObject.transform.GetChild(i).gameObject;
                var match = child.findNamedObject(name);
                if (match != null)
                {
                    return match;
                }
            }
            return null;
        }
        /// <summary>
        /// Colours only this object's own renderer through ShaderProperty.MainColor. Children are
        /// left alone, and nothing happens without a Renderer.
        /// </summary>
        public static void setColor(this GameObject gameObject, Color color)
        {
            var renderer = gameObject.GetComponent<Renderer>();
            if (renderer != null)
            {
                mColorPropertyBlock.Clear();
                renderer.GetPropertyBlock(mColorPropertyBlock);
                mColorPropertyBlock.SetColor(ShaderProperty.MainColor, color);
                renderer.SetPropertyBlock(mColorPropertyBlock);
            }
        }
        /// <summary>
        /// A layerMask of -1 has all bits set, so every layer matches.
        /// </summary>
        public static void setColorRecursive(this GameObject gameObject, Color color, int layerMask = -1)
        {
            gameObject.setColorPropertyRecursive(ShaderProperty.MainColor, color, layerMask);
        }
        public static void setColorPropertyRecursive(this GameObject gameObject, int propertyId, Color color, int layerMask = -1)
        {
            var renderers = gameObject.GetComponentsInChildren<Renderer>(true);
            foreach (var renderer in renderers)
            {
                // Bit test on the renderer's layer: a renderer on layer 8 is coloured only if the
                // mask contains 1 << 8 = 256.
                if ((layerMask & (1 << renderer.gameObject.layer)) != 0)
                {
                    mColorPropertyBlock.Clear();
                    renderer.GetPropertyBlock(mColorPropertyBlock);
                    mColorPropertyBlock.SetColor(propertyId, color);
                    renderer.SetPropertyBlock(mColorPropertyBlock);
                }
            }
        }
        /// <summary>
        /// With storePreviousMaterial set, each renderer's GameObject gets a new MaterialComponent
        /// holding its current material, which restoreMaterialRecursive later puts back and
        /// removes.
        /// </summary>
        public static void setMaterialRecursive(this GameObject gameObject, Material material, bool storePreviousMaterial = false)
        {
            var renderers = gameObject.GetComponentsInChildren<Renderer>(true);
            foreach (var renderer in renderers)
            {
                if (storePreviousMaterial)
                {
                    var materialComponent = renderer.gameObject.AddComponent<MaterialComponent>();
                    materialComponent.setMaterial(renderer.material);
                }
                renderer.material = material;
            }
        }
        /// <summary>
        /// Unlike findTaggedObject, this collects every match in pre-order, including the object
        /// itself, into a new list that is empty when nothing matches.
        /// </summary>
        public static List<GameObject> findTaggedObjects(this GameObject gameObject, string tag)
        {
            var list = new List<GameObject>();
            gameObject.findTaggedObjects(tag, list);
            return list;
        }
        private static void findTaggedObjects(this GameObject gameObject, string tag, List<GameObject> list)
        {
            if (gameObject.CompareTag(tag))
            {
                list.Add(gameObject);
            }
            var childCount = gameObject.transform.childCount;
            for (int i = 0; i < childCount; ++i)
            {
                var child = gameObject.transform.GetChild(i);
                child.gameObject.findTaggedObjects(tag, list);
            }
        }
        /// <summary>
        /// Toggles both renderers and colliders, so hidden objects also drop out of collisions and
        /// raycasts. Inactive descendants are included.
        /// </summary>
        public static void setVisibleRecursive(this GameObject gameObject, bool visible)
        {
            var renderers = gameObject.GetComponentsInChildren<Renderer>(true);
            foreach (var renderer in renderers)
            {
                renderer.enabled = visible;
            }
            var colliders = gameObject.GetComponentsInChildren<Collider>(true);
            foreach (var collider in colliders)
            {
                collider.enabled = visible;
            }
        }
        /// <summary>
        /// Sets the layer on the object and every descendant by explicit recursion, not only on
        /// objects that have renderers.
        /// </summary>
        public static void setLayerRecursive(this GameObject gameObject, int layer)
        {
            gameObject.layer = layer;
            var childCount = gameObject.transform.childCount;
            for (int i = 0; i < childCount; ++i)
            {
                var child = gameObject.transform.GetChild(i);
                child.gameObject.setLayerRecursive(layer);
            }
        }
        /// <summary>
        /// Makes every rigidbody kinematic so physics no longer moves it, and turns every collider
        /// into a non-trigger collider. Colliders on objects tagged DomeProp or DomeMobile are
        /// removed with a warning; Object.Destroy takes effect at the end of the frame, so the
        /// collider's gameObject name can still be read for the log.
        /// </summary>
        public static void disablePhysics(this GameObject gameObject)
        {
            var rigidBodies = gameObject.GetComponentsInChildren<Rigidbody>(true);
            foreach (var rigidBody in rigidBodies)
            {
                rigidBody.isKinematic = true;
            }
            var colliders = gameObject.GetComponentsInChildren<Collider>(true);
            foreach (var collider in colliders)
            {
                collider.isTrigger = false;
                if (collider.gameObject.CompareTag("DomeProp"))
                {
                    Object.Destroy(collider);
                    Debug.LogWarning("Prop " + collider.gameObject.name + ", should not have a collider, removing it");
                }
                if (collider.gameObject.CompareTag("DomeMobile"))
                {
                    Object.Destroy(collider);
                    Debug.LogWarning("DomeMobile " + collider.gameObject.name + ", should not have a collider, removing it");
                }
            }
        }
        /// <summary>
        /// Plays the Animation component's default clip at the given speed and does nothing without
        /// an Animation component. The component needs a clip assigned, because the clip's name is
        /// used to look up its state.
        /// </summary>
        public static void playDefaultAnimation(this GameObject gameObject, float speed = 1.0f)
        {
            var animation = gameObject.GetComponent<Animation>();
            if (animation)
            {
                animation[animation.clip.name].speed = speed;
                animation.Play();
            }
        }
        /// <summary>
        /// Plays the default clip at 1000× speed with ClampForever, so it reaches its end almost at
        /// once and then holds the last frame instead of looping or stopping.
        /// </summary>
        public static void playDefaultAnimationLastFrame(this GameObject gameObject)
        {
            var animation = gameObject.GetComponent<Animation>();
            if (animation)
            {
                animation[animation.clip.name].speed = 1000.0f;
                animation[animation.clip.name].wrapMode = WrapMode.ClampForever;
                animation.Play();
            }
        }
        /// <summary>
        /// Precomputes a smoothed copy of each shared mesh in the hierarchy and stores it in a new
        /// MeshComponent with the flag set to true, leaving the displayed mesh unchanged so
        /// smoothRecursive can swap it in later. An existing MeshComponent only triggers an error
        /// log, and another one is still added.
        /// </summary>
        public static void calculateSmoothMeshRecursive(this GameObject gameObject)
        {
            var meshFilter = gameObject.GetComponent<MeshFilter>();
            if (meshFilter != null && meshFilter.sharedMesh != null)
            {
                var smoothMesh = MeshUtil.smoothVertices(meshFilter.sharedMesh);
                if (gameObject.GetComponent<MeshComponent>() != null)
                {
                    Debug.LogError("Smooth mesh already there: " + gameObject.name);
                }
                var meshComponent = gameObject.AddComponent<MeshComponent>();
                meshComponent.setMesh(smoothMesh, true);
            }
            var childCount = gameObject.transform.childCount;
            for (int i = 0; i < childCount; ++i)
            {
                var child = gameObject.transform.GetChild(i).gameObject;
                child.calculateSmoothMeshRecursive();
            }
        }
        /// <summary>
        /// Swaps each MeshFilter mesh, or the SkinnedMeshRenderer mesh when there is no filter, for
        /// a smoothed one. If the stored mesh reports isSmooth() true, it trades places with the
        /// displayed mesh and the one now stored is flagged false; if isSmooth() is false, the
        /// object is left as it is. With no MeshComponent, the original is stored flagged false and
        /// a smoothed mesh is computed on the spot.
        /// </summary>
        public static void smoothRecursive(this GameObject gameObject)
        {
            var meshFilter = gameObject.GetComponent<MeshFilter>();
            if (meshFilter != null)
            {
                var meshComponent = gameObject.GetComponent<MeshComponent>();
                if (meshComponent != null)
                {
                    if (meshComponent.isSmooth())
                    {
                        var currentMesh = meshFilter.sharedMesh;
                        meshFilter.sharedMesh = meshComponent.getMesh();
                        meshComponent.setMesh(currentMesh, false);
                    }
                }
                else
                {
                    meshComponent = gameObject.AddComponent<MeshComponent>();
                    meshComponent.setMesh(meshFilter.sharedMesh, false);
                    meshFilter.sharedMesh = MeshUtil.smoothVertices(meshFilter.sharedMesh);
                }
            }
            else
            {
                var skinnedMeshRender = gameObject.GetComponent<SkinnedMeshRenderer>();
                if (skinnedMeshRender != null)
                {
                    var meshComponent = gameObject.GetComponent<MeshComponent>();
                    if (meshComponent != null)
                    {
                        if (meshComponent.isSmooth())
                        {
                            var currentMesh = skinnedMeshRender.sharedMesh;
                            skinnedMeshRender.sharedMesh = meshComponent.getMesh();
                            meshComponent.setMesh(currentMesh, false);
                        }
                    }
                    else
                    {
                        meshComponent = gameObject.AddComponent<MeshComponent>();
                        meshComponent.setMesh(skinnedMeshRender.sharedMesh, false);
                        skinnedMeshRender.sharedMesh = MeshUtil.smoothVertices(skinnedMeshRender.sharedMesh);
                    }
                }
            }
            var childCount = gameObject.transform.childCount;
            for (int i = 0; i < childCount; ++i)
            {
                var child = gameObject.transform.GetChild(i).gameObject;
                child.smoothRecursive();
            }
        }
        /// <summary>
        /// Destroys the first object on each branch that has a component of type T, including this
        /// object itself, and does not descend below it, since destroying it takes its children
        /// along. Object.Destroy is deferred, so the hierarchy does not change while the loop runs.
        /// </summary>
        public static void destroyChildrenWithComponent<T>(this GameObject gameObject)
        {
            if (gameObject.GetComponent(typeof(T)) != null)
            {
                Object.Destroy(gameObject);
            }
            else
            {
                var childCount = gameObject.transform.childCount;
                for (int i = 0; i < childCount; ++i)
                {
                    var child = gameObject.transform.GetChild(i);
                    child.gameObject.destroyChildrenWithComponent<T>();
                }
            }
        }
        /// <summary>
        /// Undoes setMaterialRecursive(…, true): each renderer with a MaterialComponent gets its
        /// stored material back and the component is destroyed. Renderers without one keep their
        /// current material.
        /// </summary>
        public static void restoreMaterialRecursive(this GameObject gameObject)
        {
            var renderers = gameObject.GetComponentsInChildren<Renderer>(true);
            foreach (var renderer in renderers)
            {
                var component = renderer.gameObject.GetComponent<MaterialComponent>();
                if (component != null)
                {
                    renderer.material = component.getMaterial();
                    Object.Destroy(component);
                }
            }
        }
        /// <summary>
        /// Reverses smoothRecursive. Where isSmooth() is false, the stored mesh goes back onto the
        /// MeshFilter, or onto the SkinnedMeshRenderer when there is no filter, and the displaced
        /// mesh is stored flagged true, ready for the next smoothRecursive. Objects whose stored
        /// mesh is already flagged true are skipped.
        /// </summary>
        public static void restoreMeshRecursive(this GameObject gameObject)
        {
            var meshComponent = gameObject.GetComponent<MeshComponent>();
            if (meshComponent != null && !meshComponent.isSmooth())
            {
                var meshFilter = gameObject.GetComponent<MeshFilter>();
                if (meshFilter != null)
                {
                    var currentMesh = meshFilter.sharedMesh;
                    meshFilter.sharedMesh = meshComponent.getMesh();
                    meshComponent.setMesh(currentMesh, true);
                }
                else
                {
                    var skinnedMeshRender = gameObject.GetComponent<SkinnedMeshRenderer>();
                    if (skinnedMeshRender != null)
                    {
                        var currentMesh = skinnedMeshRender.sharedMesh;
                        skinnedMeshRender.sharedMesh = meshComponent.getMesh();
                        meshComponent.setMesh(currentMesh, true);
                    }
                }
            }
            var childCount = gameObject.transform.childCount;
            for (int i = 0; i < childCount; ++i)
            {
                var child = gameObject.transform.GetChild(i);
                child.gameObject.restoreMeshRecursive();
            }
        }
    }
}
