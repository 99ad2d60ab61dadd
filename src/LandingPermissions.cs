/*
 * Holds which ship types may land and a target percentage for each colonist specialization, and
 * writes them to or reads them from an XML save node. Values live in RefBool and RefInt holders
 * that the getters hand out directly, so a caller that sets one changes the stored permission.
 * reset and deserialize therefore write into the existing holders instead of replacing them.
 */
using System.Collections.Generic;
using System.Xml;
using UnityEngine;

namespace Planetbase
{
    /// <summary>
    /// Container for landing permissions, and associated serialization
    /// </summary>
    public class LandingPermissions
    {
        public LandingPermissions()
        {
            foreach (Specialization specialization in SpecializationList.getColonistSpecializations())
            {
                // Percentages come from the default ratios rounded to whole numbers, e.g. 0.25
                // gives 25.
                mSpecializationPercentages.Add(specialization, new RefInt(Mathf.RoundToInt(specialization.getDefaultRatio() * 100)));
            }
        }

        /// <summary>
        /// Reset default values
        /// </summary>
        public void reset()
        {
            foreach (Specialization specialization in SpecializationList.getColonistSpecializations())
            {
                // Writing into the existing RefInt keeps any holders already handed out linked to
                // this object.
                mSpecializationPercentages[specialization].set(Mathf.RoundToInt(specialization.getDefaultRatio() * 100));
            }
        }

        /// <summary>
        /// Get specialization landing percentage
        /// </summary>
        public RefInt getSpecializationPercentage(Specialization specialization)
        {
            // The dictionary indexer needs a specialization that the constructor added.
            return mSpecializationPercentages[specialization];
        }

        /// <summary>
        /// Get merchant landings permission
        /// </summary>
        public RefBool getMerchantRefBool()
        {
            return mMerchantsAllowed;
        }

        /// <summary>
        /// Get visitor landings permission
        /// </summary>
        public RefBool getVisitorRefBool()
        {
            return mVisitorsAllowed;
        }

        /// <summary>
        /// Get colonist landings permission
        /// </summary>
        public RefBool getColonistRefBool()
        {
            return mColonistsAllowed;
        }

        /// <summary>
        /// Test for merchant landings
        /// </summary>
        public bool areMerchantsAllowed()
        {
            return mMerchantsAllowed.get();
        }

        /// <summary>
        /// Test for visitor landings
        /// </summary>
        public bool areVisitorsAllowed()
        {
            return mVisitorsAllowed.get();
        }

        /// <summary>
        /// Test for colonist landings
        /// </summary>
        public bool areColonistsAllowed()
        {
            return mColonistsAllowed.get();
        }

        /// <summary>
        /// Serialize to XML, inside the given parent node, with the given name
        /// </summary>
        public void serialize(XmlNode parent, string name)
        {
            XmlNode settingsNode = Serialization.createNode(parent, name);

            Serialization.serializeBool(settingsNode, "colonists-allowed", mColonistsAllowed.get());
            Serialization.serializeBool(settingsNode, "merchants-allowed", mMerchantsAllowed.get());
            Serialization.serializeBool(settingsNode, "visitors-allowed", mVisitorsAllowed.get());

            foreach (Specialization specialization in mSpecializationPercentages.Keys)
            {
                // Each entry is keyed by the specialization's runtime class name plus -percentage,
                // so renaming a specialization class changes its key and older saves no longer
                // match it by name.
                string stringId = specialization.GetType().Name;
                Serialization.serializeInt(settingsNode, stringId + "-percentage", mSpecializationPercentages[specialization].get());
            }
        }

        /// <summary>
        /// Deserialize from XML node
        /// </summary>
        public void deserialize(XmlNode node)
        {
            // A null node leaves every current value untouched.
            if (node != null)
            {
                mColonistsAllowed.set(Serialization.deserializeBool(node["colonists-allowed"]));
                mMerchantsAllowed.set(Serialization.deserializeBool(node["merchants-allowed"]));
                mVisitorsAllowed.set(Serialization.deserializeBool(node["visitors-allowed"]));

                // Reading walks the current colonist specialization list, while writing walks the
                // dictionary keys built from that same list.
                foreach (Specialization specialization in SpecializationList.getColonistSpecializations())
                {
                    string stringId = specialization.GetType().Name;
                    mSpecializationPercentages[specialization].set(Serialization.deserializeInt(node[stringId + "-percentage"]));
                }
            }
        }

        /// <summary>
        /// All three landing types start out allowed.
        /// </summary>
        private RefBool mColonistsAllowed = new RefBool(true);
        private RefBool mVisitorsAllowed = new RefBool(true);
        private RefBool mMerchantsAllowed = new RefBool(true);
        private Dictionary<Specialization, RefInt> mSpecializationPercentages = new Dictionary<Specialization, RefInt>();
    }
}
