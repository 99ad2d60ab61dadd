/*
 * Defines the shared behaviour of every moving character and keeps static registries of them: all
 * characters in creation order, lists keyed by specialization and by runtime type, and a queue of
 * characters awaiting removal. A character is built by `create`, either from a specialization
 * (`init`, then `postInit`) or from a saved XML node (`deserialize`, then `postInit`). Each frame
 * `updateAll` runs `update` on every character, which drives a state machine: path requests and
 * steering while walking, animation cycling while interacting, and a removal timer once dead. It
 * then runs the slower `tick`, where the AI acts, on a time-sliced subset chosen by id. Removals
 * requested during these loops are queued and carried out only after both loops finish.
 */
using System.Collections.Generic;
using System.Xml;
using UnityEngine;

namespace Planetbase
{
	/// <summary>
	/// Subclasses supply the animation clip names for each animation type and the selection bounds.
	/// Everything else (targets, carried resource, indicators, interactions, model parts) is kept
	/// here.
	/// </summary>
	public abstract class Character : Selectable
	{ 
		/// <summary>
		/// `update` branches only on Walking, Interacting, Dead and Idle, so Ko and Animating do no
		/// per-frame work here. `stateToString` has no case for Animating and returns "Unknown:
		/// (Animating)" for it.
		/// </summary>
		public enum State
		{
			Idle,
			Walking,
			Animating,
			Interacting,
			Ko,
			Dead,
		}

		/// <summary>
		/// Bit masks combined in `mStatusFlags` and tested with `hasStatusFlag`. `setArmed` toggles
		/// the Armed bit, and the whole mask is saved and loaded as one integer.
		/// </summary>
		public const int StatusFlagArmed      = 1 << 0;
		public const int StatusFlagAggressive = 1 << 1;
		public const int StatusFlagDetected   = 1 << 2;

		/// <summary>
		/// The constructor adds to `mCharacters` and to the type registry. The specialization
		/// registry is filled only in `postInit`, so a character whose `postInit` has not run
		/// appears in the first two but not in the third.
		/// </summary>
		protected      static List<Character>                                   mCharacters              = new List<Character>();
		protected      static Dictionary<Specialization, List<Character> >      mSpecializationCharacters = new Dictionary<Specialization, List<Character> >();
		/// <summary>
		/// Filled by `destroyDeferred` and drained at the end of `updateAll`, so a character can
		/// ask for its own removal from inside `update` or `tick` without `mCharacters` changing
		/// while those loops index into it.
		/// </summary>
		private static List<Character>                                          mPendingDestruction      = new List<Character>();
		protected      static Dictionary<System.Type, List<Character> >         mTypeCharacters          = new Dictionary<System.Type, List<Character> >();

		/// <summary>
		/// Seconds a dead character stays before it is recycled and queued for destruction;
		/// `isWanderTime` reuses the same threshold.
		/// </summary>
		private const           float  DeathTime                       = 10.0f;
		/// <summary>
		/// When the path has no nodes left, a target farther than this (compared squared, 144) is
		/// treated as unreachable from here rather than walked to directly.
		/// </summary>
		private const           float  MaxImmediateTargetDistance      = 12.0f;
		private const           float  InteractionAnimationSwitchTime  = 5.0f;

		private Target                              mTarget;
		/// <summary>
		/// Secondary objects this character is registered on as a targeter. `setIdle` keeps them,
		/// while `clearTargets` drops them.
		/// </summary>
		private Selectable[]                        mIndirectTargets;
		private GameObject                          mObject;
		/// <summary>
		/// Seconds after a blocked path during which `isFree` returns false, so the AI does not
		/// reissue orders at once. `tick` counts it down to zero.
		/// </summary>
		private float                               mBlockCooldown;
		protected Location                          mLocation    = Location.Exterior;
		protected Resource                          mLoadedResource;
		protected GameObject                        mModel;
		protected GameObject                        mSignAnchor;
		protected GameObject                        mHead;
		protected GameObject                        mBody;
		protected GameObject                        mExoskeleton;
		protected GameObject[]                      mAnchorPoints;
		protected GameObject                        mParticlePoint;
		protected State                             mState;
		protected NavigationPath                    mNavigationPath;
		protected int                               mId;
		/// <summary>
		/// The waypoint currently steered toward; null means `updateWalking` must choose the next
		/// one.
		/// </summary>
		protected Vector3?                          mImmediateTarget;
		protected BaseAi                            mAi;
		/// <summary>
		/// Eight slots indexed by casting a `CharacterIndicator` to int. A null slot means this
		/// kind of character has no such indicator, and most queries below then answer false.
		/// </summary>
		protected Indicator[]                       mIndicators          = new Indicator[8];
		protected Construction                      mCurrentConstruction;
		protected AiRule                            mCurrentAiRule;
		protected float                             mDeadTime;
		protected CharacterAnimation                mCurrentAnimation;
		/// <summary>
		/// Countdown in seconds until `mQueuedAnimation` starts, set to the length of the clip
		/// playing when it was queued.
		/// </summary>
		protected float                             mAnimationQueueTime;
		protected CharacterAnimation                mQueuedAnimation;
		/// <summary>
		/// Where the character snaps to when the queued animation starts, used to move from an
		/// entrance point onto an interaction anchor after the transition-in clip.
		/// </summary>
		protected SimpleTransform                   mQueuedAnchorPoint;
		protected UnityEngine.AnimationState        mCurrentAnimationState;
		protected float                             mCurrentSpeed;
		protected Specialization                    mSpecialization;
		protected string                            mName;
		protected int                               mStatusFlags;
		protected Animation                         mAnimation;
		/// <summary>
		/// Per-component-type usage cooldowns counted down in `tick`; `getUsageCooldown` reports
		/// the first match.
		/// </summary>
		protected List<Cooldown>                    mUsageCooldowns      = new List<Cooldown>();
		/// <summary>
		/// Prop objects held on anchor points; slot i sits under `mAnchorPoints[i]`.
		/// </summary>
		protected GameObject[]                      mProps               = new GameObject[2];
		/// <summary>
		/// Consecutive blocked path attempts. It grows the retry cooldown and the start-point
		/// offset in `updateWalking`, and resets to zero once a walk animation actually begins.
		/// </summary>
		protected int                               mBlockCount;
		protected float                             mInteractionTime;
		protected float                             mWanderTime;

		protected abstract List<string> getAnimationNames( CharacterAnimationType animationType );

		public abstract Bounds getSelectionBounds();

		/// <summary>
		/// Subclasses are built through `Activator.CreateInstance`, so they need a parameterless
		/// constructor. Registration happens here, before the character has an id or
		/// specialization.
		/// </summary>
		public Character()
		{
			mObject = new GameObject();

			mCharacters.Add( this );

			System.Type type = this.GetType();
			if ( !mTypeCharacters.ContainsKey( type ) )
				mTypeCharacters.Add( type, new List<Character>() );

			mTypeCharacters[type].Add( this );
		}

		/// <summary>
		/// `init` must run before `postInit`, because `postInit` reads `mSpecialization` to name
		/// the object, pick the AI and build the model.
		/// </summary>
		public static Character create( Specialization specialization, Vector3 position, Location location )
		{
			Character character = (Character)System.Activator.CreateInstance( specialization.getCharacterType() );
			character.init( specialization, position, location );
			character.postInit();
			return character;
		}

		/// <summary>
		/// The saved type name is resolved inside the Planetbase namespace. `deserialize` replaces
		/// `init`, so the id and specialization come from the save rather than from the id
		/// generator.
		/// </summary>
		public static Character create( string typeName, XmlNode node )
		{
			System.Type type = System.Type.GetType( "Planetbase." + typeName );
			Character character = (Character)System.Activator.CreateInstance( type );
			character.deserialize( node );
			character.postInit();
			return character;
		}

		protected virtual void init( Specialization specialization, Vector3 position, Location location )
		{
			// Ids from the generator also select the time slice in `updateAll` through
			// `TimeSlicingMask`.
			mId               = Singleton<IdGenerator>.getInstance().generate();
			mSpecialization   = specialization;
			setPosition( position );
			setLocation( location );
		}

		/// <summary>
		/// Builds the model before playing idle, because `playAnimation` needs the `Animation`
		/// component that `setModel` looks up. The Armed description item is refreshed from the
		/// flags, which may have come from a save.
		/// </summary>
		protected virtual void postInit()
		{
			mObject.name = mSpecialization.getName( Human.Gender.Unknown ) + " (" + mName + ")";

			mAi = mSpecialization.getAi();

			createModel();
			setDescriptionItem( DescriptionItem.Armed, hasStatusFlag( StatusFlagArmed ) );

			playIdleAnimation( CharacterAnimation.PlayMode.Immediate );

			if ( !mSpecializationCharacters.ContainsKey( mSpecialization ) )
				mSpecializationCharacters.Add( mSpecialization, new List<Character>() );

			mSpecializationCharacters[mSpecialization].Add( this );
		}

		/// <summary>
		/// Tears down the scene objects and links but leaves the static registries alone; `destroy`
		/// and `destroyAll` handle those. A loaded resource that is already destroyed is forgotten
		/// first so `unloadResource` is not called on it. Targets are cleared so the target and
		/// indirect targets unregister this character. Setting `mObject` to null is what makes
		/// `isDestroyed` true afterwards.
		/// </summary>
		protected virtual void end()
		{
			if ( isDestroyed() )
				Debug.LogError( "Trying to destroy already destroyed character: " + mName );

			base.destroy();

			destroyInteractions();

			if ( mLoadedResource != null && mLoadedResource.isDestroyed() )
				mLoadedResource = null;

			clearTargets();

			if ( mLoadedResource != null )
				unloadResource( Resource.State.Idle );

			if ( mSelected )
				Selection.clear();

			Object.Destroy( mObject );
			mObject = null;
			mModel  = null;
		}

		/// <summary>
		/// Removes the character from the registries after `end`. Because `mCharacters` shrinks
		/// here, code that is iterating the registry should use `destroyDeferred` instead.
		/// </summary>
		public override void destroy()
		{
			end();

			mCharacters.Remove( this );

			mSpecializationCharacters[mSpecialization].Remove( this );

			mTypeCharacters[GetType()].Remove( this );
		}

		protected void destroyDeferred()
		{
			mPendingDestruction.Add( this );
		}

		/// <summary>
		/// Any carried resource is dropped where the character stands before it is queued for
		/// removal.
		/// </summary>
		public virtual void onReturnToShip()
		{
			if ( isLoaded() )
				unloadResource( Resource.State.Idle );

			destroyDeferred();
		}

