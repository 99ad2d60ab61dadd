/*
 * Base for interactions in which a character uses a construction component at one of its
 * interaction points. init reserves a point index from the component, and that index then selects
 * the anchor, the transition points and the transition animations. update ends the interaction
 * when the base says so, when the component stops being operational, or when the maximum usage
 * time passes. The index is saved and restored along with the interaction.
 */
using System.Collections.Generic;
using System.Xml;
using UnityEngine;
namespace Planetbase
{
	public abstract class InteractionComponent : Interaction
	{
		protected int mInteractionPoint;
		protected bool mPlayInTransition = true;
		protected InteractionComponent ()
		{
		}
		protected override void init (Character character, Selectable selectable)
		{
			base.init (character, selectable);
			this.mInteractionPoint = this.getComponent ().nextInteractionPointIndex ();
		}
		public override void destroy ()
		{
			// The character's usage cooldown for this component is set before the base cleanup
			// runs.
			this.getCharacter ().setUsageCooldown (this.getComponent ());
			base.destroy ();
		}
		protected ConstructionComponent getComponent ()
		{
			// mSelectable must be a ConstructionComponent; any other selectable makes this cast
			// throw an InvalidCastException.
			return (ConstructionComponent)this.mSelectable;
		}
		public override List<CharacterAnimation> getCharacterAnimations (Character character)
		{
			return this.getComponent ().getComponentType ().getUsageAnimations ();
		}
		public override CharacterAnimation getCharacterAnimationInTransition (Character character)
		{
			if (this.mPlayInTransition) {
				return this.getComponent ().getAnimationInTransition (this.mInteractionPoint);
			}
			return null;
		}
		public override CharacterAnimation getCharacterAnimationOutTransition (Character character)
		{
			return this.getComponent ().getAnimationOutTransition (this.mInteractionPoint);
		}
		public override Transform getAnchorPoint ()
		{
			return this.getComponent ().getAnchorPoint (this.mInteractionPoint);
		}
		public override Transform getTransitionInPoint ()
		{
			if (this.mPlayInTransition) {
				return this.getComponent ().getTransitionPoint (this.mInteractionPoint);
			}
			return null;
		}
		public override Transform getTransitionOutPoint ()
		{
			return this.getComponent ().getTransitionPoint (this.mInteractionPoint);
		}
		public override bool update (float timeStep)
		{
			if (base.update (timeStep)) {
				return true;
			}
			if (!this.getComponent ().isOperational ()) {
				return true;
			}
			float maxUsageTime = this.getComponent ().getComponentType ().getMaxUsageTime ();
			// A maximum usage time of zero or less means no time limit. With a maximum of 10, the
			// interaction ends once mTime exceeds 10.
			return maxUsageTime > 0f && this.mTime > maxUsageTime;
		}
		protected override void serialize (XmlNode parent, string name)
		{
			base.serialize (parent, name);
			// The point index is written into parent.LastChild, the node taken to be the one the
			// base call just wrote.
			XmlNode node = parent.LastChild;
			Serialization.serializeInt (node, "interaction-point", this.mInteractionPoint);
		}
		protected override void deserialize (XmlNode node)
		{
			base.deserialize (node);
			this.mInteractionPoint = Serialization.deserializeInt (node ["interaction-point"]);
			// A restored interaction marks its saved point as used again and turns off the
			// in-transition, so the transition-in point and animation return null after loading.
			this.getComponent ().setUsedInteractionPointIndex (this.mInteractionPoint);
			this.mPlayInTransition = false;
		}
		public override bool requiresTracksuit ()
		{
			return ((ConstructionComponent)this.mSelectable).hasFlag (ComponentType.FlagRequiresTracksuit);
		}
		public override bool requiresUncoveredHead ()
		{
			return ((ConstructionComponent)this.mSelectable).hasFlag (ComponentType.FlagRequiresUncoveredHead);
		}
	}
}
