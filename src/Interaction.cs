/*
 * Pairs a character with a selectable object for a timed activity, and keeps a static registry
 * that drives every such pairing. Creation runs init or deserialize, then postInit, which
 * registers the interaction with both participants and the global list. updateAll advances each
 * entry, queues those whose update returns true, and destroys the queued ones after the loop, so
 * the list never shrinks mid-iteration. serializeAll and deserializeAll write and rebuild the
 * registry as XML nodes named interaction that carry the concrete class name.
 */
using System.Collections.Generic;
using System.Xml;
using UnityEngine;

namespace Planetbase
{
	/** Generic interaction between a Selectable and a Character.
	 * @remarks Interactions are deferred so that the character doesn't hold any strong references to the interaction instances. */
	public abstract class Interaction
	{
		/// <summary>
		/// Interactions waiting to be destroyed at the end of the next updateAll; filled by
		/// destroyDeferred and by updates that return true.
		/// </summary>
		private static List<Interaction>	mPendingDestruction = new List<Interaction>();
		/// <summary>
		/// Every live interaction; entries are added only in postInit and removed in destroy or
		/// destroyAll.
		/// </summary>
		private static List<Interaction>	mInteractions = new List<Interaction>();

		protected Character			mCharacter;
		protected Selectable		mSelectable;
		/// <summary>
		/// Seconds since creation, accumulated in update; it is neither written nor read by
		/// serialization, so it restarts at zero after loading.
		/// </summary>
		protected float				mTime;

		/** Factory method so that derived classes can be created generically. */
		public static Interaction create<T>(Character character, Selectable selectable) where T : Interaction, new()
		{
			// The new() constraint lets the concrete type be built here; postInit runs after init
			// so that anchor points are ready.
			Interaction interaction = new T();
			interaction.init(character, selectable);
			interaction.postInit();

			return interaction;
		}

		public static Interaction create(string typeName, XmlNode xmlNode)
		{
			// The saved class name is prefixed with the namespace, e.g.
			// InteractionConsumeResourceFloor becomes Planetbase.InteractionConsumeResourceFloor,
			// and the parameterless constructor is used before the fields are read from XML.
			System.Type type = System.Type.GetType("Planetbase."+typeName);
			
			Interaction interaction = (Interaction)System.Activator.CreateInstance(type);
			interaction.deserialize(xmlNode);
			interaction.postInit();

			return interaction;
		}

		/** Generic initialization. */
		protected virtual void init(Character character, Selectable selectable)
		{
			mCharacter = character;
			mSelectable = selectable;
		}
		
		protected virtual void serialize(XmlNode parent, string name)
		{
			// The node records the concrete class name so create(string, XmlNode) can rebuild the
			// same type.
			XmlNode node = Serialization.createNode(parent, name, GetType().Name);
			
			Serialization.serializeSelectable(node, "character", mCharacter);
			Serialization.serializeSelectable(node, "selectable", mSelectable);
		}

		protected virtual void deserialize(XmlNode node)
		{
			// Reads the child names that serialize wrote; the first is cast, so the saved
			// character entry must load as a Character.
			mCharacter = (Character)Serialization.deserializeSelectable(node["character"]);
			mSelectable = Serialization.deserializeSelectable(node["selectable"]);
		}
		
		/** Generic post-initialization, can be overriden but should be called if further Interaction instances will be created from it.
		 * @remarks getAnchorPoint() is not ready during init() because setLocation() gets called afterwards. */
		protected virtual void postInit()
		{
			// Registers the interaction with both participants and adds it to the list that
			// updateAll walks.
			mCharacter.addInteraction(this);
			mSelectable.addInteraction(this);
			mInteractions.Add(this);
		}

		/** Immediate destruction.
		 * @remarks Don't use this if you're not sure, it might cause crashes afterwards.
		 * @remarks This can lead to more destructor methods called later from overriden destroy() methods if they didn't override it properly. */
		public virtual void destroy()
		{
			// Destroyed participants are skipped, since an interaction can outlive either side, as
			// the checks in update show.
			if(!mCharacter.isDestroyed())
			{
				mCharacter.removeInteraction(this);
			}
			if(!mSelectable.isDestroyed())
			{
				mSelectable.removeInteraction(this);
			}
			mInteractions.Remove(this);
		}

		/** Interactions are deferred for safety. */
		public void destroyDeferred()
		{
			// The actual destroy runs at the end of the next updateAll; if the same interaction is
			// queued twice, destroy is called on it twice.
			mPendingDestruction.Add(this);
		}

