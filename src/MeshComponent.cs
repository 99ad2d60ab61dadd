/*
 * Holds a mesh and a smooth flag that are set together through setMesh; both are serialized, so
 * they are saved with the component.
 */
using UnityEngine;

namespace Planetbase
{
    public class MeshComponent : MonoBehaviour
    {
        public void setMesh(Mesh mesh, bool smooth)
        {
            mMesh = mesh;
            mSooth = smooth;
        }

        public bool isSmooth()
        {
            return mSooth;
        }

        public Mesh getMesh()
        {
            return mMesh;
        }

        [SerializeField]
        private bool mSooth;
        [SerializeField]
        private Mesh mMesh;
    }
}