		public override bool isDestroyed()
		{
			return mObject == null;
		}

		/// <summary>
		/// Exterior characters get the specialization's exterior model; interior ones get the
		/// general model with unknown gender and zero variant arguments. Both go through
		/// `setModel`, which rebinds anchors and layers.
		/// </summary>
		public virtual void createModel()
		{
			if ( mLocation == Location.Exterior )
				setModel( mSpecialization.createModelExterior() );
			else
				setModel( mSpecialization.createModel( Human.Gender.Unknown, 0, 0, 0 ) );
		}

		/// <summary>
		/// True when at least one side is the intruder specialization and the two specializations
		/// differ. An intruder and a colonist are enemies; two intruders are not, and neither are
		/// two non-intruders.
		/// </summary>
		public bool isEnemy( Character character )
		{
			return (( mSpecialization == SpecializationList.IntruderInstance ) || ( character.getSpecialization() == SpecializationList.IntruderInstance )) && mSpecialization != character.getSpecialization();
		}

		/// <summary>
		/// Runs every frame with the real time step. A target whose selectable was destroyed sends
		/// the character idle first, so the state dispatch below no longer walks toward it.
		/// </summary>
		public virtual void update( float timeStep )
		{
			if ( mTarget != null )
			{
				Selectable targetSelectable = mTarget.getSelectable();
				if ( targetSelectable != null && targetSelectable.isDestroyed() )
					setIdle();
			}

			if ( mQueuedAnimation != null )
			{
				mAnimationQueueTime -= timeStep;
				// When the countdown passes zero, the queued clip starts looping immediately and
				// any pending anchor transform is applied in the same frame, so the character
				// appears at the interaction spot as the loop begins.
				if ( mAnimationQueueTime < 0.0f )
				{
					playAnimation( mQueuedAnimation, WrapMode.Loop, CharacterAnimation.PlayMode.Immediate );

					if ( mQueuedAnchorPoint != null )
					{
						setTransform( mQueuedAnchorPoint.getPosition(), mQueuedAnchorPoint.getRotation() );
						mQueuedAnchorPoint = null;
					}

					mQueuedAnimation = null;
				}
			}

			if ( mState == State.Walking )
				updateWalking( timeStep );
			else if ( mState == State.Interacting )
				updateInteracting( timeStep );
			else if ( mState == State.Dead )
				updateDead( timeStep );
			else if ( mState == State.Idle )
				updateResourceTransform();
		}

		/// <summary>
		/// Runs only on this character's time slice, with the time step already scaled up by
		/// `updateAll`. The AI is consulted only while `isFree` holds.
		/// </summary>
		public virtual void tick( float timeStep )
		{
			if ( isFree() )
				mAi.updateIdle( this );

			// Removing an entry changes the list under the cached count, so the loop stops at the
			// first expired cooldown. Entries after it are not decremented on that tick.
			for ( int i = 0, count = mUsageCooldowns.Count; i < count; ++i )
			{
				Cooldown cooldown = mUsageCooldowns[i];
				float cooldownTime = cooldown.getTime() - timeStep;
				if ( cooldownTime <= 0.0f )
				{
					mUsageCooldowns.Remove( cooldown );
					break;
				}

				cooldown.setTime( cooldownTime );
			}

			if ( mBlockCooldown > 0.0f )
			{
				mBlockCooldown -= timeStep;
				if ( mBlockCooldown < 0.0f )
					mBlockCooldown = 0.0f;
			}

			// Grows without bound until `resetWanderTime`; `isWanderTime` turns true once it
			// exceeds 10 seconds.
			mWanderTime += timeStep;
		}

		public virtual bool requiresOxygen()
		{
			return true;
		}

		public override float getRadius()
		{
			return 0.3f;
		}

		/// <summary>
		/// The first line describes the state. While interacting, the active text is used if this
		/// character owns the first interaction, otherwise the passive text. While walking, the
		/// text reads "carrying X" or "going", then "to get" for resources or "to", then the target
		/// name. Any other state shows its name plus the target. The debug lines follow only when
		/// extra description info is enabled.
		/// </summary>
		public override string getDescription()
		{
			string description = string.Empty;

			Selectable targetSelectable = null;
			if ( mTarget != null )
				targetSelectable = mTarget.getSelectable();

			if ( mState == State.Interacting )
			{
				if ( mInteractions[0].getCharacter() == this )
				{
					string interactionDescription = mInteractions[0].getDescription();
					if ( interactionDescription != null )
						description += interactionDescription;
					else
						description += StringList.get( "using", getInteractionSelectable().getName() );
				}
				else
				{
					string interactionDescription = mInteractions[0].getPassiveDescription();
					if ( interactionDescription != null )
						description += interactionDescription;
					else
						description += StringList.get( "being_used", mInteractions[0].getCharacter().getName() );
				}
			}
			else if ( mState == State.Walking )
			{
				if ( targetSelectable != null )
				{
					if ( mLoadedResource != null )
						description += StringList.get( "carrying" ) + " " + mLoadedResource.getResourceType().getName() + " ";
					else
						description += StringList.get( "going" ) + " ";

					if ( targetSelectable is Resource )
						description += StringList.get( "to_get" ) + " ";
					else
						description += StringList.get( "to" ) + " ";

					description += targetSelectable.getName();
				}
				else
					description += StringList.get( "walking" );
			}
			else
			{
				description += stateToString( mState ) + " ";
				if ( targetSelectable != null )
					description += targetSelectable.getName();
			}

			description += "\n";

			if ( Singleton<DebugManager>.getInstance().showExtraDescriptionInfo() )
			{
				if ( mIndirectTargets != null )
				{
					description += "Indirect Targets: ";
					// Joins all but the last indirect target with ", " and appends the last one
					// with a newline, so there is no trailing separator.
					for ( int i = 0; i < mIndirectTargets.Length - 1; ++i )
					{
						description += mIndirectTargets[i].getName() + ", ";
					}
					description += mIndirectTargets[mIndirectTargets.Length - 1].getName() + "\n";
				}

				if ( mTarget != null )
					description += "Target: " + mTarget.getDescription() + "\n";
				if ( mBlockCount > 0 )
					description += "Block Count: " + mBlockCount + "\n";
				if ( mBlockCooldown > 0.0f )
					description += "Block Cooldown: " + mBlockCooldown + "\n";

				if ( mCurrentConstruction != null )
					description += "Current construction: " + mCurrentConstruction.getName() + "\n";

				if ( mCurrentAiRule != null )
					description += "AI Rule: " + mCurrentAiRule + "\n";

				foreach ( Cooldown cooldown in mUsageCooldowns )
				{
					description += "Cooldown: " + cooldown.getObject() + " - " + cooldown.getTime().ToString( "n1" ) + "s\n";
				}

				if ( hasStatusFlag( StatusFlagArmed ) )
					description += "Armed\n";
			}

			return description;
		}

		public override GameObject getGameObject()
		{
			return mObject;
		}

		public override GameObject getSelectionModel()
		{
			return mModel;
		}

		/// <summary>
		/// Characters are never deletable, but the button is reported enabled.
		/// </summary>
		public override bool isDeleteable( out bool buttonEnabled )
		{
			buttonEnabled = true;

			return false;
		}

		public virtual float getMaxSpeed()
		{
			return 4.0f;
		}

		public virtual bool hasInertia()
		{
			return false;
		}

		public override int getId()
		{
			return mId;
		}

		public Selectable getTargetSelectable()
		{
			return mTarget.getSelectable();
		}

		/// <summary>
		/// Null unless there is a target whose selectable is a construction component.
		/// </summary>
		public ConstructionComponent getTargetComponent()
		{
			if ( mTarget != null && mTarget.getSelectable() != null )
				return mTarget.getSelectable() as ConstructionComponent;

			return null;
		}

		public ConstructionComponent getInteractionComponent()
		{
			if ( anyInteractions() )
				return mInteractions[0].getSelectable() as ConstructionComponent;

			return null;
		}

		public Selectable getInteractionSelectable()
		{
			if ( anyInteractions() )
				return mInteractions[0].getSelectable();

			return null;
		}

		public Construction getTargetConstruction()
		{
			if ( mTarget != null )
				return mTarget.getSelectable() as Construction;

			return null;
		}

		public Buildable getTargetBuildable()
		{
			return mTarget.getSelectable() as Buildable;
		}

		public Character getTargetCharacter()
		{
			if ( mTarget != null )
				return mTarget.getSelectable() as Character;

			return null;
		}

		public Target getTarget()
		{
			return mTarget;
		}

		/// <summary>
		/// With no target, logs a warning and returns the origin instead of failing.
		/// </summary>
		public Vector3 getTargetPosition()
		{
			if ( mTarget != null )
				return mTarget.getPosition();

			Debug.LogWarning( "Getting position with no target" );
			return Vector3.zero;
		}

		public Resource getTargetResource()
		{
			if ( mTarget != null )
				return mTarget.getSelectable() as Resource;
			return null;
		}

		/// <summary>
		/// Prefers the direct target when it is a resource, then the first resource among the
		/// indirect targets in array order.
		/// </summary>
		public Resource getIndirectTargetResource()
		{
			Resource resource = getTargetResource();
			if ( resource != null )
				return resource;

			if ( mIndirectTargets != null )
			{
				for ( int i = 0; i < mIndirectTargets.Length; ++i )
				{
					resource = mIndirectTargets[i] as Resource;
					if ( resource != null )
						return resource;
				}
			}

			return null;
		}

		protected virtual void serialize( XmlNode parent, string name )
		{
			// The node stores the runtime type name, which `deserializeAll` passes back to
			// `create(string, XmlNode)` to rebuild the same subclass.
			XmlNode node = Serialization.createNode( parent, name, GetType().Name );

			Serialization.serializeVector3( node, "position", getPosition() );
			Serialization.serializeQuaternion( node, "orientation", getRotation() );
			Serialization.serializeInt( node, "location", (int)mLocation );
			Serialization.serializeString( node, "name", mName );
			Serialization.serializeString( node, "specialization", mSpecialization.GetType().Name );
			Serialization.serializeInt( node, "status-flags", mStatusFlags );
			Serialization.serializeInt( node, "state", (int)mState );

			Serialization.serializeInt( node, "id", mId );
			Serialization.serializeFloat( node, "wander-time", mWanderTime );

			// The carried resource is saved by id only; `deserialize` relinks it with
			// `Resource.find`.
			if ( mLoadedResource != null )
				Serialization.serializeInt( node, "loaded-resource", mLoadedResource.getId() );

			// Each non-null indicator is written under its `CharacterIndicator` enum name, the key
			// `deserialize` looks up.
			for ( int i = 0; i < 8; ++i )
			{
				Indicator indicator = mIndicators[i];
				if ( indicator != null )
					Serialization.serializeFloat( node, ((CharacterIndicator)i).ToString(), indicator.getValue() );
			}
		}

