/*
 * Stacks resources vertically at one position and tracks the stack height against a maximum to
 * report whether more fits. addResource and removeResource keep the list, each resource's storage
 * link and mHeight in step. Serialization saves the position, the limit and the contents, and
 * rebuilds the height on load by re-adding each resource.
 */
using System.Collections.Generic;
using System.Xml;
using UnityEngine;

namespace Planetbase
{
    /// <summary>
    /// A Storage class that contains a single slot. It can get filled with multiple resources until it's considered full.
    /// </summary>
    public class StorageSlot
    {
        private Vector3 mPosition;
        private float mHeight = 0.2f;
        private float mMaxHeight = 2f;
        private List<Resource> mResources;

        public StorageSlot(Vector3 position, float maxHeight)
        {
            this.mMaxHeight = maxHeight;
            this.mPosition = position;
        }

		/// <summary>
		/// Used when loading; deserialize fills in the position and the limit.
		/// </summary>
		public StorageSlot() { }

		public void destroy()
        {
            if (mResources != null)
            {
                // The count is read once before the loop, and each resource is told to leave
                // storage.
                for (int i = mResources.Count, j = 0; j != i; ++j)
                {
                    mResources[j].removeFromStorage();
                }
            }
        }

        public void addResource(Resource resource)
        {
            if (mResources == null)
            {
                mResources = new List<Resource>();
            }

            mResources.Add(resource);
            resource.store(this);
            // Height grows by the resource's size along y; the resource's position is not set
            // here.
            mHeight += resource.getResourceType().getSize().y;
        }

        public void removeResource(Resource resource)
        {
            mResources.Remove(resource);

            // Start from the bottom and empty it.
            float resourcePosY = 0;

            // Remaining resources are restacked from the slot's base in list order and the height
            // is recomputed; for example, with sizes 0.5 and 0.3 and the first removed, the 0.3
            // one moves to the base and the height becomes 0.3.
            foreach (Resource currentResource in mResources)
            {
                currentResource.setPosition(mPosition + Vector3.up * resourcePosY);
                resourcePosY += currentResource.getResourceType().getSize().y;
            }

            mHeight = resourcePosY;
        }

        public Vector3 getPosition() { return (mPosition); }
        public float getHeight() { return (mHeight); }
        public float getMaxHeight() { return (mMaxHeight); }
        /// <summary>
        /// The check is strictly below the limit, so a slot can end above mMaxHeight after its last
        /// add.
        /// </summary>
        public bool isSpaceAvailable() { return (mHeight < mMaxHeight); }

        public void serialize(XmlNode parent, string name)
        {
            XmlNode node = Serialization.createNode(parent, name);

            // Values.
            Serialization.serializeVector3(node, "position", mPosition);
            Serialization.serializeFloat(node, "max-height", mMaxHeight);

            // Resources.
            if (mResources != null)
            {
                // Height is not saved; it is rebuilt on load from the resources.
                foreach (Resource resource in mResources)
                {
                    resource.serialize(node, "resource");
                }
            }
        }

        public void deserialize(XmlNode node)
        {
            mPosition = Serialization.deserializeVector3(node["position"]);
            mMaxHeight = Serialization.deserializeFloat(node["max-height"]);

            // Resources.
            foreach (XmlNode child in node.ChildNodes)
            {
                if (child.Name == "resource")
                {
                    // Each saved resource is re-created and re-added, which restores its storage
                    // link and adds its size to mHeight.
                    addResource(Resource.create(child));
                }
            }
        }
    }
}
