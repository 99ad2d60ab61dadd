/*
 * Holds the shared state of anything the player can pick in the world: the warning signs floating
 * above it, the characters interacting with it, the characters targeting it, and the description
 * rows shown in its panel. Subclasses supply geometry, identity and icons through the abstract
 * getters, while this base keeps the bookkeeping in step: adding an interaction also adds a
 * description row, removing one drops that row, and adding or removing a sign re-runs
 * prioritizeSigns so only one sign is visible at a time. The indicator helpers turn a low
 * indicator into a sign and clear it again, and destroy tears down the signs and any sounds tied
 * to the object.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Planetbase
{
    /// <summary>
    /// Base class for anything that can be selected in the modal group selection.
    /// </summary>
    public abstract class Selectable
    {
        /// <summary>
        /// Current selection flag, kept so setSelected can tell a real deselection from a repeated
        /// one.
        /// </summary>
        protected bool mSelected;
        /// <summary>
        /// Rows shown in the selection panel; addInteraction and setDescriptionItem use it without
        /// a null check, so it must be assigned before they are called.
        /// </summary>
        protected ListWrapper<DescriptionItem> mDescriptionItems;
        /// <summary>
        /// Created on the first addInteraction, so every reader here checks it for null.
        /// </summary>
        protected List<Interaction> mInteractions;
        /// <summary>
        /// Objects heading towards this one; getPotentialUserCount and
        /// anyTargetersDeliveringResource read it to count who will soon use or supply this object.
        /// </summary>
        protected List<Selectable> mTargeters = new List<Selectable>();

        /// <summary>
        /// Keyed by the SignType cast to int, so each sign type appears at most once per object.
        /// </summary>
        private Dictionary<int, Sign> mSigns = new Dictionary<int, Sign>();

        protected Selectable() {}

        public abstract string getName();
        public abstract Texture2D getIcon();
        public abstract GameObject getGameObject();
        public abstract GameObject getSelectionModel();

        public abstract Vector3 getPosition();
        public abstract float getHeight();
        public abstract float getRadius();
        public abstract Location getLocation();

        public abstract int getId();

        public virtual bool useExtrudedSelection() { return false; }
        public virtual float getOutlineWidth() { return 0.5f; }

        /// <summary>
        /// Debug text only: lists the names of targeters and of interacting characters, one line
        /// each, and returns an empty string when extra description info is off.
        /// </summary>
        public virtual string getDescription()
        {
            string result = string.Empty;

            if (DebugManager.getInstance().showExtraDescriptionInfo())
            {
                if (mTargeters.Count > 0)
                {
                    result += "Targeted by: ";
                    for (int index = 0; index < mTargeters.Count; ++index)
                    {
                        Selectable targeter = mTargeters[index];
                        result += targeter.getName();
                        if (index < mTargeters.Count - 1)
                        {
                            result += ", ";
                        }
                    }
                    result += "\n";
                }

                if (mInteractions != null && mInteractions.Count > 0)
                {
                    result += "Interacting with: ";
                    for (int index = 0; index < mInteractions.Count; ++index)
                    {
                        Interaction interaction = mInteractions[index];
                        Character character = interaction.getCharacter();
                        if (character != null)
                        {
                            result += character.getName();
                            if (index < mInteractions.Count - 1)
                            {
                                result += ", ";
                            }
                        }
                    }
                    result += "\n";
                }
            }

            return result;
        }

        public virtual string getSubtitle() { return string.Empty; }

        public virtual bool isDeleteable(out bool buttonEnabled)
        {
            buttonEnabled = true;
            return true;
        }

        public virtual void recycle()
        {
            // Drops one loose idle resource outside for every unit in the recycle amounts, each
            // placed at a random flat offset within the object's radius; amounts of 2 of one type
            // and 1 of another give three resources. Nothing happens when calculateRecycleAmounts
            // returns null, which is the base behaviour.
            ResourceAmounts amounts = calculateRecycleAmounts();
            if (amounts != null)
            {
                foreach (ResourceAmount amount in amounts)
                {
                    for (int index = 0; index < amount.getAmount(); ++index)
                    {
                        Resource resource = Resource.create(amount.getResourceType(), getPosition() + MathUtil.randFlatVector(getRadius()), Location.Exterior);
                        resource.drop(Resource.State.Idle);
                    }
                }
            }
        }

        public virtual bool isDestroyed() { return false; }
        public virtual bool isActionMenuEnabled() { return true; }
        public virtual bool isEditable() { return false; }
        public virtual bool isLockable(out bool buttonLock) { buttonLock = false; return false; }

        /// <summary>
        /// Destroys every sign's visual and stops all sounds the audio player has linked to this
        /// object; Buildable.destroy runs this first.
        /// </summary>
        public virtual void destroy()
        {
            foreach (var sign in mSigns.Values)
            {
                sign.destroy();
            }

            AudioPlayer.getInstance().stopSelectableSounds(this);
        }

        public virtual ICollection<Indicator> getIndicators() { return null; }

        public virtual List<DescriptionItem> getDescriptionItems() { return mDescriptionItems.get(); }

        public void setDescriptionItem(DescriptionItem item, bool enabled)
        {
            if (enabled && !mDescriptionItems.contains(item))
            {
                mDescriptionItems.add(item);
            }
            else if (!enabled && mDescriptionItems.contains(item))
            {
                mDescriptionItems.remove(item);
            }
        }

        public virtual int getMaxUsers() { return 1; }

        public virtual ResourceContainer getResourceContainer() { return null; }

        /// <summary>
        /// Empties the dictionary without calling prioritizeSigns, since no sign is left to
        /// activate.
        /// </summary>
        public void clearSigns()
        {
            foreach (Sign sign in mSigns.Values)
            {
                sign.destroy();
            }
            mSigns.Clear();
        }

        public virtual void setSelected(bool selected)
        {
            // The extruded model is restored only on a change from selected to unselected, so a
            // repeated deselect does not restore it again.
            if (mSelected && !selected && useExtrudedSelection())
            {
                restoreModel();
            }
            mSelected = selected;
            if (mSelected)
            {
                Selection.select(this);
            }
            else
            {
                Selection.deSelect(this);
            }
        }

        public virtual void restoreModel() {}
        public bool isSelected() { return mSelected; }

        /// <summary>
        /// If the object already shows exactly one sign and it is this type, the call does nothing
        /// and that sign keeps its current severity; in every other case all signs are cleared and
        /// this one is created fresh.
        /// </summary>
        public void setSingleSignEnabled(SignType signId, Sign.Severity severity, Texture2D texture = null)
        {
            // Only allow one known sign at a time. Remove any existing mark.
            if (mSigns.Count != 1 || !mSigns.ContainsKey((int)signId))
            {
                clearSigns();
                setSignEnabled(signId, severity, texture);
            }
        }

        /// <summary>
        /// An existing sign of this type only has its severity updated; a new sign is attached to
        /// getSignAnchor and then ranked against the others in prioritizeSigns.
        /// </summary>
        public void setSignEnabled(SignType signId, Sign.Severity severity, Texture2D texture = null)
        {
            Sign sign = null;
            if (mSigns.TryGetValue((int)signId, out sign))
            {
                sign.setSeverity(severity);
            }
            else
            {
                mSigns[(int)signId] = new Sign(this, getSignAnchor().gameObject, signId, severity, texture);
                prioritizeSigns();
            }
        }

        public virtual Transform getSignAnchor() { return getGameObject().transform; }
        public virtual float getSignYOffset() { return 1.0f; }
        public virtual float getSignSize() { return 1.0f; }

        /// <summary>
        /// Disabling a sign that is not present does nothing; otherwise the remaining signs are
        /// ranked again so the next most important one becomes visible.
        /// </summary>
        public void setSignDisabled(SignType signId)
        {
            Sign sign = null;
            if (mSigns.TryGetValue((int)signId, out sign))
            {
                sign.destroy();
                mSigns.Remove((int)signId);
                prioritizeSigns();
            }
        }

        public Transform getTransform() { return getGameObject().transform; }
        public bool hasSign(SignType signId) { return mSigns.ContainsKey((int)signId); }

        /// <summary>
        /// Finds the single most important sign and activates only that one; on a tie the sign the
        /// dictionary enumerates first is kept. With two signs where the second reports
        /// isMoreImportantThan the first, only the second stays active.
        /// </summary>
        protected void prioritizeSigns()
        {
            if (mSigns.Count > 0)
            {
                Sign importantSign = null;
                foreach (KeyValuePair<int, Sign> signPair in mSigns)
                {
                    Sign sign = signPair.Value;
                    if (importantSign == null || sign.isMoreImportantThan(importantSign))
                    {
                        importantSign = sign;
                    }
                }

                foreach (KeyValuePair<int, Sign> signPair in mSigns)
                {
                    Sign sign = signPair.Value;
                    sign.setActive(sign == importantSign);
                }
            }
        }

        protected void updateIndicator(Indicator indicator, float decreaseAMount, SignType signType)
        {
            indicator.decrease(decreaseAMount);
            updateSign(indicator, signType);
        }

        /// <summary>
        /// Keeps the sign on while the indicator reports low, using the severity the indicator
        /// chooses, and removes it as soon as the indicator is no longer low.
        /// </summary>
        protected void updateSign(Indicator indicator, SignType signType)
        {
            if (indicator.isLow())
            {
                setSignEnabled(signType, indicator.getSignSeverity());
            }
            else
            {
                setSignDisabled(signType);
            }
        }

        public virtual string getHelpId() { return this.GetType().Name; }

        // The amounts of resources that will be given back if the structure is recycled.
        public virtual ResourceAmounts calculateRecycleAmounts() { return null; }

        public override string ToString() { return getName(); }

        public virtual List<CharacterAnimation> getUsageAnimations() { return null; }

        public virtual void setColor(Color color, bool immediate = false) {}

        private bool anyInteractions(Character character)
        {
            if (mInteractions != null)
            {
                foreach (Interaction interaction in mInteractions)
                {
                    if (interaction.getCharacter() == character)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// A second interaction from the same character only logs a warning and is still added. No
        /// description row is added when the interacting character is this object itself.
        /// </summary>
        public virtual void addInteraction(Interaction interaction)
        {
            if (anyInteractions(interaction.getCharacter()))
            {
                Debug.LogWarning(getName() + " already interacting with " + interaction.getCharacter().getName());
            }

            if (mInteractions == null)
            {
                mInteractions = new List<Interaction>();
            }

            mInteractions.Add(interaction);

            Character character = interaction.getCharacter();
            if (character != this)
            {
                mDescriptionItems.add(new DescriptionItem(string.Empty, character.getIcon(), interaction.getPassiveDescription(), character));
            }
        }

        /// <summary>
        /// Removes the interaction and the first description row tied to its character; the loop
        /// stops at that match, so one row goes per removed interaction.
        /// </summary>
        public virtual void removeInteraction(Interaction interaction)
        {
            mInteractions.Remove(interaction);

            // Remove from description due to interaction.
            Character character = interaction.getCharacter();
            List<DescriptionItem> descriptionItems = mDescriptionItems.get();
            if (descriptionItems != null)
            {
                foreach (DescriptionItem descriptionItem in descriptionItems)
                {
                    if (descriptionItem.getSelectable() == character)
                    {
                        mDescriptionItems.remove(descriptionItem);
                        break;
                    }
                }
            }
        }

        public bool anyInteractions() { return mInteractions != null && mInteractions.Count > 0; }
        public Interaction getFirstInteraction() { return mInteractions != null && mInteractions.Count > 0 ? mInteractions[0] : null; }

        public void addTargeter(Selectable selectable) { mTargeters.Add(selectable); }
        public void removeTargeter(Selectable selectable) { mTargeters.Remove(selectable); }
        public bool isTargeter(Selectable selectable) { return mTargeters.Contains(selectable); }
        public int getTargeterCount() { return mTargeters != null ? mTargeters.Count : 0; }

        /// <summary>
        /// Counts characters other than excludeCharacter that may soon use this object: targeters
        /// plus interactions. With 3 targeters including excludeCharacter and 2 interactions, one
        /// of them by excludeCharacter, the result is 2 + 1 = 3.
        /// </summary>
        public int getPotentialUserCount(Character excludeCharacter)
        {
            int total = 0;

            if (mTargeters != null)
            {
                if (mTargeters.Contains(excludeCharacter))
                {
                    total += mTargeters.Count - 1;
                }
                else
                {
                    total += mTargeters.Count;
                }
            }

            if (mInteractions != null)
            {
                // Ignore the excluded interaction and the temporary character interaction.
                for (int index = 0; index < mInteractions.Count; ++index)
                {
                    if (mInteractions[index].getCharacter() != excludeCharacter &&
                        mInteractions[index].getCharacter() != this)
                    {
                        ++total;
                    }
                }
            }

            return total;
        }

        /// <summary>
        /// Tells whether another character is already bringing resourceType here, either carrying
        /// it now or targeting a resource of that type; targeters that are not characters are
        /// ignored.
        /// </summary>
        public bool anyTargetersDeliveringResource(ResourceType resourceType, Character excludeCharacter)
        {
            if (mTargeters != null)
            {
                for (int index = 0; index < mTargeters.Count; ++index)
                {
                    Character targeterCharacter = mTargeters[index] as Character;
                    if (targeterCharacter != null && targeterCharacter != excludeCharacter)
                    {
                        // Loaded?
                        if (targeterCharacter.isLoaded() && targeterCharacter.getLoadedResource().getResourceType() == resourceType)
                        {
                            return true;
                        }

                        // Targeting (i.e. will be getting the resource).
                        Target target = targeterCharacter.getTarget();
                        if (target != null)
                        {
                            Resource targetResource = target.getSelectable() as Resource;
                            if (targetResource != null && targetResource.getResourceType() == resourceType)
                            {
                                return true;
                            }
                        }
                    }
                }
            }

            return false;
        }

        public bool anyTargeters() { return mTargeters != null && mTargeters.Count > 0; }

        public int getInteractionCount() { return mInteractions != null ? mInteractions.Count : 0; }

        public int getInteractionIndex(Interaction interaction)
        {
            int interactionCount = mInteractions.Count;
            for (int index = 0; index < interactionCount; ++index)
            {
                if (mInteractions[index] == interaction)
                {
                    return index;
                }
            }
            return 0;
        }

        public int playSound(GameSoundDefinition sound) { return AudioPlayer.getInstance().play(sound, this); }
        public int playSoundLoop(GameSoundDefinition sound) { return AudioPlayer.getInstance().playLoop(sound, this); }
        /// <summary>
        /// -1 means no sound; resetting the caller's variable makes a second stop on the same id do
        /// nothing.
        /// </summary>
        public void stopSound(ref int soundId)
        {
            if (soundId != AudioSlot.InvalidId)
            {
                AudioPlayer.getInstance().stopSound(soundId);
                soundId = AudioSlot.InvalidId;
            }
        }
        public virtual bool isCloseCameraAvailable() { return false; }
    }
}