		/// <summary>
		/// The specialization is matched by class name through `TypeList`. Indicators are restored
		/// only into slots already filled when this runs; a slot with no saved value keeps its
		/// current value and is logged.
		/// </summary>
		protected virtual void deserialize( XmlNode node )
		{
			setPosition( Serialization.deserializeVector3( node["position"] ) );
			setRotation( Serialization.deserializeQuaternion( node["orientation"] ) );
			mLocation       = (Location)Serialization.deserializeInt( node["location"] );
			mName           = Serialization.deserializeString( node["name"] );
			mSpecialization = TypeList<Specialization, SpecializationList>.find( Serialization.deserializeString( node["specialization"] ) );
			mStatusFlags    = Serialization.deserializeInt( node["status-flags"] );

			mId        = Serialization.deserializeId( node["id"] );
			mWanderTime = Serialization.deserializeFloat( node["wander-time"] );

			XmlNode loadedResourceNode = node["loaded-resource"];
			if ( loadedResourceNode != null )
				mLoadedResource = Resource.find( Serialization.deserializeInt( loadedResourceNode ) );

			for ( int i = 0; i < 8; ++i )
			{
				if ( mIndicators[i] != null )
				{
					CharacterIndicator characterIndicator = (CharacterIndicator)i;
					XmlNode indicatorNode = node[characterIndicator.ToString()];
					if ( indicatorNode != null )
						mIndicators[i].setValue( Serialization.deserializeFloat( indicatorNode ) );
					else
					{
						Debug.Log( "Could not find indicator: " + characterIndicator );
					}
				}
			}
		}

		/// <summary>
		/// Direct slot access with no null check; returns null for indicators this character lacks.
		/// </summary>
		protected Indicator getIndicator( CharacterIndicator status )
		{
			return mIndicators[(int)status];
		}

		public static string stateToString( State state )
		{
			switch ( state )
			{
				case State.Idle:        return StringList.get( "idle" );
				case State.Walking:     return StringList.get( "walking" );
				case State.Interacting: return StringList.get( "interacting" );
				case State.Ko:          return StringList.get( "ko" );
				case State.Dead:        return StringList.get( "dead" );
			}

			return "Unknown: (" + state + ")";
		}

		public override Location getLocation()
		{
			return mLocation;
		}

		/// <summary>
		/// An inactive node blocks the walk unless the target carries `FlagIgnoreLocks`.
		/// </summary>
		private bool isValidNode( NavigationNode node )
		{
			if ( node.isActive() )
				return true;
			else if ( mTarget.hasFlag( Target.FlagIgnoreLocks ) )
				return true;
			
			return false;
		}

		/// <summary>
		/// Walking happens over several frames. The first call only requests a path. Later calls
		/// wait while it is processing, go idle on a blocked path or on a node that turned invalid,
		/// then steer toward one waypoint at a time until the target reports itself reached.
		/// </summary>
		private void updateWalking( float timeStep )
		{
			Vector3 position = getPosition();

			// Straight-line distance to the final target, measured before moving. It drives facing
			// near the target, the inertia slowdown and the cap on each step.
			float targetDistance = ( mTarget.getPosition() - position ).magnitude;

			// Calculate path if not done so already.
			if ( mNavigationPath == null )
			{
				NavigationGraph graph = NavigationGraph.getInstance( mLocation );

				// The path goal is pulled back one metre toward the character. For a character at
				// the origin and a target at (10,0,0), the path ends at (9,0,0); the last stretch
				// is covered by direct steering.
				Vector3 direction = ( mTarget.getPosition() - getPosition() ).normalized;
				Vector3 adjustedTargetPosition = mTarget.getPosition() - direction;

				int pathFlags = mTarget.hasFlag( Target.FlagIgnoreLocks ) ? 1 : 0;

				Vector3 offset = Vector3.zero;
				if ( mBlockCount > 0 )
				{
					// After repeated blocks, the path starts from a shifted point that cycles
					// diagonal corners. With integer maths, counts 1 to 3 give a scale of 0 (no
					// shift). Count 4 gives (-1,0,-1)·1, count 5 gives (1,0,-1), count 6 gives
					// (-1,0,1), and from count 16 the scale stays at 4.
					offset.x = mBlockCount % 2 * 2.0f - 1.0f;
					offset.z = mBlockCount / 2 % 2 * 2.0f - 1.0f;
					offset *= Mathf.Min( mBlockCount / 4, 4 );
				}

				mNavigationPath = graph.calculatePath( this, getPosition() + offset, adjustedTargetPosition, pathFlags );
				// Returns after requesting, so the path status is checked from the next frame on.
				return;
			}

			if ( mNavigationPath.getStatus() == NavigationPath.Status.Processing )
				return;

			if ( mNavigationPath.getStatus() == NavigationPath.Status.Blocked )
			{
				// No path available to target, character will be idle until an AI rule issues new orders.
				onBlocked();
				return;
			}

			// Check if we have reached the next path node.
			if ( mNavigationPath.anyNodes() )
			{
				NavigationNode nextNode = mNavigationPath.getFirstNode();

				if ( !isValidNode( nextNode ) )
				{
					setIdle();
					return;
				}
			}

			// Switch to walking animation when we start to move.
			if ( mCurrentAnimation.getAnimationType() == CharacterAnimationType.Idle )
			{
				mBlockCount = 0;
				playAnimation( new CharacterAnimation( getWalkAnimationType() ), WrapMode.Loop, CharacterAnimation.PlayMode.CrossFade );
			}

			if ( mImmediateTarget == null )
			{
				Vector3 nextTargetPosition = mTarget.getPosition();

				if ( mNavigationPath.anyNodes() )
				{
					NavigationNode nextNode = mNavigationPath.getFirstNode();
					if ( isValidNode( nextNode ) )
					{
						// The waypoint is the node position pushed 0 to 0.5 m toward a randomly
						// chosen linked node, so characters sharing a path do not all tread the
						// same line.
						mImmediateTarget = nextNode.getPosition();

						int linkCount = nextNode.getLinkCount();
						if ( linkCount > 0 )
						{
							Vector3 direction = ( nextNode.getLink( Random.Range( 0, linkCount ) ).getPosition() - nextNode.getPosition() );

							// For motion randomization.
							direction = direction.normalized;

							mImmediateTarget = mImmediateTarget + Random.Range( 0.0f, 0.5f )*direction;
						}
					}
					else
					{
						setIdle();
						return;
					}
				}
				else if ( ( nextTargetPosition - position ).sqrMagnitude > MaxImmediateTargetDistance * MaxImmediateTargetDistance )
				{
					if ( mNavigationPath != null && mNavigationPath.isPartial() )
					{
						mNavigationPath = null;

						// Prevent dying characters from partial walking.
						if ( isIndicatorLessOrEqual( CharacterIndicator.Oxygen, IndicatorLevel.Low ) )
						{
							setIdle();

							Debug.Log( getName() + ", aborting path as oxygen level is low" );
						}
						else
						{
							Debug.Log( getName() + ", resuming walking from partial path, " + getLocation() );
						}
					}
					else
					{
						Debug.LogWarning( this + " target too far: " + mTarget + ", distance is: " + ( nextTargetPosition - position ).magnitude + "m, NavPath: " + mNavigationPath );

						Resource resource = mTarget.getSelectable() as Resource;
						if ( resource != null )
							resource.reassessLocation();
						setIdle();
					}
					return;
				}
				else
					mImmediateTarget = nextTargetPosition;
			}

			// Move towards immediate target.

			Vector3 target            = mImmediateTarget.Value;
			Vector3 directionToTarget = target - position;
			Vector3 directionNormal   = directionToTarget.normalized;
			Vector3 forward           = getDirection();

			// Rotate towards target.
			Quaternion? targetRotation = mTarget.getRotation();
			// Within 1 m of a target that defines a rotation, the character turns to that rotation
			// at 180 degrees per second instead of facing the waypoint.
			if ( targetRotation != null && targetDistance < 1.0f )
			{
				setRotation( Quaternion.RotateTowards( getRotation(), targetRotation.Value, 180.0f*timeStep ) );
			}
			else if ( directionToTarget.sqrMagnitude > 0.1f && Vector3.Dot( directionNormal, forward ) < MathUtil.Cos5 )    // 5 degrees
			{
				// Disregard up.
				Vector3 flatDirectionToTarget = directionToTarget;
				flatDirectionToTarget.y = 0.0f;

				// Faster turn speed for larger angles.
				float thresholdAngle = Vector3.Angle( directionNormal, forward );
				float turnSpeed = Mathf.Lerp( 90.0f, 360.0f, thresholdAngle / 180.0f )*timeStep;

				setRotation( Quaternion.RotateTowards( getRotation(), Quaternion.LookRotation( flatDirectionToTarget ), turnSpeed ) );
			}

			// Regulate speed.
			float maxSpeed = getMaxSpeed();

			if ( hasInertia() )
			{
				float finalSpeed = maxSpeed;

				// Within 3 m the desired speed shrinks linearly: with max 4 and 1.5 m left it
				// becomes about 2.0. The current speed moves toward it by 0.75 per second of
				// acceleration and stays within 10% and 100% of max.
				if ( targetDistance < 3.0f )
					finalSpeed = maxSpeed*targetDistance*0.333f;

				mCurrentSpeed = Mathf.Clamp( mCurrentSpeed + timeStep*0.75f*Mathf.Sign( finalSpeed - mCurrentSpeed ), maxSpeed*0.1f, maxSpeed );
			}
			else
			{
				mCurrentSpeed = maxSpeed;

				Character targetCharacter = getTargetCharacter();
				// Chasing an intruder raises the base 4 to 6.
				if ( targetCharacter != null && targetCharacter.getSpecialization() == SpecializationList.IntruderInstance )
					mCurrentSpeed = mCurrentSpeed * 1.5f;
			}

			// Update position.
			float walkDistance = Mathf.Min( mCurrentSpeed*timeStep, targetDistance );
			setPosition( getPosition() + directionNormal * walkDistance );

			// The target decides arrival from the new position, rotation and step length. The AI
			// reacts through `onTargetReached`, which may change state within this call.
			if ( mTarget.isReached( getPosition(), getRotation(), walkDistance ) )
				onReachedTarget();

			// A waypoint counts as reached within 0.5 m, measured before this frame's move. Its
			// node tag becomes the current construction, which the airlock selection filter,
			// `setExterior` and the meteor handlers all rely on.
			if ( mImmediateTarget != null && directionToTarget.sqrMagnitude < 0.25f )
			{
				if ( mNavigationPath != null && mNavigationPath.anyNodes() )
				{
					mCurrentConstruction = mNavigationPath.getFirstNode().getTag() as Construction;
					mNavigationPath.popNode();
				}
				mImmediateTarget = null;
			}
		}