		/** Update method, generic, derived classes can override it.
		 * @return Whether the interaction should be destroyed. */
		public virtual bool update(float timeStep)
		{
			// Time is added before the checks, so mTime also counts the step that ends the
			// interaction.
			mTime += timeStep;
			
			// Returns true, which requests destruction, once either participant is gone or the
			// character has died; derived updates call this first and stop when it returns true.
			if(mCharacter == null || mCharacter.isDead() || mCharacter.isDestroyed() ||
				mSelectable == null || mSelectable.isDestroyed())
			{
				return true;
			}

			return false;
		}

		/** Gets the other object involved in the interaction. */
		public Selectable getOther(Selectable selectable)
		{
			// Passing the character returns the selectable; any other argument returns the
			// character.
			return mCharacter!=selectable ? mCharacter : mSelectable;
		}

		/** Method to request character animations to match the transition, overriden by derived interactions that need animation playback. */
		public virtual List<CharacterAnimation> getCharacterAnimations(Character character)
		{
			return null;
		}

		/** Gets the animation in transition, if any. */
		public virtual CharacterAnimation getCharacterAnimationInTransition(Character character)
		{
			return null;
		}

		/** Gets the animation out transition, if any. */
		public virtual CharacterAnimation getCharacterAnimationOutTransition(Character character)
		{
			return null;
		}

		/** Anchor point transform where the character is expected to do this kind of interaction. */
		public virtual Transform getAnchorPoint()
		{
			return null;
		}

		/** Anchor point transform where the character is expected to transition to before doing this kind of interaction. */
		public virtual Transform getTransitionInPoint()
		{
			return null;
		}
		
		/** Anchor point transform where the character is expected to transition to after finishing this kind of interaction. */
		public virtual Transform getTransitionOutPoint()
		{
			return null;
		}

		/** Gets what the character performing the interaction is doing. */
		public virtual string getDescription()
		{
			string description = null;

			if(Singleton<DebugManager>.getInstance().showExtraDescriptionInfo())
			{
				// Debug text such as "InteractionConsumeResourceFloor, Time: 12.3" followed by a
				// newline; otherwise null is returned and derived classes append to it.
				description = GetType().Name + ", Time: " + mTime.ToString("0.0") + "\n";
			}
			
			return description;
		}
		
		/** Gets what is happening to the object being interacted from the perspective of the character. */
		public virtual string getPassiveDescription()
		{
			return StringList.get("being_used", mCharacter.getName());
		}

		/** Gets the character assigned to the interaction. */
		public Character getCharacter()
		{
			return mCharacter;
		}

		/** Gets the selectable assigned to the interaction. */
		public Selectable getSelectable()
		{
			return mSelectable;
		}
		
		public virtual bool isRestoreStatusInteraction()
		{
			return false;
		}
		
		public virtual bool requiresTracksuit()
		{
			return false;
		}
		
		public virtual bool requiresUncoveredHead()
		{
			return false;
		}
		
		// Static methods for global interaction management.

		/** Updates all interactions and destroys the finished ones. */
		public static void updateAll(float timeStep)
		{
			// The count is read once, so interactions added during this loop are not updated until
			// the next call.
			int count = mInteractions.Count;
			for(int i=0; i<count; i++)
			{
				Interaction interaction = mInteractions[i];
				if(interaction.update(timeStep))
				{
					mPendingDestruction.Add(interaction);
				}
			}

			// Destruction runs only after all updates, so mInteractions keeps its size while the
			// loop above indexes it.
			count = mPendingDestruction.Count;
			for(int i=0; i<count; i++)
			{
				mPendingDestruction[i].destroy();
			}
			// Clearing after the loop means each queued entry is destroyed once per call.
			mPendingDestruction.Clear();
		}

		/** Removes all interactions from the game without serializing them. */
		public static void destroyAll()
		{
			// destroy is not called, so the participants' own interaction links are not removed
			// here.
			mInteractions.Clear();
		}

		/** Global serialization for all interactions. */
		public static void serializeAll(XmlNode rootNode, string name)
		{
			XmlNode node = Serialization.createNode(rootNode, name);

			foreach(Interaction current in mInteractions)
			{
				// Interactions with a destroyed participant are left out of the save.
				if(!current.getCharacter().isDestroyed() && !current.getSelectable().isDestroyed())
				{
					current.serialize(node, "interaction");
				}
			}
		}

		/** Global deserialization. */
		public static void deserializeAll(XmlNode node)
		{
			if(node != null)
			{
				foreach(XmlNode interactionNode in node.ChildNodes)
				{
					// Other child nodes are ignored; the class name passed to create is read from
					// the node itself.
					if(interactionNode.Name == "interaction")
					{
						create(Serialization.deserializeType(interactionNode), interactionNode);
					}
				}
			}
		}
	}
}