		/// <summary>
		/// The cooldown grows by 2 s per consecutive block and is capped at 20 s: the third block
		/// gives 6 s, and the tenth and later give 20 s. All targets, including indirect ones, are
		/// dropped before going idle.
		/// </summary>
		private void onBlocked()
		{
			Debug.LogWarning( getName() + " at " + mLocation + ": path is blocked to go to: " + mTarget );
			++mBlockCount;
			mBlockCooldown = Mathf.Min( mBlockCount*2.0f, 20.0f );
			clearTargets();
			setIdle();
		}

		/// <summary>
		/// Every time the elapsed time passes the current clip length, a new random clip is picked
		/// from the first interaction and the timer restarts, so long interactions vary their
		/// loops.
		/// </summary>
		private void updateInteracting( float timeStep )
		{
			mInteractionTime += timeStep;
			if ( mCurrentAnimationState != null && mInteractionTime > mCurrentAnimationState.length )
			{
				mInteractionTime = 0.0f;
				List<CharacterAnimation> characterAnimations = mInteractions[0].getCharacterAnimations( this );
				if ( characterAnimations != null && characterAnimations.Count > 0 )
					playAnimation( characterAnimations[Random.Range( 0, characterAnimations.Count )], WrapMode.Loop, CharacterAnimation.PlayMode.CrossFade );
			}
		}

		/// <summary>
		/// Runs only while idle. It holds the carried resource on the last anchor point. Without
		/// one, the resource is placed 0.55 m up and in front at the sum of the two radii, for
		/// example 0.3 plus the resource radius.
		/// </summary>
		private void updateResourceTransform()
		{
			if ( mLoadedResource != null )
			{
				Transform anchorPoint = getAnchorPoint();

				if ( anchorPoint != null )
				{
					mLoadedResource.setPosition( anchorPoint.position );
					mLoadedResource.setRotation( anchorPoint.rotation );
				}
				else
				{
					Debug.LogWarning( "Animation " + mCurrentAnimationState.name + ", has no anchor point" );
					mLoadedResource.setPosition( getPosition() + Vector3.up * 0.55f + getDirection() * ( getRadius() + mLoadedResource.getRadius() ) );
					mLoadedResource.setRotation( getRotation() );
				}
			}
		}

		/// <summary>
		/// Any carried resource is dropped on every dead frame. After 10 seconds the character is
		/// recycled and queued; the queue is drained later in the same `updateAll`, so removal
		/// happens that frame.
		/// </summary>
		private void updateDead( float timeStep )
		{
			if ( isLoaded() )
				unloadResource( Resource.State.Idle );

			mDeadTime += timeStep;
			if ( mDeadTime > DeathTime )
			{
				recycle();
				destroyDeferred();
			}
		}

		private void onReachedTarget()
		{
			// Arrival handling belongs to the AI; this class only detects arrival.
			mAi.onTargetReached( this );
		}

		public void switchLocation()
		{
			if ( mLocation == Location.Exterior )
				setLocation( Location.Interior );
			else
				setLocation( Location.Exterior );
		}

		/// <summary>
		/// A carried resource follows the character between interior and exterior. The render layer
		/// is not changed here; `setModel` sets it.
		/// </summary>
		protected virtual void setLocation( Location location )
		{
			mLocation = location;

			if ( mLoadedResource != null )
				mLoadedResource.setLocation( location );
		}

		/// <summary>
		/// The only `startWalking` overload that also calls `prioritizeSigns`.
		/// </summary>
		public void startWalking( Selectable selectable )
		{
			prioritizeSigns();
			startWalking( new Target( selectable ), (Selectable[])null );
		}

		public void startWalking( Vector3 position, Location location )
		{
			startWalking( new Target( position, location ), (Selectable[])null );
		}

		/// <summary>
		/// Refuses to start while the current construction, or the parent of a target component, is
		/// locked. `startWalking` then idles the character so the AI retries later.
		/// </summary>
		private bool canStartWalking( Target target )
		{
			// Predetermined work is locked, and shouldn't start to walk yet
			if ( mCurrentConstruction != null && mCurrentConstruction.isLocked() )
				return false;

			ConstructionComponent componentTarget = target.getSelectable() as ConstructionComponent;
			if ( componentTarget != null && componentTarget.getParentConstruction().isLocked() )
				return false;

			return true;
		}

		public void startWalking( Target target, Selectable indirectTarget )
		{
			// A single indirect target is wrapped in a one-element array; null becomes no indirect
			// targets.
			if ( indirectTarget != null )
				startWalking( target, new Selectable[] { indirectTarget } );
			else
				startWalking( target, (Selectable[])null );
		}

		public void startWalking( Target target, Selectable[] indirectTargets = null )
		{
			// A queued airlock wait is abandoned by destroying that interaction before new orders
			// take effect. Any other ongoing interaction is only warned about and left in place.
			if ( isWaitingForAirlock() )
				mInteractions[0].destroy();

			if ( anyInteractions() && !isWaitingForAirlock() )
				Debug.LogWarning( "Starting to walk when interacting: " + getName() + ": " + mInteractions[0] );

			// Make sure predetermined work is not locked when character tries to start
			// The character will stop and wait until work is unlocked after some time
			if ( !canStartWalking( target ) )
			{
				setIdle();
				return;
			}

			// Set indirect targets.
			setIndirectTargets( indirectTargets );

			if ( mState == State.Ko )
				Debug.LogWarning( "Character " + getName() + ", is being given orders to walk while KO" );

			setTarget( target );
			// Clearing the waypoint and path makes the next `updateWalking` request a fresh path.
			mImmediateTarget = null;
			mNavigationPath  = null;
			mState           = State.Walking;

			// Idle is played deliberately, since `updateWalking` treats an Idle clip as the cue
			// that movement is starting.
			playAnimation( new CharacterAnimation( CharacterAnimationType.Idle ), WrapMode.Loop, CharacterAnimation.PlayMode.CrossFade );
		}

		/// <summary>
		/// Repeated calls while already Ko do nothing. Interactions are torn down before the state
		/// changes, and signs are refreshed after `onKo` drops targets and any carried resource.
		/// </summary>
		protected virtual void setKo()
		{
			if ( mState != State.Ko )
			{
				destroyInteractions();

				mState = State.Ko;

				onKo();

				updateSigns();
			}
		}

		public virtual void onKo()
		{
			clearTargets();

			if ( isLoaded() )
				unloadResource( Resource.State.Idle );
		}

		/// <summary>
		/// Only Ko counts as unconscious here; a dead character passes this test, while `isKo`
		/// covers both states.
		/// </summary>
		public bool isConscious()
		{
			return mState != State.Ko;
		}

		/// <summary>
		/// With a transition clip, that clip plays once and idle is queued to follow after its
		/// length. Until then `mQueuedAnimation` is set and `isFree` stays false. Only the direct
		/// target is cleared; indirect targets survive for later orders.
		/// </summary>
		public void setIdle( CharacterAnimation transitionAnimation = null, CharacterAnimation.PlayMode playMode = CharacterAnimation.PlayMode.CrossFade )
		{
			if ( mState == State.Dead )
				Debug.LogWarning( "Setting idle in the wrong state: " + stateToString( mState ) );

			if ( anyInteractions() )
				Debug.LogWarning( "Setting idle while interacting: " + mInteractions[0] );

			if ( transitionAnimation != null )
			{
				playAnimation( transitionAnimation, WrapMode.Once, playMode );
				queueAnimation( new CharacterAnimation( getIdleAnimationType() ) );
			}
			else
				playIdleAnimation( playMode );

			mState = State.Idle;

			clearDirectTargets();
		}

		/// <summary>
		/// Full reset used on KO, death, blocking and teardown, including the indirect targets.
		/// </summary>
		private void clearTargets()
		{
			mCurrentSpeed    = 0.0f;
			setTarget( null );
			setIndirectTargets( null );
			mImmediateTarget = null;
			mNavigationPath  = null;
		}

		// Clears direct target, but keeps the indirect one (if the direct target is destroyed by the time this idle character
		// gets another command, it's still useful to have done the initial work for some other purpose)
		private void clearDirectTargets()
		{
			mCurrentSpeed    = 0.0f;
			setTarget( null );
			mImmediateTarget = null;
			mNavigationPath  = null;
		}

		/// <summary>
		/// Interactions and signs go first, then all targets, before the state turns Dead, which
		/// `updateDead` then counts down.
		/// </summary>
		protected virtual void setDead()
		{
			destroyInteractions();

			clearSigns();

			clearTargets();

			mState = State.Dead;
		}

		public State getState()
		{
			return mState;
		}

		/// <summary>
		/// The delay is the length of the clip playing now. With no current animation state, for
		/// example when the clip was missing, the request is dropped.
		/// </summary>
		public void queueAnimation( CharacterAnimation characterAnimation )
		{
			if ( mCurrentAnimationState != null )
			{
				mQueuedAnimation   = characterAnimation;
				mAnimationQueueTime = mCurrentAnimationState.length;
			}
		}

		/// <summary>
		/// `mCurrentAnimation` is always updated, even with no `Animation` component, because
		/// walking logic reads its type. Clip speed is multiplied by the current time scale, which
		/// `onTimeScaleChanged` keeps in sync.
		/// </summary>
		public void playAnimation( CharacterAnimation characterAnimation, WrapMode wrapMode, CharacterAnimation.PlayMode playMode = CharacterAnimation.PlayMode.CrossFade )
		{
			mCurrentAnimation    = characterAnimation;
			mCurrentAnimationState = null;

			if ( mAnimation != null )
			{
				List<string> animationNames = getAnimationNames( characterAnimation.getAnimationType() );
				if ( animationNames != null )
				{
					// Select a random animation from the list of valid animations.
					string animationName = animationNames.Count == 1 ? animationNames[0] : animationNames[Random.Range( 0, animationNames.Count )];
					mCurrentAnimationState = mAnimation[animationName];

					if ( mCurrentAnimationState != null )
					{
						mCurrentAnimationState.speed  = characterAnimation.getSpeed()*Singleton<TimeManager>.getInstance().getTimeScale();
						mCurrentAnimationState.wrapMode = wrapMode;

						if ( isDead() )
							Debug.LogWarning( getName() + " playing animation while dead: " + animationName );
						
						switch ( playMode )
						{
							case CharacterAnimation.PlayMode.Immediate:
								mAnimation.Play( animationName );
								break;
							case CharacterAnimation.PlayMode.CrossFade:
								mAnimation.CrossFade( animationName );
								break;
						}

						// Set props.
						CharacterProp[] props = characterAnimation.getProps();
						// Props pair with anchor points by index up to the shorter array.
						// `CharacterProp.Count` marks a slot that should be empty. An empty slot
						// gets its prop created; a filled slot asked to be empty loses it; a
						// filled slot asked for a prop keeps whatever it already holds. Animations
						// without props clear all slots.
						if ( props != null && mAnchorPoints != null )
						{
							int count = Mathf.Min( mAnchorPoints.Length, props.Length );
							for ( int i = 0; i < count; ++i )
							{
								if ( mProps[i] == null && props[i] != CharacterProp.Count )
								{
									GameObject prop = Singleton<CharacterPropManager>.getInstance().createProp( props[i] );
									
									prop.transform.SetParent( mAnchorPoints[i].transform, false );
									mProps[i] = prop;
								}
								else if ( mProps[i] != null && props[i] == CharacterProp.Count )
								{
									Object.Destroy( mProps[i] );
									mProps[i] = null;
								}
							}
						}
						else
							clearProps();
					}
					else
					{
						// A clip name missing from the model stops all animation.
						// `mCurrentAnimationState` stays null, which disables queuing and
						// interaction clip cycling.
						mAnimation.Stop();
						Debug.LogWarning( "Animation not found in model: " + animationName + ", for character: " + getName() + " - " + mSpecialization.getName( Human.Gender.Unknown ) );
					}
				}
				else
				{
					mAnimation.Stop();
					if ( this is Human )
						Debug.LogWarning( "Animation does not exist: " + characterAnimation.getAnimationType() + ", for character: " + getName() );
				}

			}
		}

		private void clearProps()
		{
			if ( mProps != null )
			{
				for ( int i = 0; i < mProps.Length; ++i )
				{
					if ( mProps[i] != null )
					{
						Object.Destroy( mProps[i] );
						mProps[i] = null;
					}
				}
			}
		}

		/// <summary>
		/// Checks in priority order: chasing an intruder runs, fleeing runs away, and carrying
		/// picks light or heavy by resource-type flag 4. Outside a sandstorm forces the sandstorm
		/// walk; otherwise it is a plain walk.
		/// </summary>
		private CharacterAnimationType getWalkAnimationType()
		{
			Character targetCharacter = getTargetCharacter();
			if ( targetCharacter != null && targetCharacter.getSpecialization() == SpecializationList.IntruderInstance )
				return CharacterAnimationType.Run;

			if ( isFleeing() )
				return CharacterAnimationType.RunEscape;

			if ( isLoaded() )
			{
				if ( mLoadedResource.getResourceType().hasFlag( 4 ) )
					return CharacterAnimationType.CarryLight;
				else
					return CharacterAnimationType.CarryHeavy;
			}
			else if ( mLocation == Location.Exterior && Singleton<SandstormManager>.getInstance().isSandstormInprogress() )
				return CharacterAnimationType.WalkSandstorm;
			else
				return CharacterAnimationType.Walk;
		}

		/// <summary>
		/// Uses the same flag 4 test as walking, so the idle pose matches the carry style.
		/// </summary>
		private CharacterAnimationType getIdleAnimationType()
		{
			if ( isLoaded() )
			{
				if ( mLoadedResource.getResourceType().hasFlag( 4 ) )
					return CharacterAnimationType.IdleCarryLight;
				else
					return CharacterAnimationType.IdleCarryHeavy;
			}
			else
				return CharacterAnimationType.Idle;
		}

		public void playWalkAnimation()
		{
			playAnimation( new CharacterAnimation( getWalkAnimationType() ), WrapMode.Loop, CharacterAnimation.PlayMode.CrossFade );
		}

		public void playIdleAnimation( CharacterAnimation.PlayMode playMode = CharacterAnimation.PlayMode.CrossFade )
		{
			playAnimation( new CharacterAnimation( getIdleAnimationType() ), WrapMode.Loop, playMode );
		}

		public Resource getLoadedResource()
		{
			return mLoadedResource;
		}

		public bool isLoaded()
		{
			return mLoadedResource != null;
		}

		public bool isCarrying( ResourceType resourceType )
		{
			return mLoadedResource != null && mLoadedResource.getResourceType() == resourceType;
		}

		/// <summary>
		/// The resource is attached to the last anchor point; the earlier anchors hold props.
		/// </summary>
		public void loadResource( Resource resource )
		{
			if ( mLoadedResource != null )
				Debug.LogError( "Trying to load resource while loaded: " + resource.getName() );

			mLoadedResource = resource;
			mLoadedResource.load();
			mLoadedResource.attach( getAnchorPoint() );

			updateExoskeleton();
		}

		/// <summary>
		/// Shown only while carrying a resource without flag 4, the case that picks the heavy carry
		/// clips.
		/// </summary>
		private void updateExoskeleton()
		{
			if ( mExoskeleton != null )
				mExoskeleton.SetActive( mLoadedResource != null && !mLoadedResource.hasFlag( 4 ) );
		}

		/// <summary>
		/// Expects a carried resource; callers check `isLoaded` first.
		/// </summary>
		public void unloadResource( Resource.State newState = Resource.State.Idle )
		{
			mLoadedResource.detach();
			mLoadedResource.drop( newState );
			mLoadedResource = null;

			updateExoskeleton();
		}

		/// <summary>
		/// The module chooses a slot from the character's position. With no slot, the resource is
		/// dropped idle on the spot instead.
		/// </summary>
		public void storeResource( Module module )
		{
			mLoadedResource.detach();

			StorageSlot slot = module.findStorageSlot( getPosition() );
			if ( slot != null )
				slot.addResource( mLoadedResource );
			else
				mLoadedResource.drop( Resource.State.Idle );

			mLoadedResource = null;

			updateExoskeleton();
		}

		public virtual void onMealEaten( ResourceSubtype subtype )
		{}

		/// <summary>
		/// Safe to call empty-handed in the sense that it only refreshes the exoskeleton then.
		/// </summary>
		public void destroyResource()
		{
			if ( mLoadedResource != null )
			{
				mLoadedResource.destroy();
				mLoadedResource = null;
			}

			updateExoskeleton();
		}

		/// <summary>
		/// Hands the resource to the component in the given state and forgets it.
		/// </summary>
		public void embedResource( ConstructionComponent component, Resource.State resourceState = Resource.State.Idle )
		{
			mLoadedResource.detach();
			mLoadedResource.setState( resourceState );

			component.embedResource( mLoadedResource );
			mLoadedResource = null;

			updateExoskeleton();
		}

		public bool isStatusMaxedOut( CharacterIndicator status )
		{
			Indicator indicator = mIndicators[(int)status];
			return indicator.isMaxedOut();
		}

		/// <summary>
		/// These tests answer false for missing or invalid indicators, so a character without, say,
		/// oxygen never counts as short of it. `isStatusMaxedOut`, `restoreStatus` and
		/// `getIndicator` have no such guard.
		/// </summary>
		public bool isIndicatorLessOrEqual( CharacterIndicator status, IndicatorLevel level )
		{
			Indicator indicator = mIndicators[(int)status];
			return indicator != null && indicator.isValidValue() && indicator.isLessOrEquals( level );
		}

		public bool isStatusSuboptimal( CharacterIndicator status )
		{
			Indicator indicator = mIndicators[(int)status];
			return indicator != null && indicator.isValidValue() && indicator.getLevel() != IndicatorLevel.Optimal;
		}

		public bool isIndicatorLow( CharacterIndicator status )
		{
			Indicator indicator = mIndicators[(int)status];
			return indicator != null && indicator.isValidValue() && indicator.isLow();
		}

		public bool isStatusVeryLow( CharacterIndicator status )
		{
			Indicator indicator = mIndicators[(int)status];
			return indicator != null && indicator.isValidValue() && indicator.isVeryLow();
		}

		public bool isStatusExtremelyLow( CharacterIndicator status )
		{
			Indicator indicator = mIndicators[(int)status];
			return indicator != null && indicator.isValidValue() && indicator.isExtremelyLow();
		}

		/// <summary>
		/// Returns what `increase` reports and refreshes that indicator's sign.
		/// </summary>
		public bool restoreStatus( CharacterIndicator status, float amount )
		{
			Indicator indicator = mIndicators[(int)status];
			bool isMaxed = indicator.increase( amount );
			updateSign( indicator, indicator.getSignType() );
			return isMaxed;
		}

		/// <summary>
		/// True when the indicator was already at its minimum or `decrease` reports reaching it; a
		/// missing indicator gives false. At the minimum, no decrease or sign update happens.
		/// </summary>
		public bool decayIndicator( CharacterIndicator status, float amount )
		{
			Indicator indicator = mIndicators[(int)status];

			bool isDead = false;
			if ( indicator != null )
			{
				isDead = indicator.isMin();

				if ( indicator != null && !indicator.isMin() )
				{
					isDead = indicator.decrease( amount );
					updateSign( indicator, indicator.getSignType() );
				}
			}

			return isDead;
		}

		/// <summary>
		/// Any one of the seven indicators at Low level makes the status low.
		/// </summary>
		public bool isLowStatus()
		{
			if ( isIndicatorLow( CharacterIndicator.Hydration ) || isIndicatorLow( CharacterIndicator.Nutrition ) || isIndicatorLow( CharacterIndicator.Sleep ) || isIndicatorLow( CharacterIndicator.Oxygen ) || isIndicatorLow( CharacterIndicator.Health ) || isIndicatorLow( CharacterIndicator.Morale ) || isIndicatorLow( CharacterIndicator.Condition ) )
				return true;
			return false;
		}

		public bool isVeryLowStatus()
		{
			if ( isStatusVeryLow( CharacterIndicator.Hydration ) || isStatusVeryLow( CharacterIndicator.Nutrition ) || isStatusVeryLow( CharacterIndicator.Sleep ) || isStatusVeryLow( CharacterIndicator.Oxygen ) || isStatusVeryLow( CharacterIndicator.Health ) || isStatusVeryLow( CharacterIndicator.Morale )||isStatusVeryLow( CharacterIndicator.Condition ) )
				return true;
			return false;
		}

		/// <summary>
		/// Unfit with any condition, or armed without the security flag. Also unfit with a very low
		/// hydration, nutrition, sleep, oxygen or health, or an extremely low morale. Otherwise it
		/// counts low needs, with morale counted only when extremely low: low hydration, nutrition
		/// and sleep give 3 and fail, while two low needs still pass.
		/// </summary>
		public bool isFitForWork()
		{
			Condition condition = getCondition();
			if ( condition != null )
				return false;

			if ( hasStatusFlag( StatusFlagArmed ) && !mSpecialization.hasFlag( Specialization.FlagSecurity ) )
				return false;

			if ( isStatusVeryLow( CharacterIndicator.Hydration ) || isStatusVeryLow( CharacterIndicator.Nutrition ) || isStatusVeryLow( CharacterIndicator.Sleep ) || isStatusVeryLow( CharacterIndicator.Oxygen ) || isStatusVeryLow( CharacterIndicator.Health ) || isStatusExtremelyLow( CharacterIndicator.Morale ) )
				return false;

			int lowNeeds = 0;
			if ( isIndicatorLow( CharacterIndicator.Hydration ) ) ++lowNeeds;
			if ( isIndicatorLow( CharacterIndicator.Nutrition ) ) ++lowNeeds;
			if ( isIndicatorLow( CharacterIndicator.Sleep ) ) ++lowNeeds;
			if ( isIndicatorLow( CharacterIndicator.Oxygen ) ) ++lowNeeds;
			if ( isIndicatorLow( CharacterIndicator.Health ) ) ++lowNeeds;
			if ( isStatusExtremelyLow( CharacterIndicator.Morale ) ) ++lowNeeds;

			if ( lowNeeds > 2 )
				return false;

			return true;
		}

		/// <summary>
		/// A looser test that ignores food, water and sleep, so tired or hungry characters can
		/// still do critical work.
		/// </summary>
		public bool isFitForCriticalWork()
		{
			Condition condition = getCondition();
			if ( condition != null )
				return false;

			if ( isStatusVeryLow( CharacterIndicator.Oxygen ) || isStatusVeryLow( CharacterIndicator.Health ) || isStatusExtremelyLow( CharacterIndicator.Morale ) )
				return false;

			return true;
		}

		/// <summary>
		/// Any low basic need, or morale at very low, halves work speed.
		/// </summary>
		public float getWorkSpeed()
		{
			if ( isIndicatorLow( CharacterIndicator.Hydration ) || isIndicatorLow( CharacterIndicator.Nutrition ) || isIndicatorLow( CharacterIndicator.Sleep ) || isIndicatorLow( CharacterIndicator.Oxygen ) || isIndicatorLow( CharacterIndicator.Health ) || isStatusVeryLow( CharacterIndicator.Morale ) )
				return 0.5f;
			return 1.0f;
		}

		/// <summary>
		/// Every target change goes through here so the old selectable drops this character as a
		/// targeter and the new one registers it. This keeps targeter lists consistent with
		/// `mTarget`.
		/// </summary>
		private void setTarget( Target target )
		{
			if ( isDestroyed() )
				Debug.LogError( "Trying to set target on destroyed character: " + getName() );

			if ( mTarget != null )
			{
				Selectable selectable = mTarget.getSelectable();
				if ( selectable != null )
					selectable.removeTargeter( this );
			}

			mTarget = target;

			if ( target != null )
			{
				Selectable selectable = target.getSelectable();
				if ( selectable != null )
					selectable.addTargeter( this );
			}
		}

		/// <summary>
		/// Unregisters from every old indirect target and registers on every new one; the array is
		/// kept by reference.
		/// </summary>
		private void setIndirectTargets( Selectable[] indirectTargets )
		{
			if ( isDestroyed() )
				Debug.LogError( "Trying to set target on destroyed character: " + getName() );

			if ( mIndirectTargets != null )
			{
				for ( int i = 0; i < mIndirectTargets.Length; ++i )
					mIndirectTargets[i].removeTargeter( this );
			}

			if ( indirectTargets != null )
			{
				for ( int i = 0; i < indirectTargets.Length; ++i )
					indirectTargets[i].addTargeter( this );
			}
			mIndirectTargets = indirectTargets;
		}

		public void setDirection( Vector3 direction )
		{
			mObject.transform.forward = direction;
		}

		public Vector3 getDirection()
		{
			return mObject.transform.forward;
		}

		public override string ToString()
		{
			return getName();
		}

		public NavigationPath getPath()
		{
			return mNavigationPath;
		}

		public Specialization getSpecialization()
		{
			return mSpecialization;
		}

		public bool hasFlag( int flag )
		{
			return mSpecialization.hasFlag( flag );
		}

		public bool hasStatusFlag( int flag )
		{
			return ( mStatusFlags & flag ) != 0;
		}

		/// <summary>
		/// Returns the remaining time of the first matching entry, or 0 when the component type has
		/// no cooldown.
		/// </summary>
		public float getUsageCooldown( ComponentType componentType )
		{
			foreach ( Cooldown cooldown in mUsageCooldowns )
			{
				if ( cooldown.getObject() == componentType )
					return cooldown.getTime();
			}

			return 0.0f;
		}

		/// <summary>
		/// A condition, when present, shows its own warning sign at the condition's severity in
		/// addition to the indicator signs.
		/// </summary>
		protected void updateSigns()
		{
			foreach ( Indicator indicator in mIndicators )
			{
				if ( indicator != null )
					updateSign( indicator, indicator.getSignType() );
			}

			Condition condition = getCondition();
			if ( condition != null )
				setSignEnabled( SignType.HumanCondition, condition.getConditionType().getSeverity(), condition.getConditionType().getWarningSign() );
		}

		public void setCurrentAiRule( AiRule aiRule )
		{
			mCurrentAiRule = aiRule;
		}

		public AiRule getCurrentAiRule()
		{
			return mCurrentAiRule;
		}

		public override ICollection<Indicator> getIndicators()
		{
			return mIndicators;
		}

		/// <summary>
		/// A carried resource is detached from the old model's anchor before that model is
		/// destroyed, then reattached to the new last anchor. Body, head, sign anchor, exoskeleton,
		/// anchors, particle point and `Animation` are all looked up again on the new model. Signs
		/// and the render layer are rebuilt to match the location.
		/// </summary>
		public void setModel( GameObject newModel )
		{
			if ( mObject != null )
			{
				if ( mLoadedResource != null )
					mLoadedResource.detach();

				Object.Destroy( mModel );

				mModel = newModel;
				mModel.transform.SetParent( mObject.transform, false );
				mModel.name = "Character Model";

				// Body.
				mBody = mModel.findTaggedObject( "CharacterBody" );
				mHead = mModel.findNamedObject( "Chest" );
				mSignAnchor = mModel.findTaggedObject( "SignAnchor" );
				mExoskeleton = mModel.findTaggedObject( "CharacterExoskeleton" );

				if ( mBody == null )
					Debug.LogWarning( "Character has no body: " + getName() );

				// Anchor points for resources.
				mAnchorPoints = mModel.findTaggedObjects( "AnchorPoint" ).ToArray();

				// Anchor point for particles.
				mParticlePoint = mModel.findTaggedObject( "ParticlePoint" );
				
				mAnimation = mModel.GetComponentInChildren<Animation>();

				if ( mLoadedResource != null )
					mLoadedResource.attach( getAnchorPoint() );
			}

			updateExoskeleton();

			clearSigns();
			updateSigns();

			GameObjectExtensions.setLayerRecursive( mObject, mLocation != Location.Exterior ? Constants.LayerCharacters : Constants.LayerExteriorCharacters );
		}

		public bool isDead()
		{
			return mState == State.Dead;
		}

		public bool isKo()
		{
			return mState == State.Ko || mState == State.Dead;
		}

		public override void addInteraction( Interaction interaction )
		{
			base.addInteraction( interaction );

			// Base bookkeeping runs first, so `mInteractions` already holds the new interaction
			// when the character starts using it.
			startInteracting( interaction );
		}

		/// <summary>
		/// Drops direct targets and switches to Interacting. Interactions that need a tracksuit or
		/// uncovered head rebuild the model. A transition-in clip plays once with a random loop
		/// queued behind it. With an entrance point, the character stands there now and moves to
		/// the anchor when the queued loop starts.
		/// </summary>
		private void startInteracting( Interaction interaction )
		{
			clearDirectTargets();

			mState                = State.Interacting;
			mNavigationPath       = null;
			mInteractionTime      = 0.0f;

			ConstructionComponent componentInteraction = interaction.getSelectable() as ConstructionComponent;
			if ( componentInteraction != null )
				mCurrentConstruction = componentInteraction.getParentConstruction();

			// Switch model so we can apply overlay on the body.
			if ( interaction.requiresTracksuit() || interaction.requiresUncoveredHead() )
				createModel();

			List<CharacterAnimation> characterAnimations = interaction.getCharacterAnimations( this );
			if ( characterAnimations != null && characterAnimations.Count > 0 )
			{
				CharacterAnimation transitionIn = interaction.getCharacterAnimationInTransition( this );
				if ( transitionIn != null )
				{
					playAnimation( transitionIn, WrapMode.Once, CharacterAnimation.PlayMode.CrossFade );
					queueAnimation( characterAnimations[Random.Range( 0, characterAnimations.Count )] );
				}
				else
					playAnimation( characterAnimations[Random.Range( 0, characterAnimations.Count )], WrapMode.Loop, CharacterAnimation.PlayMode.CrossFade );
			}

			Transform anchorPoint = interaction.getAnchorPoint();
			if ( anchorPoint != null )
			{
				Transform entrancePoint = interaction.getTransitionInPoint();
				SimpleTransform targetTransform = new SimpleTransform( anchorPoint.transform );

				if ( entrancePoint != null )
				{
					setTransform( entrancePoint.position, entrancePoint.rotation );
					mQueuedAnchorPoint = targetTransform;
				}
				else
				{
					setTransform( targetTransform.getPosition(), targetTransform.getRotation() );
					mQueuedAnchorPoint = null;
				}
			}
			else
			{
				mQueuedAnchorPoint = null;

				Selectable selectable = interaction.getSelectable();
				if ( selectable is ConstructionComponent )
				{
					// Look at component.
					lookAt( selectable.getPosition() );
					// Without an anchor, the character faces the component and stands just outside
					// it, at the component position minus its facing times the two radii added
					// together.
					setPosition( selectable.getPosition() - getDirection() * ( interaction.getSelectable().getRadius() + getRadius() ) );
				}
			}

			prioritizeSigns();
		}

		public void setTransform( Vector3 position, Quaternion rotation )
		{
			setPosition( position );
			setRotation( rotation );
		}

		public void setPosition( Vector3 position )
		{
			mObject.transform.position = position;
		}

		public override Vector3 getPosition()
		{
			return mObject.transform.position;
		}

		public void setRotation( Quaternion rotation )
		{
			mObject.transform.rotation = rotation;
		}

		public Quaternion getRotation()
		{
			return mObject.transform.rotation;
		}

		/// <summary>
		/// Ends only when each `destroy` removes its interaction from `mInteractions`.
		/// </summary>
		private void destroyInteractions()
		{
			while ( mInteractions != null && mInteractions.Count > 0 )
				mInteractions[0].destroy();
		}

		/// <summary>
		/// Once the last interaction ends and the character is conscious, it restores the normal
		/// model if needed and snaps to the exit point keeping only its yaw. It then goes idle
		/// through the out-transition, played immediately when snapped so the pose matches the new
		/// spot.
		/// </summary>
		public override void removeInteraction( Interaction interaction )
		{
			base.removeInteraction( interaction );

			if ( !anyInteractions() && !isKo() )
			{
				if ( interaction.requiresTracksuit() || interaction.requiresUncoveredHead() )
					createModel();

				Transform exitPoint = interaction.getTransitionOutPoint();
				CharacterAnimation.PlayMode animationPlayMode = CharacterAnimation.PlayMode.CrossFade;

				if ( exitPoint != null )
				{
					setTransform( exitPoint.position, Quaternion.Euler( 0.0f, exitPoint.rotation.eulerAngles.y, 0.0f ) );
					animationPlayMode = CharacterAnimation.PlayMode.Immediate;
				}

				setIdle( interaction.getCharacterAnimationOutTransition( this ), animationPlayMode );

				// Assign new machinist direct target so robot doesn't idle when there is work.
				if ( interaction is InteractionBuild )
					mAi.updateIdle( this );
			}

			prioritizeSigns();
		}

		public virtual bool needsRestoring()
		{
			return false;
		}

		public virtual Specialization getRestorerSpecialization()
		{
			return null;
		}

		public virtual ResourceType getRestoringResource()
		{
			return null;
		}

		public virtual bool restore( float amount )
		{
			return true;
		}

		public override string getName()
		{
			return mName;
		}

		public void setArmed( bool armed )
		{
			setDescriptionItem( DescriptionItem.Armed, armed );
			setStatusEnabled( StatusFlagArmed, armed );
		}

		/// <summary>
		/// Sets or clears just the given bits, leaving others untouched.
		/// </summary>
		private void setStatusEnabled( int statusFlag, bool enabled )
		{
			if ( enabled )
				mStatusFlags |= statusFlag;
			else
				mStatusFlags &= ~statusFlag;
		}

		/// <summary>
		/// Targets within about 0.32 m horizontally leave the rotation unchanged, avoiding an
		/// unstable facing from a near-zero vector.
		/// </summary>
		public void lookAt( Vector3 position )
		{
			Vector3 direction = position - getPosition();
			direction.y = 0.0f; // Disregard up.
			if ( direction.sqrMagnitude > 0.1f )
			{
				direction.Normalize();
				setRotation( Quaternion.LookRotation( direction ) );
			}
		}

		/// <summary>
		/// Only the first interaction is checked.
		/// </summary>
		public bool isWaitingForAirlock()
		{
			if ( anyInteractions() )
			{
				InteractionAirlock airlockInteraction = mInteractions[0] as InteractionAirlock;
				if ( airlockInteraction != null )
					return airlockInteraction.isWaiting();
			}

			return false;
		}

		public bool isWaitingForAirlock( Module airlock )
		{
			if ( anyInteractions() )
			{
				InteractionAirlock airlockInteraction = mInteractions[0] as InteractionAirlock;
				if ( airlockInteraction != null )
					return airlockInteraction.isWaiting() && airlockInteraction.getAirlock() == airlock;
			}

			return false;
		}

		/// <summary>
		/// A block cooldown overrides everything. Otherwise the character is free when idle with no
		/// queued clip, or while waiting at an airlock, which lets the AI redirect waiting
		/// characters.
		/// </summary>
		public virtual bool isFree()
		{
			if ( mBlockCooldown > 0.0f )
				return false;

			return mState == State.Idle && mQueuedAnimation == null || isWaitingForAirlock();
		}

		public virtual Condition getCondition()
		{
			return null;
		}

		public virtual void setCondition( ConditionType conditionType )
		{}

		/// <summary>
		/// Clears the Armed flag, drops any carried resource, and spawns a gun resource at the
		/// character's feet that is then carried.
		/// </summary>
		public void releaseWeapon()
		{
			setArmed( false );

			if ( isLoaded() )
				unloadResource( Resource.State.Idle );

			Resource resource = Resource.create( TypeList<ResourceType, ResourceTypeList>.find<Gun>(), getPosition(), getLocation() );
			loadResource( resource );
		}

		public override float getOutlineWidth()
		{
			return 0.25f;
		}

		/// <summary>
		/// Always appends, so repeated use adds duplicate entries; `getUsageCooldown` reads the
		/// first one.
		/// </summary>
		public void setUsageCooldown( ConstructionComponent component )
		{
			mUsageCooldowns.Add( new Cooldown( component.getComponentType(), component.getComponentType().getUsageCooldown() ) );
		}

		/// <summary>
		/// The last anchor point is the resource anchor; null before any model is set.
		/// </summary>
		public Transform getAnchorPoint()
		{
			if ( mAnchorPoints != null )
				return mAnchorPoints[mAnchorPoints.Length - 1].transform;
			return null;
		}

		/// <summary>
		/// Prefers the prop in slot 0 and falls back to slot 1, which may be null.
		/// </summary>
		public GameObject getProp()
		{
			if ( mProps[0] != null )
				return mProps[0];
			return mProps[1];
		}

		public Transform getParticlePoint()
		{
			if ( mParticlePoint != null )
				return mParticlePoint.transform;
			return null;
		}

		public bool isWanderTime()
		{
			return mWanderTime > DeathTime;
		}

		public void resetWanderTime()
		{
			mWanderTime = 0.0f;
		}

		/// <summary>
		/// True when some interaction is a restore-status one aimed at this character itself.
		/// </summary>
		protected bool isBeingRestored()
		{
			if ( mInteractions != null )
			{
				for ( int i = 0; i < mInteractions.Count; ++i )
				{
					Interaction interaction = mInteractions[i];
					if ( interaction.isRestoreStatusInteraction() && interaction.getSelectable() == this )
						return true;
				}
			}
			return false;
		}

		public bool isFleeing()
		{
			return mCurrentAiRule is AiRuleFleeIntruder;
		}

		public bool isFighting()
		{
			if ( mInteractions != null )
			{
				for ( int i = 0; i < mInteractions.Count; ++i )
				{
					if ( mInteractions[i] is InteractionCombat )
						return true;
				}
			}

			return false;
		}

		public override bool useExtrudedSelection()
		{
			return true;
		}

		public override void restoreModel()
		{
			if ( mModel != null )
			{
				mModel.restoreMaterialRecursive();
				mModel.restoreMeshRecursive();
			}
		}

		public Construction getCurrentConstruction()
		{
			return mCurrentConstruction;
		}

		public override Transform getSignAnchor()
		{
			if ( mSignAnchor != null )
				return mSignAnchor.transform;

			return base.getSignAnchor();
		}

		public override float getSignYOffset()
		{
			return 0.75f;
		}

		public override float getSignSize()
		{
			return 1.0f;
		}

		public override bool isCloseCameraAvailable()
		{
			return false;
		}

		/// <summary>
		/// Looks only at the first construction interaction and checks whether its module has the
		/// mine flag.
		/// </summary>
		private bool isMining()
		{
			Interaction interaction = getInteraction<InteractionConstruction>();
			if ( interaction != null )
			{
				Module module = interaction.getSelectable() as Module;
				if ( module.hasFlag( ModuleType.FlagMine ) )
					return true;
			}

			return false;
		}

		/// <summary>
		/// Interior characters, and exterior ones working a mine, count as protected.
		/// </summary>
		public bool isProtected()
		{
			return mLocation == Location.Interior || isMining();
		}

		public virtual void playFleeSound()
		{}

		/// <summary>
		/// Returns the first interaction of type T in list order, or null.
		/// </summary>
		protected Interaction getInteraction<T>()
		{
			if ( mInteractions != null)
			{
				for ( int i = 0; i < mInteractions.Count; ++i )
				{
					if ( mInteractions[i] is T )
						return mInteractions[i];
				}
			}

			return null;
		}

		protected bool hasInteraction<T>()
		{
			return getInteraction<T>() != null;
		}

		/// <summary>
		/// Calls `end` rather than `destroy` so the lists are not modified while being indexed,
		/// then empties all three registries at once.
		/// </summary>
		public static void destroyAll()
		{
			for ( int i = mCharacters.Count, l = 0; l < i; ++l )
			{
				Character character = mCharacters[l];
				character.end();
			}
			mCharacters.Clear();
			mSpecializationCharacters.Clear();
			mTypeCharacters.Clear();
		}

		public static List<Character> getSpecializationCharacters( Specialization specialization )
		{
			List<Character> characters;
			if ( mSpecializationCharacters.TryGetValue( specialization, out characters ) )
				return characters;
			return null;
		}

		public static int getArmedCount( Specialization specialization )
		{
			List<Character> characters;
			if ( mSpecializationCharacters.TryGetValue( specialization, out characters ) )
			{
				int armedCount = 0;
				for ( int i = 0; i < characters.Count; ++i )
				{
					if ( characters[i].hasStatusFlag( StatusFlagArmed ) )
						++armedCount;
				}

				return armedCount;
			}

			return 0;
		}

		/// <summary>
		/// Matches the root object only, not the model or its children.
		/// </summary>
		public static Character find( GameObject gameObject )
		{
			for ( int i = mCharacters.Count, l = 0; l < i; ++l )
			{
				Character character = mCharacters[l];
				if ( character.mObject == gameObject )
					return character;
			}

			return null;
		}

		public static Character find( int id )
		{
			for ( int i = mCharacters.Count, l = 0; l < i; ++l )
			{
				Character character = mCharacters[l];
				if ( character.getId() == id )
					return character;
			}

			return null;
		}

		/// <summary>
		/// Returns the first registered character of that specialization, or null if there is none.
		/// </summary>
		public static Character find( Specialization specialization )
		{
			List<Character> characters = null;
			if ( mSpecializationCharacters.TryGetValue( specialization, out characters ) && characters.Count > 0 )
				return characters[0];

			return null;
		}

		#region Find character by name

		/// <summary>
		/// Case-insensitive substring match, so a partial name returns the first character in
		/// registry order whose name contains it.
		/// </summary>
		public static Character find( string name )
		{
			for ( int i = mCharacters.Count, l = 0; l < i; ++l )
			{
				Character character = mCharacters[l];
				if ( character.getName().ToLower().Contains( name.ToLower() ) )
					return character;
			}
			return null;
	    }

        #endregion

		/// <summary>
		/// Every character updates each frame with the real step. Only those whose id masked with
		/// `TimeSlicingMask` equals `frameIndex` tick, and dead characters never do. The tick step
		/// is scaled by `TimeSlicingFrames`, so a character ticked once per cycle still gets the
		/// full elapsed game time. The count is read once, so characters created during the update
		/// wait until the next frame.
		/// </summary>
		public static void updateAll( float timeStep, int frameIndex )
		{
			const float gameTimeToRealTime = Definitions.TimeSlicingFrames;

			float gameTimeStep = timeStep*gameTimeToRealTime;
			int count = mCharacters.Count;
			for ( int i = 0; i < count; ++i )
			{
				Character character = mCharacters[i];
				character.update( timeStep );
			}

			for ( int i = 0; i < count; ++i )
			{
				Character character = mCharacters[i];

				if ( !character.isDead() && ( character.getId() & Definitions.TimeSlicingMask ) == frameIndex )
					character.tick( gameTimeStep );
			}

			// Queued removals run after both loops so the indexed iteration above never sees the
			// list shrink.
			int count2 = mPendingDestruction.Count;
			for ( int l = 0; l < count2; ++l )
			{
				Character character = mPendingDestruction[l];
				character.destroy();
			}
			mPendingDestruction.Clear();
		}

		/// <summary>
		/// Destroyed characters still in the list are skipped.
		/// </summary>
		public static void serializeAll( XmlNode rootNode, string name )
		{
			XmlNode node = Serialization.createNode( rootNode, name );

			int count = mCharacters.Count;
			for ( int i = 0; i < count; ++i )
			{
				Character character = mCharacters[i];
				if ( !character.isDestroyed() )
					character.serialize( node, "character" );
			}
		}

		/// <summary>
		/// Only children named "character" are read; each one's stored type picks the subclass.
		/// </summary>
		public static void deserializeAll( XmlNode node )
		{
			foreach ( XmlNode characterNode in node.ChildNodes )
			{
				if ( characterNode.Name == "character" )
					create( Serialization.deserializeType( characterNode ), characterNode );
			}
		}

		/// <summary>
		/// Matches the exact runtime type only; instances of subclasses of T are not counted.
		/// </summary>
		public static int getCountOfType<T>()
		{
			System.Type type = typeof( T );

			List<Character> characters = null;
			if ( mTypeCharacters.TryGetValue( type, out characters ) )
				return characters.Count;
			
			return 0;
		}

		public static int getHumanCount()
		{
			return getCountOfType<Colonist>() + getCountOfType<Guest>();
		}

		public static int getCountOfSpecialization( Specialization specialization )
		{
			List<Character> characters = null;
			if ( mSpecializationCharacters.TryGetValue( specialization, out characters ) )
				return characters.Count;

			return 0;
		}

		public static int getCount()
		{
			return mCharacters.Count;
		}

		/// <summary>
		/// Returns the first character that needs restoring, lists the healer's specialization as
		/// its restorer, and has no potential users counted for this healer.
		/// </summary>
		public static Character findRestoreable( Character healer )
		{
			int count = mCharacters.Count;
			for ( int i = 0; i < count; ++i )
			{
				Character character = mCharacters[i];

				if ( character.needsRestoring() && healer.getSpecialization() == character.getRestorerSpecialization() && character.getPotentialUserCount( healer ) == 0 )
					return character;
			}

			return null;
		}

		/// <summary>
		/// Each very low character counts -1, each character not low counts +1, and low ones count
		/// 0. The sum is floored at 0 and divided by the total. With 5 characters, 3 fine, 1 low
		/// and 1 very low, the result is (3 - 1) / 5 = 0.4, within 0 to 1.
		/// </summary>
		public static float calculateOverallStatus()
		{
			int count = mCharacters.Count;
			float overall = 0.0f;
			for ( int i = 0; i < count; ++i )
			{
				Character character = mCharacters[i];
				if ( character.isVeryLowStatus() )
					--overall;
				else if ( !character.isLowStatus() )
					++overall;
			}

			if ( mCharacters.Count > 0.0f )
				return Mathf.Max( 0.0f, overall ) / mCharacters.Count;

			return 0.0f;
		}

		/// <summary>
		/// Rescales every playing clip to its own base speed times the new scale, matching what
		/// `playAnimation` applies.
		/// </summary>
		public static void onTimeScaleChanged( float timeScale, bool paused )
		{
			int count = mCharacters.Count;
			for ( int i = 0; i < count; ++i )
			{
				Character character = mCharacters[i];
				if ( character.mCurrentAnimationState != null )
				{
					CharacterAnimation characterAnimation = character.mCurrentAnimation;
					character.mCurrentAnimationState.speed = characterAnimation.getSpeed()*timeScale;
				}
			}
		}

		/// <summary>
		/// Morale decay is skipped for fearless specializations; other indicators always decay.
		/// </summary>
		public static void decayAllIndicators( CharacterIndicator indicator, float amount )
		{
			int count = mCharacters.Count;
			for ( int i = 0; i < count; ++i )
			{
				Character character = mCharacters[i];
				// Check for fearless
				if ( (indicator == CharacterIndicator.Morale && character.mSpecialization.isFearless()) == false )
					character.decayIndicator( indicator, amount );
			}
		}

		/// <summary>
		/// Skips characters in a construction whose top is on and characters without a body or a
		/// visible body renderer. Walking characters get doubled bounds. It returns the first hit
		/// in registry order, not the nearest; with no hit the distance is infinity.
		/// </summary>
		public static Character selectionCast( Ray ray, out float distance )
		{
			int count = mCharacters.Count;
			for ( int i = 0; i < count; ++i )
			{
				Character character = mCharacters[i];

				// Ignore characters inside airlocks.
				if ( character.mCurrentConstruction != null && character.mCurrentConstruction.isTopOn() )
					continue;

				if ( character.mBody == null )
				{
					Debug.LogWarning( "Character has no body: " + character.getName() );
					continue;
				}

				if ( character.mBody != null )
				{
					var renderer = character.mBody.GetComponent<Renderer>();

					if ( renderer != null )
					{
						if ( renderer.isVisible )
						{
							Bounds bounds = character.getSelectionBounds();

							// Extended selection bounds while walking.
							if ( character.mState == State.Walking )
								bounds.extents = bounds.extents * 2.0f;

							if ( bounds.IntersectRay( ray, out distance ) )
								return character;
						}
					}
					else
						Debug.LogWarning( "Character: " + character.getSpecialization() + ", has no renderer, in object: " + character.mBody );
				}
			}

			distance = float.PositiveInfinity;
			return null;
		}

		public static Character findNearestCharacter( Character character )
		{
			return findNearestCharacter( character, character.getPosition() );
		}

		/// <summary>
		/// Linear scan by squared distance; returns null when no other character exists.
		/// </summary>
		public static Character findNearestCharacter( Character excludeCharacter, Vector3 position )
		{
			float minSqrDistance = float.MaxValue;
			Character nearest = null;

			foreach ( Character character in mCharacters )
			{
				if ( character != excludeCharacter )
				{
					float sqrDistance = ( position - character.getPosition() ).sqrMagnitude;
					if ( sqrDistance < minSqrDistance )
					{
						nearest = character;
						minSqrDistance = sqrDistance;
					}
				}
			}

			return nearest;
		}

		/// <summary>
		/// Moves to Exterior every character whose last recorded construction is the given one,
		/// including any loads they carry.
		/// </summary>
		public static void setExterior( Construction construction )
		{
			for ( int i = 0; i < mCharacters.Count; ++i )
			{
				if ( mCharacters[i].mCurrentConstruction == construction )
					mCharacters[i].setLocation( Location.Exterior );
			}
		}

		/// <summary>
		/// Every character whose current construction was hit loses 1.0 of health and 1.0 of
		/// condition.
		/// </summary>
		public static void onMeteorImpact( Construction construction )
		{
			for ( int i = 0; i < mCharacters.Count; ++i )
			{
				Character character = mCharacters[i];
				if ( character.mCurrentConstruction == construction )
				{
					mCharacters[i].decayIndicator( CharacterIndicator.Health, 1.0f );
					mCharacters[i].decayIndicator( CharacterIndicator.Condition, 1.0f );
				}
			}
		}

		/// <summary>
		/// Characters within 4 m (squared 16) of the impact point take the same damage.
		/// </summary>
		public static void onMeteorImpact( Vector3 position )
		{
			const float range = 4.0f;
			float rangeSquared = range * range;

			for ( int i = 0; i < mCharacters.Count; ++i )
			{
				Character character = mCharacters[i];
				if ( ( character.getPosition() - position ).sqrMagnitude < rangeSquared )
				{
					mCharacters[i].decayIndicator( CharacterIndicator.Health, 1.0f );
					mCharacters[i].decayIndicator( CharacterIndicator.Condition, 1.0f );
				}
			}
		}

		/// <summary>
		/// Interior walkers are stopped only when heading to an airlock construction; exterior
		/// walkers are all stopped.
		/// </summary>
		public static void onAlert()
		{
			int count = mCharacters.Count;
			for ( int i = 0; i < count; ++i )
			{
				Character character = mCharacters[i];

				if ( character.getLocation() == Location.Interior )
				{
					// Characters heading to stoppable constructions should stop.
					if ( character.getState() == State.Walking )
					{
						Construction construction = character.getTargetConstruction();
						if ( construction != null && construction.hasFlag( ModuleType.FlagAirlock ) )
							character.setIdle();
					}
				}
				// Stop everyone walking outside.
				else
				{
					if ( character.getState() == State.Walking )
						character.setIdle();
				}
			}
		}

		/// <summary>
		/// Applies a decay of 1 to health and condition on every registered character.
		/// </summary>
		public static void debugKillAll()
		{
			for ( int i = 0 ; i < mCharacters.Count ; ++i )
			{
				Character character = mCharacters[i];
				if ( character != null )
				{
					character.decayIndicator( CharacterIndicator.Health, 1 );
					character.decayIndicator( CharacterIndicator.Condition, 1 );
				}
			}
		}
	}
}
