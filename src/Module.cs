/*
 * Represents one colony building: it builds its model from a ModuleType and a size index, and it
 * simulates power, water, oxygen, storage, mining and anti-meteor laser behaviour. A new module
 * runs init and an existing one runs deserialize. Either path then runs postInit, which builds the
 * model, registers the module and sets its repair radius. onPlaced follows, and onBuilt runs once
 * construction finishes; it enables navigation nodes, indicators and the per-type count. tick
 * refreshes simulation values, descriptions and sounds, while update drives storage flow, mining,
 * lights and moving parts. All instances share static lists of modules, per-category modules and
 * pending video screens; destroy takes a module out of them and clear empties them.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;
using System.Reflection;

namespace Planetbase
{
    public class Module : Construction
    {
        /// <summary>
        /// Groups used to keep short per-category module lists for the static finders. Count is
        /// both the array length for mModuleCategories and the value getCategory returns for a
        /// module that fits no group, so such modules are never registered in any category list.
        /// </summary>
        public enum Category
        {
            Airlock,
            Mine,
            Storage,
            PowerStorage,
            WaterStorage,
            Count
        }

        /// <summary>
        /// The 0.25 value is also reused as a general offset elsewhere in this class: the
        /// blinking-light inset and height, the amplitude of the water generation wave, and hole
        /// offsets in removeGeometry.
        /// </summary>
        public const float		CrossLayoutCenterSpacing    = 0.25f;
		public const float		CrossLayoutEdgeSpacing      = 1.0f;
		/// <summary>
		/// Height of the walkable floor above the module origin; getFloorPosition, the interior
		/// navigation nodes and the idle positions are all lifted by this amount.
		/// </summary>
		public const float		FloorHeight                 = 0.2f;
		public const float		FoundationSize              = 2.0f;
		/// <summary>
		/// Multiplier on the module radius. It sets the terrain flatten radius, the base node of a
		/// mine, the ore drop points and the ring of placement probes in canPlaceModule. For radius
		/// 5 it reaches 7.5 units from the centre.
		/// </summary>
		public const float		FlattenSize                 = 1.5f;
		/// <summary>
		/// Minimum gap required between this module's outer edge and the edge of any other
		/// construction found by the sphere cast in canPlaceModule; the cast radius is also widened
		/// by it.
		/// </summary>
		protected const float	MinSeparation               = 9.0f;

        /// <summary>
        /// Module diameters indexed by mSizeIndex; getRadius halves the entry, so index 2 (12.5)
        /// gives a radius of 6.25. A size index outside 0..4 would index past the array.
        /// </summary>
        public static readonly float[]  ValidSizes        = { 7.5f, 10.0f, 12.5f, 15.0f, 17.5f };

        /// <summary>
        /// Index into ValidSizes and into the per-size tables of ModuleType (BaseCosts, component
        /// types, resource positions, interception chances).
        /// </summary>
        private int                     mSizeIndex;
        private ModuleType              mModuleType;
        private List<NavigationNode>    mNavigationNodes;
        /// <summary>
        /// Cached result of calculateCurrentPowerGeneration. updatePowerGeneration only changes it
        /// when the freshly computed value differs, so grid rebalancing and animation changes
        /// happen only on real changes.
        /// </summary>
        private int                     mCurrentPowerGeneration;
        private int                     mCurrentWaterGeneration;
        /// <summary>
        /// Hysteresis flag shared by rotateObject and updateTurnSound: rotateObject sets it when
        /// the mobile part starts or stops turning, and updateTurnSound starts or ends the turn
        /// sounds from it.
        /// </summary>
        private bool                    mRotating                       = false;
        /// <summary>
        /// Parent object for the preview lines drawn by showLinkableModules; it is replaced on each
        /// call and destroyed once the module is placed.
        /// </summary>
        private GameObject              mLinkableModuleLines;
        private ResourceStorage         mResourceStorage;
        /// <summary>
        /// Audio handles start as AudioSlot.InvalidId, which the sound update methods use to tell
        /// "not playing" from a live loop; each is reset to InvalidId after its sound is stopped.
        /// </summary>
        private int                     mLaserSoundId                   = AudioSlot.InvalidId;
        private int                     mAmbientSoundId                 = AudioSlot.InvalidId;
        private int                     mTurnSoundId                    = AudioSlot.InvalidId;
        private int                     mReleaseSoundId                 = AudioSlot.InvalidId;
        /// <summary>
        /// Lazily created set of four red lights, present only while the module has targeters; null
        /// otherwise.
        /// </summary>
        private BlinkingLight[]         mBlinkingLights;
        /// <summary>
        /// Rotation of the mobile part read from a save. deserialize only stores it, because the
        /// mobile object does not exist until createModels runs, and postInit applies it
        /// afterwards.
        /// </summary>
        private Quaternion              mMobileRotation;
        /// <summary>
        /// Meteor currently tracked by the laser turret. findLaser skips turrets whose target is
        /// set, so each turret handles at most one meteor at a time.
        /// </summary>
        private GameObject              mTargetMeteor                   = null;
        private LineRenderer            mLaserLine                      = null;
        private GameObject              mModuleCamera                   = null;

        /// <summary>
        /// Each indicator is created by createIndicators only when the module type needs it and
        /// stays null otherwise, so every use is guarded by a null check.
        /// </summary>
        private Indicator               mProductionProgressIndicator;
        private Indicator               mPowerStorageIndicator;
        private Indicator               mWaterStorageIndicator;
        private Indicator               mResourceStorageIndicator;
        private Indicator               mRadioInterceptionChanceIndicator;
        private Indicator               mDisasterInterceptionChanceIndicator;
        private Indicator               mLaserChargeIndicator;
        private SoundDefinition         mAmbientSound;
        private Animation               mAnimation;
        /// <summary>
        /// Clip names captured in createModels in enumeration order; setOperatorComponent plays
        /// entry 0 when an operator is gained and entry 1 when it is lost.
        /// </summary>
        private string[]                mAnimationNames;
        /// <summary>
        /// World positions and rotations of the model's AnchorPoint objects recorded in onPlaced.
        /// When present, components snap to the nearest one instead of being freely placed.
        /// </summary>
        private SimpleTransform[]       mComponentLocations;
        private float                   mHeight;
        /// <summary>
        /// Radius used for repair work. It is normally the module radius plus 1, but for exterior
        /// modules with a DomeStatic mesh it is widened to that mesh's half-width plus 1.
        /// </summary>
        private float                   mRepairRadius;

        /// <summary>
        /// Registry of every module that has passed postInit, whether placed or built; the static
        /// finders and totals scan it, and destroy removes the entry.
        /// </summary>
        private static List<Module>     mModules                        = new List<Module>();
        /// <summary>
        /// One list per Category, each created the first time a module of that category registers.
        /// Entries stay null until then, so readers such as getCategoryModules can return null.
        /// </summary>
        private static List<Module>[]   mModuleCategories               = new List<Module>[ (int) Category.Count ];
        /// <summary>
        /// Video screen objects waiting for checkPendingVideoScreens to put the colony name on
        /// them; postInit adds to it and checkPendingVideoScreens empties it.
        /// </summary>
        private static List<GameObject> mPendingVideoScreens            = new List<GameObject>();

        /// <summary>
        /// Creates a brand-new module. init must run before postInit because postInit builds the
        /// model and category from the module type and size index that init stores.
        /// </summary>
        public static Module create( Vector3 position, int sizeIndex, ModuleType moduleType )
        {
            Module module = new Module();
            module.init( position, sizeIndex, moduleType );
            module.postInit();

            return module;
        }

        /// <summary>
        /// Restores a module from a save node. deserialize sets the type, size and indicator values
        /// first, so postInit can build the model. onPlaced always runs, and onBuilt runs after it
        /// only when the saved state was Built, matching the order a live module goes through.
        /// </summary>
        public static Module create( XmlNode node )
        {
            Module module = new Module();
            module.deserialize( node );
            module.postInit();
            if ( module.mState == BuildableState.Built )
            {
                module.onPlaced();
                module.onBuilt();
            }
            else
            {
                module.onPlaced();
            }

            return module;
        }

        /// <summary>
        /// Sets up a fresh module at a ground position with a random heading. It also creates the
        /// indicators this type needs and starts the storage and charge values at zero.
        /// </summary>
        public void init( Vector3 position, int sizeIndex, ModuleType moduleType )
        {
            base.init();

            // Modules are always set at ground level; any height passed in is discarded.
            position.y       = 0.0f;
            mObject.transform.position = position;
            mObject.name     = "Module" + mId;

            mModuleType      = moduleType;
            mSizeIndex       = sizeIndex;

            // Random yaw between 0 and 360 degrees. The interior navigation ring in addCircleNodes
            // is offset by this same angle so the nodes line up with the model.
            mObject.transform.localRotation = Quaternion.Euler( 0.0f, UnityEngine.Random.Range( 0.0f, 360.0f ), 0.0f );

            mSizeIndex  = sizeIndex;
            createIndicators();

            // Exterior modules hold no air, so their oxygen indicator is marked invalid rather
            // than zero.
            mOxygenIndicator.setValue( getLocation() == Location.Exterior ? Indicator.InvalidValue : 0.0f );
            
            // Capacity is checked at the module's real size factor here, while createIndicators
            // checks at factor 1.0 to decide whether the indicator exists at all.
            if ( mModuleType.getWaterStorageCapacity( getSizeFactor() ) > 0 )
            {
                mWaterStorageIndicator.setValue( 0.0f );
            }

            if ( hasFlag( ModuleType.FlagAntiMeteorLaser ) )
            {
                mLaserChargeIndicator.setValue( 0.0f );
            }

            if ( mModuleType.getPowerStorageCapacity( getSizeFactor() ) > 0.0f )
            {
                mPowerStorageIndicator.setValue( 0.0f );
            }
        }

        /// <summary>
        /// Second stage of setup shared by both create paths. It builds the model, primes
        /// generation and the scan pose, applies any saved mobile rotation and registers the
        /// module. The registration covers its category list, the pending video screen list and
        /// mModules.
        /// </summary>
        protected override void postInit()
        {
            base.postInit();

            createModels( mModuleType );

            mObject.name = "Module " + mId + " (" + mModuleType.getName() + ")";

            // Called before onBuilt, so for an unbuilt module updatePowerGeneration changes
            // nothing and updateWaterGeneration sets water generation to 0.
            updatePowerGeneration();
            updateWaterGeneration();
            updateScanAnimation( 0.0f );
            
            mAmbientSound = SoundList.getInstance().getModuleSound( mModuleType, ModuleAction.Ambient );

            // The saved rotation can only be applied now, since mObjectMobile is found by
            // createModels.
            if ( mObjectMobile != null )
            {
                mObjectMobile.transform.localRotation = mMobileRotation;
            }

            // A module lands in at most one category list; modules whose category is Count are
            // kept only in mModules.
            Category category = getCategory();
            if ( category != Category.Count )
            {
                if ( mModuleCategories[ (int) category ] == null )
                {
                    mModuleCategories[ (int) category ] = new List<Module>();
                }

                mModuleCategories[ (int) category ].Add( this );
            }

            // If model has a video screen marked, add it to the list for video screens to be initialized
            GameObject videoScreen = mModel.findTaggedObject( "VideoScreen" );
            if ( videoScreen != null )
            {
                mPendingVideoScreens.Add( videoScreen );
            }

            mModules.Add( this );

            // Repair radius
            mRepairRadius = getRadius() + 1.0f;
            // Increase radius to fit dome if module is outside
            if ( getLocation() == Location.Exterior )
            {
                // For exterior modules, the x half-extent of the DomeStatic mesh replaces the
                // module radius in the repair radius. For example, a half-width of 8 gives a
                // repair radius of 9.
                GameObject domeStatic = mModel.findTaggedObject( "DomeStatic" );
                if ( domeStatic != null )
                {
                    float radius = domeStatic.GetComponentInChildren<MeshFilter>().mesh.bounds.extents.x;
                    mRepairRadius = radius + 1.0f;
                }
            }
        }

        /// <summary>
        /// Writes the module type class name, size index, optional mobile rotation, resource
        /// storage and the value of each existing indicator. deserialize reads the same keys back.
        /// </summary>
        public override void serialize( XmlNode parent, string name )
        {
            base.serialize( parent, name );

            // Relies on base.serialize having just appended this module's node as the parent's
            // last child, so the extra values go into that node.
            XmlNode moduleNode = parent.LastChild;

            Serialization.serializeString( moduleNode, "module-type", mModuleType.GetType().Name );
            Serialization.serializeFloat( moduleNode, "size-index", mSizeIndex );

            if ( mObjectMobile != null )
            {
                Serialization.serializeQuaternion( moduleNode, "mobile-rotation", mObjectMobile.transform.localRotation );
            }

            if ( mResourceStorage != null )
            {
                mResourceStorage.serialize( moduleNode, "resource-storage" );
            }

            if ( mProductionProgressIndicator != null )
            {
                Serialization.serializeFloat( moduleNode, "production-progress", mProductionProgressIndicator.getValue() );
            }

            if ( mPowerStorageIndicator != null )
            {
                Serialization.serializeFloat( moduleNode, "power-storage", mPowerStorageIndicator.getValue() );
            }

            if ( mWaterStorageIndicator != null )
            {
                Serialization.serializeFloat( moduleNode, "water-storage", mWaterStorageIndicator.getValue() );
            }

            if ( mLaserChargeIndicator != null )
            {
                Serialization.serializeFloat( moduleNode, "laser-charge", mLaserChargeIndicator.getValue() );
            }
        }

        /// <summary>
        /// Reads type and size first because createIndicators depends on both. Indicator values are
        /// restored only for indicators that exist for this type. For an existing indicator the
        /// matching key is expected in the node.
        /// </summary>
        public override void deserialize( XmlNode node )
        {
            base.deserialize( node );

            mSizeIndex = Serialization.deserializeInt( node[ "size-index" ] );
            mModuleType = TypeList<ModuleType, ModuleTypeList>.find( Serialization.deserializeString( node[ "module-type" ] ) );

            // Must come after mModuleType and mSizeIndex are read, and before any indicator value
            // is restored below, because the indicators are null until this call.
            createIndicators();

            // Only dome modules have mobile objects
            XmlNode mobileRotationNode = node[ "mobile-rotation" ];
            // Only stored here; postInit applies it to the mobile object once the model exists.
            if ( mobileRotationNode != null )
            {
                mMobileRotation = Serialization.deserializeQuaternion( mobileRotationNode );
            }

            XmlNode resourceStorageNode = node[ "resource-storage" ];
            // The storage object is rebuilt from the save only when the node has it. For built
            // storage modules without one, onBuilt creates an empty storage.
            if ( resourceStorageNode != null )
            {
                mResourceStorage = new ResourceStorage();
                mResourceStorage.deserialize( resourceStorageNode );
            }

            // Each saved indicator value is restored only if that indicator was created for this
            // module type.
            if ( mProductionProgressIndicator != null )
            {
                mProductionProgressIndicator.setValue( Serialization.deserializeFloat( node[ "production-progress" ] ) );
            }

            if ( mPowerStorageIndicator != null )
            {
                mPowerStorageIndicator.setValue( Serialization.deserializeFloat( node[ "power-storage" ] ) );
            }

            if ( mLaserChargeIndicator != null )
            {
                mLaserChargeIndicator.setValue( Serialization.deserializeFloat( node[ "laser-charge" ] ) );
            }

            if ( mWaterStorageIndicator != null )
            {
                mWaterStorageIndicator.setValue( Serialization.deserializeFloat( node[ "water-storage" ] ) );
            }
        }

        /// <summary>
        /// Runs the step-based behaviour after the base update: storage flow, mining progress,
        /// lights, moving parts and the laser. updateNacelle and updatePanels set mRotating, which
        /// updateTurnSound then reads.
        /// </summary>
        public override void update( float timeStep, long frameIndex )
        {
            base.update( timeStep, frameIndex );

            updateMining( timeStep );
            updatePowerStorage( timeStep );
            updateWaterStorage( timeStep );
            updateBlinkingLights( timeStep );
            updateNacelle( timeStep );
            updatePanels( timeStep );
            updateScanAnimation( timeStep );
            updateTurnSound();
            updateLaser( timeStep );

        }

        /// <summary>
        /// Copies the colony-wide interception chances into this module's indicators. The radio
        /// indicator is written only when the type has a radio chance, the same test that creates
        /// it in createIndicators.
        /// </summary>
        public void updateInterceptionIndicators()
        {
            if ( mModuleType.getRadioInterceptionChance( mSizeIndex ) > 0.0f )
            {
                mRadioInterceptionChanceIndicator.setValue( VisitorEventManager.getInstance().getRadioInterceptionChance() );
            }

            if ( mDisasterInterceptionChanceIndicator != null )
            {
                mDisasterInterceptionChanceIndicator.setValue( Colony.getInstance().getDisasterInterceptionChance() );
            }
        }

        /// <summary>
        /// Simulation step that refreshes condition decay, the unoperated warning, power and water
        /// generation, effects, descriptions, sounds and indicators.
        /// </summary>
        public override void tick( float timeStep )
        {
            base.tick( timeStep );

            // Condition decays only once the module is built, its type defines a decay time and it
            // has been built longer than the grace period. With a decay time of 200, a step of 1
            // lowers condition by 1/200.
            if ( isBuilt() && mModuleType.getConditionDecayTime( mSizeIndex ) > 0.0f && mTimeBuilt > GameplayConstants.ConditionDecayGracePeriod )
            {
                if ( mEnabled && !anyInteractions() )
                {
                    // Consumers (negative max generation) always decay when idle, but generators
                    // decay only while actually producing, so a stalled generator keeps its
                    // condition.
                    if ( getMaxPowerGeneration() < 0 || mCurrentPowerGeneration > 0 )
                    {
                        mConditionIndicator.decrease( timeStep / mModuleType.getConditionDecayTime( mSizeIndex ) );
                    }
                }
            }

            // Keeps the Unoperated description item in sync with whether a remote operator is
            // assigned; the contains checks prevent adding it twice or removing it when absent.
            if ( hasFlag( ModuleType.FlagRemotelyOperated ) && isBuilt() )
            {
                if ( mOperatorComponent == null && !mDescriptionItems.contains( DescriptionItem.Unoperated ) )
                {
                    mDescriptionItems.add( DescriptionItem.Unoperated );
                }
                else if ( mOperatorComponent != null && mDescriptionItems.contains( DescriptionItem.Unoperated ) )
                {
                    mDescriptionItems.remove( DescriptionItem.Unoperated );
                }
            }

            updatePowerGeneration();
            updateWaterGeneration();
            updateGaugeEffect();
            updateTankEffect();
            updateOxygenDescription();
            updateAmbientSound();
            updateInterceptionIndicators();
            updateReleaseSound();

            // The storage indicator shows the ratio reported by the resource storage rather than a
            // slot count.
            if ( mResourceStorage != null )
            {
                mResourceStorageIndicator.setValue( mResourceStorage.getSpaceRatio() );
            }
        }

        /// <summary>
        /// Nominal output for this type and size on the current planet's light and atmosphere,
        /// before wind, daylight, condition and rounding are applied; a negative value marks a
        /// consumer.
        /// </summary>
        public override int getMaxPowerGeneration()
        {
            if ( mModuleType != null )
            {
                Planet planet = PlanetManager.getCurrentPlanet();
                return mModuleType.getPowerGeneration( getSizeFactor(), planet.getLightAmount(), planet.getAtmosphereDensity() );
            }

            return 0;
        }

        public override int getPowerGeneration()
        {
            return mCurrentPowerGeneration;
        }

        public override int getMaxUsers()
        {
            return mModuleType.getMaxUsers();
        }

        /// <summary>
        /// True only for modules still waiting to be built (state Placed) that were flagged high
        /// priority.
        /// </summary>
        public override bool isHighPriorityConstruction()
        {
            return mState == BuildableState.Placed && mHighPriority;
        }

        /// <summary>
        /// Computes actual output. Generators scale the nominal value by wind and light and are
        /// halved at low condition or zeroed at extremely low condition. The result is then rounded
        /// to the nearest thousand. Consumers add component generation instead. An unbuilt or
        /// disabled module returns 0.
        /// </summary>
        private int calculateCurrentPowerGeneration()
        {
            if ( isBuilt() && isEnabled() )
            {
                int powerGeneration = getMaxPowerGeneration();
                if ( powerGeneration > 0 )
                {
                    // Wind and light both scale the value when both flags are set. For example,
                    // 6000 at wind 0.4 gives 2400.
                    if ( hasFlag( ModuleType.FlagNeedsWind ) )
                    {
                        powerGeneration = Mathf.RoundToInt( EnvironmentManager.getInstance().getWindIndicator().getValue() * powerGeneration );
                    }

                    if ( hasFlag( ModuleType.FlagNeedsLight ) )
                    {
                        powerGeneration = Mathf.RoundToInt( EnvironmentManager.getInstance().getLightAmount() * powerGeneration );
                    }
                    
                    // Extremely low condition is tested first so it wins over the halving.
                    // Continuing the example, low condition turns 2400 into 1200.
                    if ( mConditionIndicator.isExtremelyLow() )
                    {
                        powerGeneration = 0;
                    }
                    else if ( mConditionIndicator.isLow() )
                    {
                        powerGeneration /= 2;
                    }

                    // Integer rounding to the nearest thousand: 1200 becomes 1700 / 1000 * 1000 =
                    // 1000, and 2500 becomes 3000.
                    powerGeneration = ( powerGeneration + 500 ) / 1000 * 1000;
                }
                else
                {
                    // For consumers the components' generation is added to the negative base, so
                    // components that produce power reduce the module's net draw.
                    powerGeneration += getComponentPowerGeneration();
                }

                return powerGeneration;
            }

            return 0;
        }

        /// <summary>
        /// Animated wind generators turn proportionally to the current wind value, so zero wind
        /// stops the animation.
        /// </summary>
        public override float getAnimationSpeed()
        {
            if ( mModuleType.hasFlag( ModuleType.FlagNeedsWind ) )
            {
                return base.getAnimationSpeed() * EnvironmentManager.getInstance().getWindIndicator().getValue();
            }
            else
            {
                return base.getAnimationSpeed();
            }
        }

        /// <summary>
        /// Recalculates output and, only when it changed, updates the loop animation, asks the grid
        /// to rebalance and refreshes the power description. An unbuilt module keeps its previous
        /// value.
        /// </summary>
        public void updatePowerGeneration()
        {
            if ( isBuilt() )
            {
                int currentPowerGeneration = calculateCurrentPowerGeneration();
                if ( currentPowerGeneration != mCurrentPowerGeneration )
                {
                    mCurrentPowerGeneration = currentPowerGeneration;

                    if ( hasFlag( ModuleType.FlagAnimated ) )
                    {
                        playDefaultAnimation( currentPowerGeneration > 0, WrapMode.Loop );
                    }

                    if ( mGrid != null )
                    {
                        mGrid.requestCalculateBalance();
                    }

                    updatePowerDescription();
                }
            }
        }

        /// <summary>
        /// Sets current water output every call and refreshes its description. Unbuilt, disabled or
        /// extremely damaged modules produce 0, and a negative or zero maximum is used unchanged.
        /// </summary>
        public void updateWaterGeneration()
        {
            int maxWaterGeneration = getMaxWaterGeneration();
            if ( isBuilt() && isEnabled() && !isExtremelyDamaged() )
            {
                if ( maxWaterGeneration > 0 )
                {
                    // Positive output follows a slow sine wave over build time between half and
                    // full maximum. With a maximum of 1000, sin = 1 gives 1000 + (int)(250 * 0) =
                    // 1000, and sin = -1 gives 1000 + (int)(250 * -2) = 500. One full cycle takes
                    // about 628 units of mTimeBuilt.
                    mCurrentWaterGeneration = maxWaterGeneration + (int) (maxWaterGeneration * CrossLayoutCenterSpacing * (Math.Sin( mTimeBuilt * (float) 0.01 ) - 1.0));
                }
                else
                {
                    mCurrentWaterGeneration = maxWaterGeneration;
                }
            }
            else
            {
                mCurrentWaterGeneration = 0;
            }
            updateWaterDescription();
        }

        /// <summary>
        /// Only the module the grid has chosen as power collector moves power in or out of storage.
        /// A surplus charges its indicator and a deficit drains it. When increase or decrease
        /// returns true the balance is recalculated.
        /// </summary>
        private void updatePowerStorage( float timeStep )
        {
            if ( isBuilt() && mGrid != null )
            {
                float powerStorageCapacity = getPowerStorageCapacity();
                // Storage modules that are not the collector skip this step, even though they
                // still count towards the colony totals.
                if ( powerStorageCapacity > 0.0f && mGrid.getCollector( GridResource.Power ) == this )
                {
                    float balance = mGrid.getBalance( GridResource.Power );
                    if ( balance > 0.0f )
                    {
                        // The surplus is scaled by the step length, so a balance of 500 over a
                        // step of 0.1 adds 50.
                        if ( mPowerStorageIndicator.increase( balance * timeStep ) )
                        {
                            mGrid.calculateBalance();
                        }
                    }
                    else
                    {
                        // Colony-wide fill before and after the drain, as whole percentages. For
                        // example, 19 stored out of 100 capacity gives 19.
                        int maxStorageCapacity = getOverallPowerStorageCapacity();
                        int previousAmount     = 100 * getOverallPowerStorage() / maxStorageCapacity;
                        if ( mPowerStorageIndicator.decrease( -balance * timeStep ) )
                        {
                            mGrid.calculateBalance();
                        }
                        int newAmount = 100 * getOverallPowerStorage() / maxStorageCapacity;
    
                        // Add power storage status messages here
                        if ( previousAmount >= 20 && newAmount < 20 )
                        {
                            // A warning is logged once when the fill crosses below 20%, and an
                            // important message when it crosses below 10%. The else means a single
                            // step falling from 25% to 5% logs only the low-storage message.
                            MessageLog.getInstance().addMessage( new Message( StringList.get( "message_low_power_storage" ), ResourceList.StaticIcons.PowerStorage, Message.FlagWarning ) );
                        }
                        else if ( previousAmount >=10 && newAmount < 10 )
                        {
                            MessageLog.getInstance().addMessage( new Message( StringList.get( "message_critical_power_storage" ), ResourceList.StaticIcons.PowerStorage, Message.FlagImportant ) );
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Water counterpart of updatePowerStorage: only the grid's water collector charges its
        /// tank from a surplus or drains it for a deficit, and logs low and critical messages when
        /// the colony fill crosses 20% and 10%.
        /// </summary>
        private void updateWaterStorage( float timeStep )
        {
            if ( isBuilt() && mGrid != null )
            {
                float waterStorageCapacity = getWaterStorageCapacity();
                if ( waterStorageCapacity > 0.0f && mGrid != null && mGrid.getCollector( GridResource.Water ) == this )
                {
                    float balance = mGrid.getBalance( GridResource.Water );
                    if ( balance > 0.0f )
                    {
                        if ( mWaterStorageIndicator.increase( balance * timeStep ) )
                        {
                            mGrid.calculateBalance();
                        }
                    }
                    else
                    {
                        int maxStorageCapacity  = getOverallWaterStorageCapacity();
                        int previousAmount      = 100 * getOverallWaterStorage() / maxStorageCapacity;
                        if ( mWaterStorageIndicator.decrease( -balance * timeStep ) )
                        {
                            mGrid.calculateBalance();
                        }

                        int newAmount = 100 * getOverallWaterStorage() / maxStorageCapacity;

                        // Add water storage status messages here
                        if ( previousAmount >= 20 && newAmount < 20 )
                        {
                            MessageLog.getInstance().addMessage( new Message( StringList.get( "message_low_water_storage" ), ResourceList.StaticIcons.Water, Message.FlagWarning ) );
                        }
                        else if ( previousAmount >=10 && newAmount < 10 )
                        {
                            MessageLog.getInstance().addMessage( new Message( StringList.get( "message_critical_water_storage" ), ResourceList.StaticIcons.Water, Message.FlagImportant ) );
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Shows warning lights while something targets an operational module of this type. The
        /// lights are built on first need, stepped every update and destroyed once no one targets
        /// the module.
        /// </summary>
        private void updateBlinkingLights( float timeStep )
        {
            if ( hasFlag( ModuleType.FlagBlinkingLights ) && isOperational() )
            {
                if ( anyTargeters() )
                {
                    if ( mBlinkingLights == null )
                    {
                        // Four red lights sit 0.25 inside the module edge at 0.25 height, one each
                        // at +x, -x, +z and -z. For radius 5 they sit 4.75 from the centre.
                        mBlinkingLights         = new BlinkingLight[ 4 ];
                        float offsetDistance    = getRadius() - CrossLayoutCenterSpacing;
                        float height            = CrossLayoutCenterSpacing;
                        mBlinkingLights[ 0 ]    = new BlinkingLight( new Vector3(  offsetDistance, height, 0.0f ), Color.red, mObject );
                        mBlinkingLights[ 1 ]    = new BlinkingLight( new Vector3( -offsetDistance, height, 0.0f ), Color.red, mObject );
                        mBlinkingLights[ 2 ]    = new BlinkingLight( new Vector3( 0.0f, height,  offsetDistance ), Color.red, mObject );
                        mBlinkingLights[ 3 ]    = new BlinkingLight( new Vector3( 0.0f, height, -offsetDistance ), Color.red, mObject );
                    }

                    for ( int i = 0; i < mBlinkingLights.Length; ++i )
                    {
                        mBlinkingLights[ i ].update( timeStep );
                    }
                }
                else if ( mBlinkingLights != null )
                {
                    // Lights are torn down and the array nulled so the next targeting recreates
                    // them.
                    for ( int i = 0; i < mBlinkingLights.Length; ++i )
                    {
                        mBlinkingLights[ i ].destroy();
                    }

                    mBlinkingLights = null;
                }
            }
        }

        /// <summary>
        /// Turns a wind generator's mobile part towards the wind through rotateObject, which also
        /// drives mRotating and so the turn sounds.
        /// </summary>
        private void updateNacelle( float timeStep )
        {
            // Rotate nacelle by wind direction if exists
            if ( hasFlag( ModuleType.FlagNeedsWind ) && mObjectMobile != null && isOperational() && !isExtremelyDamaged() )
            {
                Vector3 windDirection = EnvironmentManager.getInstance().getWindDirection();
                // Turning is skipped when the wind ratio is 0.1 or lower, so the nacelle holds its
                // heading in calm air.
                if ( EnvironmentManager.getInstance().getWindIndicator().getRatio() > 0.1f )
                {
                    rotateObject( mObjectMobile, windDirection, timeStep );
                }
            }
        }

        /// <summary>
        /// During daytime, solar panels of an operational, not extremely damaged module are turned
        /// towards the sun on the horizontal plane.
        /// </summary>
        private void updatePanels( float timeStep )
        {
            // Rotate panels towards sun
            if ( hasFlag( ModuleType.FlagNeedsLight ) && mObjectMobile != null && isOperational() )
            {
                EnvironmentManager environmentManager = EnvironmentManager.getInstance();
                if ( environmentManager.isDay() && !isExtremelyDamaged() )
                {
                    // The reversed sun direction has its height removed and is normalized, so only
                    // the heading is tracked.
                    Vector3 upDirection = -environmentManager.getSunDirection();
                    upDirection.y       = 0.0f;
                    upDirection.Normalize();

                    rotateObject( mObjectMobile, upDirection, timeStep );
                }
            }
        }

        /// <summary>
        /// Slowly spins the mobile part of scanning modules while they are operational and
        /// operated. postInit calls it with a zero step only to set the pose.
        /// </summary>
        private void updateScanAnimation( float timeStep )
        {
            if ( hasFlag( ModuleType.FlagScanAnimation ) && mObjectMobile != null )
            {
                bool animate = isOperational() && !isUnoperated();
                if ( animate )
                {
                    // Spinning pauses while a model animation is playing, so the two do not fight.
                    // The rate is 4 degrees per unit of timeStep.
                    if ( mAnimation == null || !mAnimation.isPlaying )
                    {
                        mObjectMobile.transform.Rotate( 0.0f, 4.0f * timeStep, 0.0f );
                    }
                }

                if ( mObjectMobile.transform.childCount > 0 )
                {
                    GameObject gameObject = mObjectMobile.transform.GetChild( 0 ).gameObject;
                    if ( gameObject.CompareTag( "DomeMobile" ) )
                    {
                        float x = gameObject.transform.localRotation.x;
                        if ( Mathf.Abs( x + 35.0f ) > 1.0f )
                        {
                            gameObject.transform.localRotation = Quaternion.Euler( -35.0f, 0.0f, 0.0f );
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Keeps the looping ambient sound alive while the module is near the camera and working;
        /// otherwise the loop is faded out and its handle reset so it can restart later.
        /// </summary>
        public void updateAmbientSound()
        {
            if ( mAmbientSound != null )
            {
                bool inRange = CameraManager.getInstance().isSoundInRange( mAmbientSound, getPosition() );
                // Generators count as working only while producing; consumers, with a maximum of 0
                // or less, count as working whenever operational.
                if ( inRange && isOperational() && (getMaxPowerGeneration() <= 0 || getPowerGeneration() > 0) )
                {
                    if ( mAmbientSoundId == AudioSlot.InvalidId )
                    {
                        mAmbientSoundId = AudioPlayer.getInstance().playLoop( mAmbientSound, this );
                    }
                }
                else if ( mAmbientSoundId != AudioSlot.InvalidId )
                {
                    AudioPlayer.getInstance().fadeSound( mAmbientSoundId );
                    mAmbientSoundId = AudioSlot.InvalidId;
                }
            }
        }

        /// <summary>
        /// Plays a one-shot start sound and a turning loop when mRotating becomes true. When
        /// rotation stops it stops the loop, plays the end sound and resets the handle.
        /// </summary>
        public void updateTurnSound()
        {
            if ( mRotating )
            {
                if ( mTurnSoundId == AudioSlot.InvalidId )
                {
                    SoundDefinition turnLoop    = SoundList.getInstance().getModuleSound( mModuleType, ModuleAction.TurnLoop );
                    SoundDefinition turnStart   = SoundList.getInstance().getModuleSound( mModuleType, ModuleAction.TurnStart );

                    AudioPlayer.getInstance().play( turnStart, this );
                    mTurnSoundId = AudioPlayer.getInstance().playLoop( turnLoop, this );
                }
            }
            else if ( mTurnSoundId != AudioSlot.InvalidId )
            {
                AudioPlayer.getInstance().stopSound( mTurnSoundId );

                SoundDefinition turnEnd = SoundList.getInstance().getModuleSound( mModuleType, ModuleAction.TurnEnd );
                AudioPlayer.getInstance().play( turnEnd, this );

                mTurnSoundId = AudioSlot.InvalidId;
            }
        }

        /// <summary>
        /// Plays a release loop while this module is the grid's collector for power or water and
        /// that balance is negative, meaning storage is being drawn down.
        /// </summary>
        public void updateReleaseSound()
        {
            if ( mGrid != null )
            {
                if ( (mGrid.getCollector( GridResource.Power ) == this && mGrid.getBalance( GridResource.Power ) < 0) ||
                     (mGrid.getCollector( GridResource.Water ) == this && mGrid.getBalance( GridResource.Water ) < 0) )
                {
                    if ( mReleaseSoundId == AudioSlot.InvalidId )
                    {
                        SoundDefinition releaseLoop = SoundList.getInstance().getModuleSound( mModuleType, ModuleAction.Release );
                        mReleaseSoundId = AudioPlayer.getInstance().playLoop( releaseLoop, this );
                    }
                }
                else if ( mReleaseSoundId != AudioSlot.InvalidId )
                {
                    AudioPlayer.getInstance().stopSound( mReleaseSoundId );
                    mReleaseSoundId = AudioSlot.InvalidId;
                }
            }
        }

        /// <summary>
        /// Drives the anti-meteor turret. Without a target it removes any beam, recharges and eases
        /// the head back towards a resting pose. With a target it aims, starts the beam once
        /// aligned, damages the meteor and drains charge, releasing the target when the charge is
        /// used up.
        /// </summary>
        public void updateLaser( float timeStep )
        {
            if ( hasFlag( ModuleType.FlagAntiMeteorLaser ) && isBuilt() )
            {
                // The mobile part pivots horizontally and its first child is the tilting head, so
                // a laser model must have a mobile part with at least one child.
                GameObject lInclinator  = mObjectMobile;
                GameObject lTurretHead  = mObjectMobile.transform.GetChild( 0 ).gameObject;

                // Any beam and its looping sound left from a previous target are removed first.
                if ( mTargetMeteor == null )
                {

                    if ( mLaserLine != null )
                    {
                        GameObject.Destroy( mLaserLine );
                        AudioPlayer.getInstance().stopSound( mLaserSoundId );
                        mLaserSoundId = AudioSlot.InvalidId;
                        mLaserLine = null;
                    }

                    // lTurretHead realign with terrain's normal and reset position to default
                    if ( !mLaserChargeIndicator.isMaxedOut() )
                    {
                        // Charge rises by timeStep over the recharge time per call, and no resting
                        // motion happens once the charge is full.
                        mLaserChargeIndicator.increase( timeStep / GameplayConstants.LaserRechargeTime);

                        // Reset rotation
                        Vector3 lCurrentEulerAngles = lTurretHead.transform.rotation.eulerAngles;
                        
                        if ( lCurrentEulerAngles.y > -45.0f )
                        {
                            lCurrentEulerAngles.y -= (timeStep * 0.1f);
                            lTurretHead.transform.rotation = Quaternion.Euler( lCurrentEulerAngles );
                        }

                        // Reset inclination
                        Vector3 lDestination        = lTurretHead.transform.forward;
                        // The resting direction is halfway between the head's horizontal heading
                        // and straight up, which is 45 degrees above the horizon.
                        Vector3 lDestinationHorizon = new Vector3( lDestination.x, 0.0f, lDestination.z ).normalized;
                        Vector3 lNormalUp           = ( lDestinationHorizon + Vector3.up ).normalized;
                        
                        // The head is only turned while it is further than the Cos5 threshold from
                        // that direction, at up to 0.03 radians per call.
                        if ( Vector3.Dot( lDestination, lNormalUp ) < MathUtil.Cos5 )
                        {
                            lTurretHead.transform.forward = Vector3.RotateTowards( lDestination, lNormalUp, 0.03f, 2.0f);
                        }
                    }
                }
                else
                {
                    // The pivot follows only the horizontal direction to the meteor while the head
                    // follows the full direction, each turning up to 0.3 radians per call.
                    Vector3 lDirection              = ( mTargetMeteor.transform.position - lTurretHead.transform.position ).normalized;
                    Vector3 lDirHorizon             = new Vector3( lDirection.x, 0.0f, lDirection.z ).normalized;
                    lInclinator.transform.forward   = Vector3.RotateTowards( lInclinator.transform.forward, lDirHorizon, 0.3f, 2.0f );
                    lTurretHead.transform.forward   = Vector3.RotateTowards( lTurretHead.transform.forward, lDirection, 0.3f, 2.0f );

                    GameObject  lAnchorPoint    = mModel.findTaggedObject( "AnchorPoint" );
                    // The beam is created only once the head is within the Cos1 threshold of the
                    // target and no beam exists yet. Later calls go to the branch below and just
                    // move the beam's ends.
                    if ( Vector3.Dot( lTurretHead.transform.forward, lDirection ) > MathUtil.Cos1 && mLaserLine == null )
                    {
                        // Laser Turret lined up with the target
                        Vector3     lHeadPosition   = lAnchorPoint.transform.position;
                        Vector3     lTargetPosition = mTargetMeteor.transform.position;
                        Material    lDummyMaterial  = ResourceList.getInstance().Materials.Laser;

                        // The beam starts at the model's AnchorPoint and is parented to the model;
                        // its looping sound handle is kept so it can be stopped when the target
                        // goes away.
                        mLaserLine = Util.createLine( lHeadPosition, lTargetPosition, mModel, 2.5f, lDummyMaterial ).GetComponent<LineRenderer>();

                        mLaserSoundId = playSoundLoop( SoundList.getInstance().Laser );
                    }
                    else if ( mLaserLine != null )
                    {
                        // Draw a straight line from the anchor point to the target
                        Vector3     lHeadPosition   = lAnchorPoint.transform.position;
                        Vector3     lTargetPosition = mTargetMeteor.transform.position;

                        // The beam is rebuilt each call as five evenly spaced points from the
                        // anchor to the meteor, at 0, 25, 50, 75 and 100 percent.
                        mLaserLine.SetPosition( 0, lHeadPosition );
                        mLaserLine.SetPosition( 1, Vector3.Lerp( lHeadPosition, lTargetPosition, 0.25f ) );
                        mLaserLine.SetPosition( 2, Vector3.Lerp( lHeadPosition, lTargetPosition, 0.5f) );
                        mLaserLine.SetPosition( 3, Vector3.Lerp( lHeadPosition, lTargetPosition, 0.75f ) );
                        mLaserLine.SetPosition( 4, lTargetPosition );
                    }

                    // Damage is applied on every call with a target, including the turning calls
                    // before the beam appears.
                    mTargetMeteor.GetComponent<MeteorBehaviour>().laserHit( this, timeStep );

                    // When draining reports true, the target is released and the next call takes
                    // the no-target branch, which removes the beam.
                    if ( mLaserChargeIndicator.decrease( timeStep / GameplayConstants.LaserDepletionTime ) )
                    {
                        this.setTargetMeteor( null );
                    }
                }
            }
        }

        /// <summary>
        /// Turns an object towards a horizontal direction with hysteresis. Turning starts when the
        /// facing is more than about 36 degrees off (dot below 0.81) and stops within about 5
        /// degrees (dot 0.996 or more). Each call turns up to 0.1 * timeStep radians.
        /// </summary>
        private void rotateObject( GameObject gameObject, Vector3 targetDirection, float timeStep )
        {
            float dot = Vector3.Dot( targetDirection, gameObject.transform.forward );

            if ( mRotating )
            {
                Vector3 direction = Vector3.RotateTowards( gameObject.transform.forward, targetDirection, timeStep * 0.1f, 0.1f );
                gameObject.transform.forward = direction;

                // Stop when nearing target direction, use lower value to avoid flickering
                mRotating = dot < 0.996f;
            }
            else
            {
                // Start rotating when angle becomes large enough
                mRotating = dot < 0.81f;
            }
        }

        /// <summary>
        /// Returns an empty string rather than failing when called before a module type has been
        /// assigned.
        /// </summary>
        public override string getName()
        {
            if ( mModuleType != null )
            {
                return mModuleType.getName();
            }
            else
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Types offered in only one size get no subtitle; other types show the localized name of
        /// the current size.
        /// </summary>
        public override string getSubtitle()
        {
            if ( mModuleType.getMinSize() == mModuleType.getMaxSize() )
            {
                return string.Empty;
            }
            else
            {
                return StringList.get( "size_" + mSizeIndex );
            }
        }

        public override Texture2D getIcon()
        {
            return mModuleType.getIcon();
        }

        public ModuleType getModuleType()
        {
            return mModuleType;
        }

        /// <summary>
        /// Only types that define component types for the current size can be furnished.
        /// </summary>
        public override bool isEditable()
        {
            return mModuleType != null && mModuleType.getComponentTypes( mSizeIndex ) != null;
        }

        public override int getWaterGeneration()
        {
            return mCurrentWaterGeneration;
        }

        /// <summary>
        /// Type output at the current size factor plus whatever the installed components add.
        /// </summary>
        public override int getMaxWaterGeneration()
        {
            return mModuleType.getWaterGeneration( getSizeFactor() ) + getComponentWaterGeneration();
        }

        /// <summary>
        /// Oxygen is produced only with power. The module's own share also needs water and a
        /// finished build, while components add theirs whenever the module is powered.
        /// </summary>
        public override int getOxygenGeneration()
        {
            int oxygenGeneration = 0;

            if ( mPower )
            {
                if ( mHasWater && mModuleType != null && isBuilt() )
                {
                    oxygenGeneration += mModuleType.getOxygenGeneration( getSizeFactor() );
                }

                int componentCount = mComponents.Count;
                for ( int i = 0; i < componentCount; ++i )
                {
                    ConstructionComponent component = mComponents[ i ];
                    oxygenGeneration += component.getOxygenGeneration();
                }
            }

            return oxygenGeneration;
        }

        /// <summary>
        /// Returns the node with the smallest squared distance to the position, ignoring
        /// excludedNode. It returns null if the module has no nodes or only the excluded one.
        /// </summary>
        public NavigationNode findClosestNavigationNode( Vector3 position, NavigationNode excludedNode = null )
        {
            float closestDistance2  = float.MaxValue;
            NavigationNode result   = null;

            if ( mNavigationNodes != null )
            {
                for ( int i = 0; i < mNavigationNodes.Count; ++i )
                {
                    NavigationNode node = mNavigationNodes[ i ];
                    if ( node != excludedNode )
                    {
                        float distance2 = (node.getPosition() - position).sqrMagnitude;
                        if ( distance2 < closestDistance2 )
                        {
                            closestDistance2 = distance2;
                            result = node;
                        }
                    }
                }
            }

            return result;
        }

        public int getSizeIndex()
        {
            return mSizeIndex;
        }

        /// <summary>
        /// Only interior modules hold air volume; exterior ones report 0.
        /// </summary>
        public override float getVolume()
        {
            if ( getLocation() == Location.Interior )
            {
                return getInteriorVolume( getRadius() );
            }
            else
            {
                return 0.0f;
            }
        }

        /// <summary>
        /// Volume grows with the cube of the radius: radius 5 gives 2.092301 * 125 ≈ 261.5.
        /// </summary>
        public static float getInteriorVolume( float radius )
        {
            return 2.092301f * radius * radius * radius;
        }

        public override float getHeight()
        {
            return mHeight;
        }

        /// <summary>
        /// Prepares the site once placement is confirmed. It adds interior navigation nodes
        /// (disabled until onBuilt) and clears or flattens the terrain. It also removes the link
        /// preview, sets layers and records anchor locations for components.
        /// </summary>
        public override void onPlaced()
        {
            base.onPlaced();

            if ( getLocation() == Location.Interior )
            {
                createNavigationNodes();
            }

            // Modules without foundations only clear the area within twice the radius. The others
            // register foundations and flatten out to 1.5 times the radius at the module's height.
            if ( hasFlag( ModuleType.FlagNoFoundations ) )
            {
                TerrainGenerator.getInstance().clearArea( getPosition(), this.getRadius() * 2.0f );
            }
            else
            {
                // Add module position to height map and generate necessary modifications
                TerrainGenerator.getInstance().addFoundations( getPosition(), getRadius() * 2.0f, getRadius() * FlattenSize, getPosition().y );
            }

            // The preview lines from showLinkableModules are no longer needed once placed.
            if ( mLinkableModuleLines != null )
            {
                GameObject.Destroy( mLinkableModuleLines );
            }

            setupLayers();

            // Anchor points are stored in world space, so they reflect the module's position and
            // heading at this moment.
            List<GameObject> locations = mModel.findTaggedObjects( "AnchorPoint" );
            if ( locations.Count > 0 )
            {
                mComponentLocations = new SimpleTransform[locations.Count];
                for ( int i = 0, count = locations.Count; i < count; ++i )
                {
                    mComponentLocations[ i ] = new SimpleTransform( locations[ i ].transform.position, locations[ i ].transform.localRotation );
                }
            }

            updateGaugeEffect();
            updateTankEffect();
        }

        /// <summary>
        /// Adds a closed ring of linked nodes at the given radius around the floor centre. The ring
        /// starts at the module's yaw and steps 360/count degrees, so 16 nodes are 22.5 degrees
        /// apart.
        /// </summary>
        private void addCircleNodes( float radius, int count )
        {
            Vector3 localPosition = getPosition() + Vector3.up * FloorHeight;
            NavigationGraph navGraph = NavigationGraph.getInterior();

            // Using the module's yaw keeps node 0 on the module's forward axis, which the cross
            // layout relies on when it picks every quarter of the ring.
            float rotation = mObject.transform.localRotation.eulerAngles.y * Mathf.Deg2Rad;

            List<NavigationNode> nodes = new List<NavigationNode>();
            for ( int i = 0; i < count; ++i )
            {
                // Sin for x and cos for z put angle 0 along +z, the forward axis of an unrotated
                // module.
                float angle = rotation + Mathf.PI * 2.0f * i / count;
                float x = Mathf.Sin( angle ) * radius;
                float z = Mathf.Cos( angle ) * radius;
                nodes.Add( navGraph.addNode( localPosition + new Vector3( x, 0.0f, z ) ) );

                if ( i > 0 )
                {
                    NavigationNode.link( nodes[ i ], nodes[ i - 1 ] );
                }
            }

            // Link first with last
            NavigationNode.link( nodes[ 0 ], nodes[ count - 1 ] );

            // mNavigationNodes must already exist; createNavigationNodes creates it before calling
            // this.
            mNavigationNodes.AddRange( nodes);
        }

        /// <summary>
        /// Builds the interior walk graph for the module's layout. Circular modules get a ring,
        /// Normal modules a single centre node and Cross modules a ring plus centre. Cross modules
        /// also get four spokes, each joined to the centre through a midpoint node.
        /// </summary>
        private void createNavigationNodes()
        {
            mNavigationNodes            = new List<NavigationNode>();
            ModuleType.LayoutType type  = mModuleType.getLayoutType();
            Vector3 localPosition       = getPosition() + Vector3.up * FloorHeight;
            NavigationGraph navGraph    = NavigationGraph.getInterior();

            // Larger modules get denser rings: size index 0 gives 16 nodes and index 2 gives 24.
            int nodeCount = 16 + mSizeIndex * 4;

            if ( type == ModuleType.LayoutType.Circular || type == ModuleType.LayoutType.Cross )
            {
                // The ring sits 0.85 inside the wall, so a radius 5 module puts it at 4.15.
                addCircleNodes( getRadius() - 0.85f, nodeCount );
            }

            if ( type == ModuleType.LayoutType.Normal || type == ModuleType.LayoutType.Cross )
            {
                mNavigationNodes.Add( navGraph.addNode( localPosition ) );
            }

            // After the ring and the centre node, the last entry is the centre. The ring nodes at
            // 0, 1/4, 1/2 and 3/4 of the count are the four arms; with 24 nodes they are 0, 6, 12
            // and 18.
            if ( type == ModuleType.LayoutType.Cross )
            {
                NavigationNode lastNode     = mNavigationNodes[ mNavigationNodes.Count - 1 ];
                NavigationNode firstNode    = mNavigationNodes[ 0 ];
                NavigationNode firstSideNode    = mNavigationNodes[ nodeCount / 4 ];
                NavigationNode secondNode   = mNavigationNodes[ nodeCount / 2 ];
                NavigationNode secondSideNode   = mNavigationNodes[ 3 * nodeCount / 4 ];

                // Each inner node sits halfway between its arm node and the centre, and each arm
                // is linked arm, inner node, centre.
                NavigationNode firstInnerNode   = navGraph.addNode( (firstNode.getPosition() + lastNode.getPosition()) * 0.5f );
                NavigationNode firstSideInnerNode   = navGraph.addNode( (firstSideNode.getPosition() + lastNode.getPosition()) * 0.5f );
                NavigationNode secondInnerNode  = navGraph.addNode( (secondNode.getPosition() + lastNode.getPosition()) * 0.5f );
                NavigationNode secondSideInnerNode  = navGraph.addNode( (secondSideNode.getPosition() + lastNode.getPosition()) * 0.5f ) ;

                mNavigationNodes.Add( firstInnerNode );
                mNavigationNodes.Add( firstSideInnerNode );
                mNavigationNodes.Add( secondInnerNode );
                mNavigationNodes.Add( secondSideInnerNode );

                NavigationNode.link( firstNode, firstInnerNode );
                NavigationNode.link( firstInnerNode, lastNode );
                NavigationNode.link( lastNode, secondInnerNode );
                NavigationNode.link( secondInnerNode, secondNode );

                NavigationNode.link( firstSideNode, firstSideInnerNode );
                NavigationNode.link( firstSideInnerNode, lastNode );
                NavigationNode.link( lastNode, secondSideInnerNode );
                NavigationNode.link( secondSideInnerNode, secondSideNode );
            }

            // Disable all created nodes for now
            for ( int i = 0; i < mNavigationNodes.Count; ++i )
            {
                NavigationNode node = mNavigationNodes[ i ];
                // Nodes stay disabled while the module is only placed; onBuilt enables them.
                // Tagging each node with the module lets it be traced back to its owner.
                node.setEnabled( false );
                node.setTag( this );
            }
        }

        /// <summary>
        /// Gives a mine two exterior nodes, one at its centre and one 1.5 radii ahead. The front
        /// node is linked to the centre and to the existing exterior node nearest a point 2 radii
        /// ahead, joining the mine to the outside graph.
        /// </summary>
        private void createMineNavigationNodes()
        {
            Vector3 baseOffset              = getPosition() + getTransform().forward * getRadius() * FlattenSize;
            Vector3 outsideOffset           = getPosition() + getTransform().forward * getRadius() * 2.0f;
            NavigationGraph exteriorGraph   = NavigationGraph.getExterior();
            // The nearest node is looked up before the new ones are added, so it is always a node
            // that was already in the graph.
            NavigationNode outsideNode      = exteriorGraph.findNearestNode( outsideOffset );
            NavigationNode puitNode         = exteriorGraph.addNode(  getPosition() );
            NavigationNode baseNode         = exteriorGraph.addNode( baseOffset );
            NavigationNode.link( baseNode, puitNode );
            NavigationNode.link( baseNode, outsideNode );

            mNavigationNodes                = new List<NavigationNode>();
            mNavigationNodes.Add( puitNode );
            mNavigationNodes.Add( baseNode );
        }

        /// <summary>
        /// Interior modules block 1.5 beyond their radius, plus 1 more if the model has props.
        /// Exterior modules use the type's own exterior radius, never below 0.
        /// </summary>
        public float getNavRadius()
        {
            float baseRadius    = 0.0f;
            if ( getLocation() == Location.Interior )
            {
                baseRadius = getRadius() + FlattenSize;

                // Add extra radius for prop objects
                if ( mModel.findTaggedObject( "DomeProp" ) != null )
                {
                    ++baseRadius;
                }

                return baseRadius;
            }
            else
            {
                return Mathf.Max( baseRadius, mModuleType.getExteriorNavRadius() );
            }
        }

        /// <summary>
        /// Picks a random spot for wandering. With several nodes it takes a random node and slides
        /// a random fraction towards its first link; with one node it adds a small flat random
        /// offset; with no nodes it returns the floor centre.
        /// </summary>
        public override Vector3 getRandomWalkablePosition()
        {
            if ( mNavigationNodes != null )
            {
                if ( mNavigationNodes.Count > 1 )
                {
                    int index               = UnityEngine.Random.Range( 0, mNavigationNodes.Count );
                    NavigationNode node     = mNavigationNodes[ index ];
                    Vector3 position        = node.getPosition();
                    if ( node.getLinkCount() > 0 )
                    {
                        position = Vector3.Lerp( position, node.getLinks()[ 0 ].getPosition(), UnityEngine.Random.Range( 0.0f, 1.0f ) );
                    }

                    return position;
                }
                else
                {
                    return mNavigationNodes[ 0 ].getPosition() + MathUtil.randFlatVector( 1.0f );
                }
            }
            else
            {
                return getFloorPosition();
            }
        }

        /// <summary>
        /// Finds a standing spot for idle characters in walkable modules. It returns true with the
        /// spot set, or false with the floor centre when none is found or the layout is neither
        /// Circular nor Cross.
        /// </summary>
        public override bool getIdlePosition( out Vector3 position )
        {
            Vector3 floorPosition = getFloorPosition();

            position = floorPosition;
            if ( hasFlag( ModuleType.FlagWalkable ) )
            {
                if ( mModuleType.getLayoutType() == ModuleType.LayoutType.Circular )
                {
                    // Circular layouts reuse a random point on the node ring, then move it 0.5
                    // towards the centre to keep characters off the wall.
                    int index               = UnityEngine.Random.Range( 0, mNavigationNodes.Count );
                    NavigationNode node     = mNavigationNodes[ index ];
                    Vector3 nodePosition    = node.getPosition();
                    if ( node.getLinkCount() > 0 )
                    {
                        nodePosition = Vector3.Lerp( nodePosition, node.getLinks()[ 0 ].getPosition(), UnityEngine.Random.Range( 0.0f, 1.0f ) );
                    }

                    // Move it away slightly from the wall
                    position = nodePosition + (floorPosition - nodePosition).normalized * 0.5f;

                    return true;
                }
                else if ( mModuleType.getLayoutType() == ModuleType.LayoutType.Cross )
                {
                    // Cross layouts test four points 1.5 along each of the module's right and
                    // forward axes, at (-1.5, -1.5), (-1.5, 1.5), (1.5, -1.5) and (1.5, 1.5).
                    // Points free of components get a small random offset and one of them is
                    // chosen at random.
                    List<Vector3> positions = new List<Vector3>();
                    for ( float x = -1.5f; x <= 1.5f; x += 3.0f )
                    {
                        for ( float z = -1.5f; z <= 1.5f; z += 3.0f )
                        {
                            Vector3 posibility = floorPosition + getTransform().right * x + getTransform().forward * z;
                            if ( isIdleFree( posibility ) )
                            {
                                positions.Add( posibility + MathUtil.randFlatVector( 0.5f ) );
                            }
                        }
                    }

                    if ( positions.Count > 0 )
                    {
                        position = positions[ UnityEngine.Random.Range( 0, positions.Count ) ];
                        return true;
                    }
                }

            }
            
            return false;
        }

        /// <summary>
        /// A spot is free only if it lies outside every component's radius plus a 0.5 margin, so a
        /// component of radius 1 blocks anything within 1.5.
        /// </summary>
        private bool isIdleFree( Vector3 position )
        {
            for ( int i = 0; i < mComponents.Count; ++i )
            {
                float radius = mComponents[ i ].getRadius() + 0.5f;
                if ( (mComponents[ i ].getPosition() - position).sqrMagnitude < radius * radius )
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Same test as isIdleFree but without the extra margin; used for prop access points.
        /// </summary>
        private bool isClearOfComponents( Vector3 position )
        {
            for ( int i = 0; i < mComponents.Count; ++i )
            {
                float radius = mComponents[ i ].getRadius();
                if ( (mComponents[ i ].getPosition() - position).sqrMagnitude < radius * radius )
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Turns a placed module into a working one. It blocks the exterior graph, adds and enables
        /// navigation nodes, sets up indicators and descriptions, counts the type and marks items
        /// inside as interior.
        /// </summary>
        public override void onBuilt()
        {
            base.onBuilt();

            // The exterior graph is blocked within getNavRadius. destroy removes the same blocker,
            // which depends on getNavRadius returning the same value then.
            NavigationGraph.getExterior().addBlocker( getPosition(), getNavRadius() );

            // Mine nodes are only created here, not in onPlaced, so they are enabled by the loop
            // below.
            if ( hasFlag( ModuleType.FlagMine ) )
            {
                createMineNavigationNodes();
            }

            if ( mNavigationNodes != null )
            {
                // Enable nodes
                for ( int i = 0; i < mNavigationNodes.Count; ++i )
                {
                    mNavigationNodes[ i ].setEnabled( true );
                }
            }

            updatePowerGeneration();
            updateWaterGeneration();
            // Must run after createIndicators: it sets each storage maximum from the current size
            // factor and adds the indicators to the shared list.
            initIndicators();
            initPowerDescription( getMaxPowerGeneration() );
            initWaterDescription( getMaxWaterGeneration() );

            // Create resource storage if flag is set
            if ( hasFlag( ModuleType.FlagStorage ) && mResourceStorage == null )
            {
                // Storage created here starts empty. A storage restored by deserialize already
                // exists and is kept.
                mResourceStorage = new ResourceStorage ( getFloorPosition (), getRadius ());
                mResourceStorageIndicator.setValue( 0);
            }

            int prestigePoints = mModuleType.getPrestige();
            if ( prestigePoints > 0 )
            {
                mDescriptionItems.add( new DescriptionItem( mModuleType.getPrestige().ToString(), ResourceList.StaticIcons.Prestige, StringList.get( "prestige" ) + ": " + prestigePoints ) );
            }

            // Dead end status
            if ( mModuleType.hasFlag( ModuleType.FlagDeadEnd ) )
            {
                mDescriptionItems.add( new DescriptionItem( string.Empty, ResourceList.StaticIcons.DeadEnd, StringList.get( "tooltip_dead_end" ) ) );
            }

            // Add one to module counter
            int count;
            // mModuleTypes counts built modules per type, and isModuleTypeBuilt(ModuleType) relies
            // on a type being present only while its count is above 0. destroy decrements the
            // count.
            if ( mModuleTypes.TryGetValue( mModuleType, out count ) )
            {
                mModuleTypes[ mModuleType ] = count + 1;
            }
            else
            {
                mModuleTypes.Add( mModuleType, 1 );
            }

            updateGaugeEffect();
            updateAmbientSound();

            // Resources lying inside an interior module's radius are now treated as indoors.
            if ( getLocation() == Location.Interior )
            {
                Resource.setResourcesLocation( getPosition(), getRadius(), Location.Interior );
            }

            // Any high-priority flag is cleared once the module is finished.
            setHighPriority( false );
        }

        /// <summary>
        /// Creates each indicator the type needs, without adding them to the displayed list;
        /// initIndicators does that after building. Storage indicators are chosen by capacity at
        /// size factor 1.0.
        /// </summary>
        private void createIndicators()
        {
            if ( hasFlag( ModuleType.FlagMine ) )
            {
                ResourceType resourceType       = ResourceTypeList.OreInstance;
                mProductionProgressIndicator    = new Indicator( StringList.get( "production_progress", resourceType.getName() ), resourceType.getIcon(), IndicatorType.Progress );
            }

            if ( hasFlag( ModuleType.FlagStorage ) )
            {
                Texture2D resourceIcon      = TypeList<ModuleType, ModuleTypeList>.find<ModuleTypeStorage>().getIcon();
                mResourceStorageIndicator   = new Indicator( StringList.get( "storage" ), resourceIcon, IndicatorType.Progress );
            }

            // Testing at factor 1.0 decides whether the indicator exists at all, independent of
            // the module's actual size.
            if ( mModuleType.getPowerStorageCapacity( 1.0f ) > 0 )
            {
                mPowerStorageIndicator = new Indicator( StringList.get( "power_storage" ), ResourceList.StaticIcons.PowerStorage, IndicatorType.Storage );
            }

            if ( mModuleType.getWaterStorageCapacity( 1.0f ) > 0 )
            {
                mWaterStorageIndicator = new Indicator( StringList.get( "water_storage" ), ResourceList.StaticIcons.Water, IndicatorType.Storage );
            }

            if ( hasFlag( ModuleType.FlagAntiMeteorLaser ) )
            {
                mLaserChargeIndicator = new Indicator( StringList.get( "laser_charge" ), TypeList<ModuleType, ModuleTypeList>.find< ModuleTypeAntiMeteorLaser >().getIcon(), IndicatorType.Normal );
            }

            // Interception chances are looked up by size index, unlike the capacities, which use
            // the size factor.
            if ( mModuleType.getRadioInterceptionChance( mSizeIndex ) > 0.0f )
            {
                Texture2D icon = TypeList<ModuleType, ModuleTypeList>.find<ModuleTypeRadioAntenna>().getIcon();
                mRadioInterceptionChanceIndicator = new Indicator( StringList.get( "radio_interception_chance" ), icon, IndicatorType.InterceptionChance );
            }

            if ( mModuleType.getDisasterInterceptionChance( mSizeIndex ) > 0.0f )
            {
                Texture2D icon = TypeList<ModuleType, ModuleTypeList>.find<ModuleTypeTelescope>().getIcon();
                mDisasterInterceptionChanceIndicator = new Indicator( StringList.get( "disaster_interception_chance" ), icon, IndicatorType.InterceptionChance );
            }

            if ( hasFlag( ModuleType.FlagAntiMeteorLaser ) )
            {
                Texture2D lIcon = TypeList<ModuleType, ModuleTypeList>.find<ModuleTypeTelescope>().getIcon();
                mDisasterInterceptionChanceIndicator = new Indicator( StringList.get( "laser_chance" ), lIcon, IndicatorType.InterceptionChance );
            }
        }

        /// <summary>
        /// Adds the created indicators to the displayed list and caps the storage indicators at the
        /// capacity for this module's actual size.
        /// </summary>
        private void initIndicators()
        {
            if ( mPowerStorageIndicator != null )
            {
                mPowerStorageIndicator.setMax( mModuleType.getPowerStorageCapacity( getSizeFactor() ) );
                mIndicators.Add( mPowerStorageIndicator );
            }

            if ( mWaterStorageIndicator != null )
            {
                mWaterStorageIndicator.setMax( mModuleType.getWaterStorageCapacity( getSizeFactor() ) );
                mIndicators.Add( mWaterStorageIndicator );
            }

            if ( mRadioInterceptionChanceIndicator != null )
            {
                mIndicators.Add( mRadioInterceptionChanceIndicator );
            }

            if ( mDisasterInterceptionChanceIndicator != null )
            {
                mIndicators.Add( mDisasterInterceptionChanceIndicator );
            }

            if ( mLaserChargeIndicator != null )
            {
                mIndicators.Add( mLaserChargeIndicator );
            }

            if ( mProductionProgressIndicator != null )
            {
                mIndicators.Add( mProductionProgressIndicator );
            }

            if ( mResourceStorageIndicator != null )
            {
                mIndicators.Add( mResourceStorageIndicator );
            }
        }

        /// <summary>
        /// Sets the height used to place the sign anchor. Domes use radius plus 1. Other models use
        /// the highest top edge of their renderer bounds, so an empty model gives 0.
        /// </summary>
        private void calculateHeight()
        {
            if ( hasFlag( ModuleType.FlagDome ) )
            {
                
                mHeight = getRadius() + 1.0f;
            }
            else
            {
                Renderer[] renderers    = mModel.GetComponentsInChildren<Renderer>();
                mHeight                 = 0.0f;
                for ( int i = 0; i < renderers.Length; ++i )
                {
                    // Renderer bounds are in world space, so this measures top edges from the
                    // world origin.
                    mHeight = Mathf.Max( mHeight, renderers[ i ].bounds.center.y + renderers[ i ].bounds.extents.y );
                }
            }
        }

        /// <summary>
        /// Tears the module down: it returns indoor resources to the exterior, destroys attached
        /// links, lifts the navigation blocker, removes nodes and storage, decrements the built
        /// count, unregisters the module and stops its sounds.
        /// </summary>
        public override void destroy()
        {
            if ( isBuilt() && getLocation() == Location.Interior )
            {
                Resource.setResourcesLocation( getPosition(), getRadius() + 1.0f, Location.Exterior );
            }

            // Iterates a copy so the loop is not disturbed if destroying a link changes mLinks.
            List< Construction > links = new List< Construction >(mLinks);
            foreach ( Construction link in links )
            {
                link.destroy();
            }
            
            if ( isBuilt() )
            {
                // Removed before base.destroy using the same centre and getNavRadius that onBuilt
                // used to add it.
                NavigationGraph.getExterior().removeBlocker( getPosition(), getNavRadius() );
            }

            base.destroy();

            // Each node is handed to the navigation graph of the module's location for removal.
            if ( mNavigationNodes != null )
            {
                foreach ( NavigationNode node in mNavigationNodes )
                {
                    NavigationGraph.getInstance( getLocation() ).removeMode( node );
                }
            }

            if ( mResourceStorage != null )
            {
                mResourceStorage.destroy();
            }

            // Only built modules were counted in onBuilt, so only they are uncounted here; at a
            // count of 1 the type is removed entirely.
            if ( isBuilt() )
            {
                // Either dec count or remove from list if zero
                int count = mModuleTypes[ mModuleType ];
                if ( count > 1 )
                {
                    mModuleTypes[ mModuleType ] = count - 1;
                }
                else
                {
                    mModuleTypes.Remove( mModuleType );
                }
            }

            // getCategory gives the same answer as at registration, since the type and size are
            // unchanged.
            Category category = getCategory();
            if ( category != Category.Count )
            {
                mModuleCategories[ (int) category ].Remove( this );
            }

            mModules.Remove( this );

            // Ambient, turn and release loops are stopped through the shared helper, which takes
            // each handle by reference.
            stopSound( ref mAmbientSoundId );
            stopSound( ref mTurnSoundId );
            stopSound( ref mReleaseSoundId );
        }

        /// <summary>
        /// Releases references held by other objects: the remote operator and the surveyor no
        /// longer point at this module, and any laser loop is stopped.
        /// </summary>
        public override void end()
        {
            base.end();
            
            if ( mOperatorComponent != null )
            {
                mOperatorComponent.clearRemoteModule();
            }

            if ( mSurveyorComponent != null )
            {
                mSurveyorComponent.removeSurveyedModule( this );
            }

            if ( mLaserSoundId != AudioSlot.InvalidId )
            {
                AudioPlayer.getInstance().stopSound( mLaserSoundId );
                mLaserSoundId = AudioSlot.InvalidId;
            }
        }

        /// <summary>
        /// Rebuilds the model for a new size; the same index does nothing.
        /// </summary>
        public void changeSize( int sizeIndex )
        {
            if ( mSizeIndex != sizeIndex )
            {
                mSizeIndex = sizeIndex;
                createModels( mModuleType );
            }
        }

        /// <summary>
        /// Builds the model for the current size and wires it in: parenting, layers, animation clip
        /// names and tagged parts. It then refreshes tint, gauge and tank effects, computes the
        /// height and places the sign anchor on top.
        /// </summary>
        private void createModels( ModuleType moduleType )
        {
            GameObject model = moduleType.createModel( mSizeIndex );
            // When the type yields no model, the previous model and its parts are kept, and the
            // steps below run against that previous model.
            if ( model != null )
            {
                if ( mModel != null)
                {
                    GameObject.Destroy( mModel );
                }

                mModel = model;
                mModel.transform.SetParent( mObject.transform, false );
                mModel.layer = (int) Layer.Modules;
                mModel.disablePhysics();
            }

            // Animation
            mAnimation = mModel.GetComponent<Animation>();
            // Clip names are collected once per model so setOperatorComponent can pick them by
            // position.
            if ( mAnimation != null )
            {
                mAnimationNames = new string[ mAnimation.GetClipCount() ];
                int index = 0;
                foreach ( AnimationState state in mAnimation )
                {
                    mAnimationNames[index] = state.name;
                    ++index;
                }
            }

            // Dome features
            mObjectFloor  = mModel.findTaggedObject( "DomeFloor" );
            // The floor does not cast shadows.
            if ( mObjectFloor != null && mObjectFloor.GetComponent<Renderer>() != null )
            {
                mObjectFloor.GetComponent<Renderer>().shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
            }
            mObjectBase   = mModel.findTaggedObject( "DomeBase" );
            mObjectOpaque = mModel.findTaggedObject( "DomeOpaque" );

            // DomeTranslucent replaces DomeStaticTranslucent in newer models
            mObjectTranslucent = mModel.findTaggedObject( "DomeTranslucent" );
            if ( mObjectTranslucent == null )
            {
                mObjectTranslucent = mModel.findTaggedObject( "DomeStaticTranslucent" );
            }

            mObjectMobile = mModel.findTaggedObject( "DomeMobile" );

            if ( model != null )
            {
                // Only direct children tagged DomeProp are moved to the props layer here;
                // setupLayers later applies the layer recursively.
                foreach ( Transform child in model.transform )
                {
                    GameObject gameObject = child.gameObject;
                    if ( gameObject.CompareTag( "DomeProp" ) )
                    {
                        gameObject.layer = (int) Layer.Props;
                    }
                }
            }

            // The effects are refreshed because the new model starts with fresh materials.
            updateTint();
            updateGaugeEffect();
            updateTankEffect();
            calculateHeight();

            mModuleCamera = mModel.findNamedObject( "ModuleCamera" );

            // The sign anchor is created once and reused across model rebuilds; each rebuild moves
            // it to the top of the new model.
            if ( mObjectSignAnchor == null )
            {
                mObjectSignAnchor = new GameObject();
            }
            mObjectSignAnchor.transform.SetParent( mObject.transform, false );
            mObjectSignAnchor.transform.localPosition = new Vector3( 0.0f, mHeight, 0.0f );
            mObjectSignAnchor.name = "Sign Anchor";
        }

        public override string ToString()
        {
            return mObject.name + " " + getPosition().ToString();
        }

        /// <summary>
        /// Turns the size index into the scale used for capacities and generation. For example, a
        /// BaseCosts entry of 3 gives (3 + 1) * 0.5 = 2.
        /// </summary>
        public float getSizeFactor()
        {
            return (ModuleType.BaseCosts[ mSizeIndex ] + 1) * 0.5f;
        }

        public override int getPowerStorageCapacity()
        {
            if ( mModuleType != null )
            {
                return mModuleType.getPowerStorageCapacity( getSizeFactor() );
            }

            return 0;
        }

        public override int getWaterStorageCapacity()
        {
            if ( mModuleType != null )
            {
                return mModuleType.getWaterStorageCapacity( getSizeFactor() );
            }

            return 0;
        }

        /// <summary>
        /// Returns the charge rounded to a whole number, or 0 when the indicator is missing or
        /// invalid.
        /// </summary>
        public override int getStoredPower()
        {
            if ( mPowerStorageIndicator != null && mPowerStorageIndicator.isValidValue() )
            {
                return Mathf.RoundToInt( mPowerStorageIndicator.getValue() );
            }

            return 0;
        }

        public override int getStoredWater()
        {
            if ( mWaterStorageIndicator != null && mWaterStorageIndicator.isValidValue() )
            {
                return Mathf.RoundToInt( mWaterStorageIndicator.getValue() );
            }

            return 0;
        }

        public float getResourceStorage()
        {
            if ( mResourceStorageIndicator != null && mResourceStorageIndicator.isValidValue() )
            {
                return mResourceStorageIndicator.getValue();
            }

            return 0.0f;
        }

        public override bool hasFlag( int flag )
        {
            return mModuleType.hasFlag( flag );
        }

        /// <summary>
        /// Counts links whose location is Interior, such as corridors into other domes.
        /// </summary>
        public int getInteriorLinkCount()
        {
            int count = 0;
            for ( int i = 0; i < mLinks.Count; ++i )
            {
                if ( mLinks[ i ].getLocation() == Location.Interior )
                {
                    ++count;
                }
            }
            return count;
        }

        public Construction getInteriorLink()
        {
            for ( int i = 0; i < mLinks.Count; ++i )
            {
                if ( mLinks[ i ].getLocation() == Location.Interior )
                {
                    return mLinks[ i ];
                }
            }
            return null;
        }

        /// <summary>
        /// Links are cast to Connection, so every entry in mLinks is expected to be one.
        /// </summary>
        public Connection getConnection( int i )
        {
            return (Connection) mLinks[ i ];
        }

        /// <summary>
        /// Returns whichever end of the connection is not this module.
        /// </summary>
        public Module getLinkedModule( int i )
        {
            Connection connection = (Connection) mLinks[ i ];
            if ( connection.getModule1() == this )
            {
                return connection.getModule2();
            }
            else
            {
                return connection.getModule1();
            }
        }

        /// <summary>
        /// Hides props that would block the opening for each link. The opening is the point on the
        /// wall facing the link, and props within the link's radius of it are switched off.
        /// </summary>
        public void refreshProps()
        {
            if ( mModel != null )
            {
                foreach ( Connection link in mLinks )
                {
                    Vector3 direction = (link.getPosition() - getPosition()).normalized;
                    disableProps( getPosition() + direction * getRadius(), link.getRadius() );
                }
            }
        }

        /// <summary>
        /// Only direct children tagged DomeProp are checked, and they are deactivated rather than
        /// destroyed.
        /// </summary>
        private void disableProps( Vector3 position, float radius )
        {
            foreach ( Transform child in mModel.transform )
            {
                GameObject gameObject = child.gameObject;

                if ( gameObject.CompareTag( "DomeProp" ) && isColliding( position, radius, gameObject ) )
                {
                    gameObject.SetActive( false );
                }
            }
        }

        /// <summary>
        /// Treats the prop as a circle using its larger horizontal half-extent and tests that
        /// circle against the given circle by squared distance. A prop half 1 wide collides with a
        /// radius 2 opening when their centres are under 3 apart.
        /// </summary>
        private bool isColliding( Vector3 position, float radius, GameObject gameObject )
        {
            Bounds bounds       = gameObject.GetComponent<Renderer>().bounds;
            Vector3 extents     = bounds.extents;
            float maxExtent     = Mathf.Max( extents.x, extents.z );
            float maxRadius     = maxExtent + radius;
            float distance2     = (position - gameObject.GetComponent<Renderer>().bounds.center).sqrMagnitude;
            return distance2 < maxRadius * maxRadius;
        }

        /// <summary>
        /// Advances ore production while someone works a built mine. When the progress indicator's
        /// increase returns true, progress restarts at zero and an ore is dropped outside if a drop
        /// point is found.
        /// </summary>
        private void updateMining( float timeStep )
        {
            if ( hasFlag( ModuleType.FlagMine ) && anyInteractions() && isBuilt() )
            {
                mProductionProgressIndicator.setIcon( ResourceTypeList.OreInstance.getIcon() );

                if ( !mProductionProgressIndicator.isValidValue() )
                {
                    mProductionProgressIndicator.setValue( 0.0f );
                }

                // Only the first interacting character's work speed is used, while the count of
                // interactions sets the boost.
                Character character     = mInteractions[ 0 ].getCharacter();
                // One worker gives a boost of 1.0 and two give 1.5.
                float interactionBoost  = 0.5f + getInteractionCount() * 0.5f;
                // Progress per step is timeStep * work speed * boost / mining time, so one worker
                // at speed 1 needs the full mining time per ore.
                if ( mProductionProgressIndicator.increase( timeStep * character.getWorkSpeed() * interactionBoost / GameplayConstants.MiningTime ) )
                {
                    mProductionProgressIndicator.setValue( 0.0f );

                    Vector3 dropPosition;
                    if ( findValidProductionPosition( out dropPosition ) )
                    {
                        // Spawn a new resource outside and have it drifting
                        Resource resource = Resource.create( ResourceTypeList.OreInstance, dropPosition, Location.Exterior );
                        resource.setRotation( mObject.transform.rotation );
                        resource.drop( Resource.State.Idle );
                    }
                }
            }
        }

        /// <summary>
        /// Tries two drop points 1.5 radii ahead of the mine and 2 units to its right and then its
        /// left. The first point with floor found below height 2.5 wins; otherwise it returns false
        /// with a zero vector.
        /// </summary>
        private bool findValidProductionPosition( out Vector3 dropPosition )
        {
            // Try spawn position 1 outside, drift it
            dropPosition = getPosition() + getTransform().forward * getRadius() * FlattenSize + getTransform().right * 2.0f;
            Vector3 floorPosition;
            if ( PhysicsUtil.findFloor( dropPosition, out floorPosition ) )
            {
                if ( floorPosition.y < 2.5f )
                {
                    return true;
                }
            }

            // Try spawn position 2 outside, drift it
            dropPosition = getPosition() + getTransform().forward * getRadius() * FlattenSize - getTransform().right * 2.0f;
            if ( PhysicsUtil.findFloor( dropPosition, out floorPosition ) )
            {
                if ( floorPosition.y < 2.5f )
                {
                    return true;
                }
            }

            dropPosition = Vector3.zero;
            return false;
        }

        /// <summary>
        /// Exterior is assumed until a module type is set.
        /// </summary>
        public override Location getLocation()
        {
            if ( mModuleType != null )
            {
                return mModuleType.isExterior() ? Location.Exterior : Location.Interior;
            }
            else
            {
                return Location.Exterior;
            }
        }

        /// <summary>
        /// A module is vital if it is an airlock or if it generates or stores water, oxygen or
        /// power.
        /// </summary>
        public override bool isVital()
        {
            float sizeFactor = getSizeFactor();

            return hasFlag( ModuleType.FlagAirlock ) ||
                mModuleType.getWaterGeneration( sizeFactor ) > 0 ||
                mModuleType.getOxygenGeneration( sizeFactor ) > 0 ||
                getMaxPowerGeneration() > 0 ||
                mModuleType.getPowerStorageCapacity( sizeFactor ) > 0 ||
                mModuleType.getWaterStorageCapacity( sizeFactor ) > 0;
        }

        /// <summary>
        /// Cuts the openings for one connection. Each dome mesh gets a spherical hole sized by the
        /// link's size index, and the base mesh gets a hole matching the link radius, both on the
        /// wall facing the other module.
        /// </summary>
        public void removeGeometry( Connection link )
        {
            if ( mModel != null )
            {
                Module module       = this;
                // The other module is whichever link end is not this one.
                Module otherModule  = link.getLink( 0 ) != module ? link.getLink( 0 ) as Module : link.getLink( 1 ) as Module;

                Vector3 position        = module.getPosition();
                Vector3 otherPosition   = otherModule.getPosition();
                Vector3 direction       = (otherPosition - position);
                direction.y             = 0.0f;
                direction.Normalize();

                float moduleSize        = module.getRadius();
                float otherModuleSize   = link.getRadius();

                // The wall point on the horizontal line between the two centres.
                Vector3 borderPosition  = position + direction * moduleSize;

                foreach ( Transform child in mModel.transform )
                {
                    GameObject childObject = child.gameObject;
                    if ( isDomeMesh( childObject ) )
                    {
                        MeshFilter filter   = childObject.GetComponent<MeshFilter>();
                        if ( filter != null )
                        {
                            float holeRadius            = 0.0f;
                            float holeHeightOffset      = 0.0f;
                            float holeDistanceOffset    = 0.0f;
                            // Small links (size index 0) get a radius 2 hole raised 0.5 and pushed
                            // 0.25 outward; larger links get radius 2.5, raised 0.25 and pushed
                            // 0.375.
                            if ( link.getSizeIndex() == 0 )
                            {
                                holeRadius          = 2.0f;
                                holeHeightOffset    = 0.50f;
                                holeDistanceOffset  = CrossLayoutCenterSpacing;
                            }
                            else
                            {
                                holeRadius          = 2.50f;
                                holeHeightOffset    = CrossLayoutCenterSpacing;
                                holeDistanceOffset  = 0.375f;
                            }

                            // The hole centre is converted into each child's local space because
                            // the mesh vertices are local.
                            Vector3 center = childObject.transform.InverseTransformPoint( borderPosition + direction * holeDistanceOffset );
                            MeshUtil.makeSphericHole( filter.mesh, center + Vector3.up * holeHeightOffset, holeRadius );
                        }
                    }

                    // The base gets a hole at the wall point raised 0.5, sized by the link radius.
                    if ( isBaseMesh( childObject ) )
                    {
                        Vector3 center = childObject.transform.InverseTransformPoint( borderPosition );
                        MeshFilter filter = childObject.GetComponent<MeshFilter>();
                        if ( filter != null )
                        {
                            MeshUtil.makeSphericHole( filter.mesh, center + Vector3.up * 0.5f, otherModuleSize );
                        }
                    }
                }
            }
        }

        /// <summary>
        /// All five tags count as dome shell meshes that need link holes.
        /// </summary>
        private bool isDomeMesh( GameObject gameObject )
        {
            return gameObject.tag == "DomeOpaque" ||
                gameObject.tag == "DomeTranslucent" ||
                gameObject.tag == "DomeStaticTranslucent" ||
                gameObject.tag == "DomeStatic" ||
                gameObject.tag == "DomeMobile";
        }

        private bool isBaseMesh( GameObject gameObject )
        {
            return gameObject.tag == "DomeBase";
        }

        /// <summary>
        /// Derives the help id by stripping the prefix from the type's class name, so
        /// ModuleTypeStorage gives Storage.
        /// </summary>
        public override string getHelpId()
        {
            return mModuleType.GetType().Name.Replace( "ModuleType", string.Empty );
        }

        /// <summary>
        /// Checks a candidate spot and returns false on the first rule broken. The rules cover
        /// height, slope around the footprint, distance from the map centre, reachability by a
        /// link, clearance from constructions, trees and items. A mine that passes is also turned
        /// to face the slope.
        /// </summary>
        public bool canPlaceModule( Vector3 position, Vector3 normal, float size )
        {
            // Height check
            if ( hasFlag( ModuleType.FlagMine ) )
            {
                // Mines must sit between heights 1 and 3, on the slope they mine; everything else
                // must be at 0.1 or lower.
                if ( position.y < 1.0f || position.y > 3.0f )
                {
                    return false;
                }
            }
            else if ( position.y > 0.1f )
            {
                return false;
            }

            if ( !hasFlag( ModuleType.FlagMine ) )
            {
                // Position check
                Vector3 buildUp;
                // Eight probes on a ring of 1.5 times the half-size, four on the axes and four on
                // the diagonals. For size 10 the ring is at 7.5 and the diagonals at 7.5 / √2 ≈
                // 5.3 on each axis.
                float extent = size * 0.5f;
                extent *= Module.FlattenSize;
                float diagonal = extent / Mathf.Sqrt( 2.0f );
                Vector3[] checkPositions = new Vector3[ 8 ]
                {
                    position + new Vector3( extent, 0.0f, 0.0f ),
                    position + new Vector3(-extent, 0.0f, 0.0f ),
                    position + new Vector3( 0.0f ,  0.0f,  extent ),
                    position + new Vector3( 0.0f ,  0.0f, -extent ),
                    position + new Vector3( diagonal,  0.0f, diagonal),
                    position + new Vector3( diagonal,  0.0f, -diagonal),
                    position + new Vector3( -diagonal,  0.0f, diagonal),
                    position + new Vector3( -diagonal,  0.0f, -diagonal)
                };

                foreach ( Vector3 checkPosition in checkPositions )
                {
                    // Only the terrain layer is probed; any probe point more than 2 high rejects
                    // the spot.
                    PhysicsUtil.findFloor( checkPosition, out buildUp, 1 << (int) Layer.Terrain );
                    if ( buildUp.y > 2.0f )
                    {
                        return false;
                    }
                }
            }

            // Check distance from center (of map, not colony which will move)
            position.y = 0.0f;
            // Distance is measured on the horizontal plane from the centre of the terrain, and a
            // spot more than 375 from it is rejected.
            Vector2 mapCenter = new Vector2( GameplayConstants.TerrainSize, GameplayConstants.TerrainSize ) * 0.5f;
            float distance = (mapCenter - new Vector2( position.x, position.z )).magnitude;
            if ( distance > 375.0f )
            {
                return false;
            }

            // Once more than one construction exists, the new module must be able to link to at
            // least one existing module from this spot.
            if ( mConstructions.Count > 1 && !anyPotentialLinks( position ) )
            {
                return false;
            }

            // A vertical sphere sweep from 20 above to 20 below, with radius half-size plus
            // MinSeparation, finds painted and outdoor objects near the spot.
            RaycastHit[] hits = Physics.SphereCastAll( position + Vector3.up * 20.0f, size * 0.5f + MinSeparation, Vector3.down, 40.0f, (1 << (int) Layer.Painted) | (1 << (int) Layer.Outdoors) );
            foreach ( RaycastHit hit in hits )
            {
                GameObject hitObject    = hit.collider.gameObject.transform.root.gameObject;
                Construction construction       = mConstructionDictionary[ hitObject ];

                if ( construction != null )
                {
                    // Edge case for buildings that don't save space in links
                    if ( construction is Connection )
                    {
                        return false;
                    }

                    // Gap between the two outer edges; for example, centres 20 apart with radii 5
                    // and 6 leave 9, which just passes MinSeparation.
                    float distanceToSkin = (position - construction.getPosition()).magnitude - getRadius() - construction.getRadius();
                    if ( distanceToSkin < MinSeparation )
                    {
                        return false;
                    }
                }
                else
                {
                    Debug.LogWarning( "Not hitting construction: " + hitObject.name );
                }
            }

            // Trees must be more than half-size plus 10 away.
            if ( Physics.CheckSphere( position, size * 0.5f + 10.0f, ( 1 << (int) Layer.Trees ) ) )
            {
                return false;
            }

            // Minimum space from items
            if ( Physics.CheckSphere( position, size * 0.5f + 2.0f, ( 1 << (int) Layer.Items ) ) )
            {
                return false;
            }

            // Miners have to point towards the ore vein they are mining
            if ( hasFlag( ModuleType.FlagMine ) )
            {
                // The slope normal flattened onto the ground gives the direction the mine should
                // face.
                Vector3 project     = new Vector3( normal.x, 0.0f, normal.z );
                Vector3 orePosition = project.normalized;

                // If the mine is not facing within 30 degrees of the slope direction, face it that way
                if ( Vector3.Dot( mObject.transform.forward, orePosition ) < MathUtil.Cos30 /* cos 30 deg */ )
                {
                    mObject.transform.forward = orePosition;
                }
            }

            return true;
        }

        public override ResourceAmounts calculateCost()
        {
            return mModuleType.calculateCost(mSizeIndex);
        }

        /// <summary>
        /// Works out what recycling returns. A built module gives back a share of its cost, minus
        /// one of each resource first if it is extremely damaged. Built components add their own
        /// amounts. Links add theirs, except one link that is held back.
        /// </summary>
        public override ResourceAmounts calculateRecycleAmounts()
        {
            ResourceAmounts resourceAmounts = new ResourceAmounts();
            if (isBuilt())
            {
                resourceAmounts = calculateCost();

                // Remove one unit of each resource if in extremely bad condition
                if (isExtremelyDamaged())
                {
                    // With a cost of 5 and extreme damage, 4 is carried into the ratio step below.
                    int amountCount = resourceAmounts.getCount();
                    for (int i = 0; i < amountCount; ++i)
                    {
                        ResourceAmount resourceAmount = resourceAmounts.get(i);
                        resourceAmount.setAmount(resourceAmount.getAmount() - 1);
                    }
                }

                // Amounts are scaled by the recycle ratio and rounded up, so 4 at a ratio of 0.5
                // returns 2 and 3 returns 2.
                int amountCount2 = resourceAmounts.getCount();
                for (int i = 0; i < amountCount2; ++i)
                {
                    ResourceAmount resourceAmount = resourceAmounts.get(i);
                    resourceAmount.setAmount(Mathf.CeilToInt(resourceAmount.getAmount() * GameplayConstants.ConstructionRecycleRatio));
                }
            }

            foreach (ConstructionComponent component in mComponents)
            {
                if (component.isBuilt())
                {
                    resourceAmounts.add( component.calculateRecycleAmounts() );
                }
            }


            // With a built interior link, the first interior link found is kept out of the total;
            // every other link is included.
            if ( anyBuiltInteriorLinks() )
            {
                bool foundInteriorLink = false;
                for ( int i = 0; i < mLinks.Count; ++i )
                {
                    // Skip the first interior link, so that an entry corridor won't cause problems for other recycled modules
                    if ( mLinks[ i ].getLocation() == Location.Interior && !foundInteriorLink )
                    {
                        foundInteriorLink = true;
                        continue;
                    }

                    resourceAmounts.add( mLinks[ i ].calculateRecycleAmounts() );
                }
            }
            else
            {
                // Without built interior links, the link at index 0 is left out and the rest are
                // included.
                for ( int i = 1; i < mLinks.Count; ++i )
                {
                    resourceAmounts.add( mLinks[ i ].calculateRecycleAmounts() );
                }
            }

            return resourceAmounts;
        }

        /// <summary>
        /// True if any other registered module could be connected to this one if it stood at the
        /// given position.
        /// </summary>
        private bool anyPotentialLinks( Vector3 overridePosition )
        {
            for ( int i = 0; i < mModules.Count; ++i )
            {
                Module module   = mModules[ i ];
                if ( module != null && module != this )
                {
                    if ( Connection.canLink( this, module, overridePosition, module.getPosition() ) )
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Draws preview lines from this module's wall to the wall of every module it could link
        /// to, but only while the placement is valid. Previous lines are always removed first.
        /// </summary>
        public void showLinkableModules()
        {
            // Clear previous debug/wire rendering
            if ( mLinkableModuleLines != null )
            {
                GameObject.Destroy( mLinkableModuleLines );
            }

            if ( mValidPosition )
            {
                mLinkableModuleLines = new GameObject();
                mLinkableModuleLines.transform.parent = mObject.transform;

                int count = Construction.mConstructions.Count;
                for ( int i = 0; i < count; ++i )
                {
                    Module module = Construction.mConstructions[ i ] as Module;
                    if ( module != null && module != this )
                    {
                        if ( Connection.canLink( this, module ) )
                        {
                            Vector3 otherPosition   = module.getFloorPosition();
                            Vector3 direction       = otherPosition - getFloorPosition();
                            direction.y             = 0.0f;
                            direction.Normalize();
                            // Each line runs between the two facing wall points at floor height,
                            // not between the centres.
                            Vector3 node0           = getFloorPosition() + direction * getRadius();
                            Vector3 node1           = module.getFloorPosition() - direction * module.getRadius();
                            Util.createLine( node0, node1, mLinkableModuleLines, 0.5f, null );
                        }
                    }
                }
            }
        }

        /// <summary>
        /// After a link is removed, a built interior module rebuilds its model to undo that link's
        /// hole and re-cuts holes for the remaining built interior links. Props are then refreshed
        /// and the top is re-rendered.
        /// </summary>
        public override void removeLink( Construction construction )
        {
            base.removeLink( construction );

            if ( getLocation() == Location.Interior )
            {
                if ( isBuilt() )
                {
                    // A fresh model has no holes, so every remaining interior link's hole must be
                    // cut again below.
                    createModels( mModuleType );
                    setupLayers();
                    // Redo geometry
                    int linkCount = mLinks.Count;
                    for ( int i = 0; i < linkCount; ++i )
                    {
                        Connection link = mLinks[ i ] as Connection;
                        if ( link.isBuilt() && link.getLocation() == Location.Interior )
                        {
                            removeGeometry( link );
                        }
                    }
                }

                refreshProps();
                updateTopRender( 0.0f, true );
            }
        }

        /// <summary>
        /// Puts the whole model on the modules layer. The floor goes on Painted for interior
        /// modules or Outdoors for exterior ones, and all props on the props layer.
        /// canPlaceModule's sphere cast looks for the Painted and Outdoors layers.
        /// </summary>
        private void setupLayers()
        {
            mModel.setLayerRecursive( (int) Layer.Modules );

            if ( getLocation() == Location.Interior )
            {
                if ( mObjectFloor != null )
                {
                    mObjectFloor.setLayerRecursive( (int) Layer.Painted );
                }
            }
            else
            {
                if ( mObjectFloor != null )
                {
                    mObjectFloor.setLayerRecursive( (int) Layer.Outdoors );
                }
            }

            List<GameObject> props = mModel.findTaggedObjects( "DomeProp" );
            for ( int i = 0; i < props.Count; ++i )
            {
                props[ i ].setLayerRecursive( (int) Layer.Props );
            }
        }

        /// <summary>
        /// Feeds the power gauge shader its fill ratio and a plugged flag. The flag is 1 only while
        /// this module is the grid's power collector and the power balance is negative.
        /// </summary>
        private void updateGaugeEffect()
        {
            if ( mPowerStorageIndicator != null && mPowerStorageIndicator.isValidValue() )
            {
                GameObject gauge = mModel.findTaggedObject( "Gauge" );
                if ( gauge != null )
                {
                    float plugged = 0.0f;
                    if ( mGrid != null && mGrid.getCollector( GridResource.Power ) == this )
                    {
                        if ( mGrid.getBalance( GridResource.Power ) < 0 )
                        {
                            plugged = 1.0f;
                        }
                    }

                    Material material = gauge.GetComponent<Renderer>().material;
                    material.SetFloat( ShaderProperty.Plugged, plugged );
                    material.SetFloat( ShaderProperty.FillRatio, mPowerStorageIndicator.getRatio() );
                }
            }
        }

        /// <summary>
        /// Feeds the water tank shader the current fill ratio when a valid water indicator and a
        /// Tank object exist.
        /// </summary>
        private void updateTankEffect()
        {
            if ( mWaterStorageIndicator != null && mWaterStorageIndicator.isValidValue() )
            {
                float waterAmount = mWaterStorageIndicator.getRatio();
                GameObject tank = mModel.findTaggedObject( "Tank" );
                if ( tank != null )
                {
                    Material material = tank.GetComponent<Renderer>().material;
                    material.SetFloat( ShaderProperty.FillRatio, waterAmount );
                }
            }
        }

        /// <summary>
        /// Positions a component being placed and reports whether it may stay. With anchor
        /// locations it snaps and skips the layout rules; without them it clamps and applies the
        /// layout rules. Overlapping another component always fails.
        /// </summary>
        public bool canPlaceComponent( ConstructionComponent component )
        {
            bool valid = true;
            if ( mComponentLocations != null )
            {
                snapToComponentLocation( component );
            }
            else
            {
                clampComponentPosition( component );
                valid = isValidLayoutPosition( component );
            }

            bool intersects = intersectsAnyComponents( component );
            return intersects ? false : valid;
        }

        /// <summary>
        /// Moves the component to the nearest recorded anchor location and copies that location's
        /// rotation. It is only called when mComponentLocations exists, which onPlaced creates only
        /// with at least one entry.
        /// </summary>
        private void snapToComponentLocation( ConstructionComponent component )
        {
            SimpleTransform closestLocation = null;
            float closestDistance2 = float.PositiveInfinity;
            for ( int i = mComponentLocations.Length, count = 0; count < i; ++count )
            {
                float distance2 = (mComponentLocations[ count ].getPosition() - component.getPosition()).sqrMagnitude;
                if ( distance2 < closestDistance2 )
                {
                    closestDistance2 = distance2;
                    closestLocation = mComponentLocations[ count ];
                }
            }

            component.setPosition( closestLocation.getPosition() );
            component.setRotation( closestLocation.getRotation() );
        }

        /// <summary>
        /// Pulls a non-wall component back inside the module. The allowed distance is the radius
        /// minus the component radius, minus 1 more for cross and circular layouts. For radius
        /// 6.25, component radius 1 and a cross layout, the limit is 4.25.
        /// </summary>
        private void clampComponentPosition( ConstructionComponent component )
        {
            if ( !component.hasFlag( ComponentType.FlagWallComponent ) )
            {
                // Redo position to snap it to closest pad location
                ModuleType.LayoutType type = mModuleType.getLayoutType();
                Vector3 position = getPosition();

                // Components should not be placed at very edge of circular/cross-shaped
                // layouts because it would be impossible to walk around them
                float layoutMargin = (type == ModuleType.LayoutType.Cross || type == ModuleType.LayoutType.Circular) ? 1.0f : 0.0f;
                float maxDistance  = getRadius() - component.getRadius() - layoutMargin;

                if ( (component.getPosition() - position).sqrMagnitude > maxDistance * maxDistance )
                {
                    Vector3 summForceDirection = (component.getPosition() - position).normalized;
                    component.setPosition( position + summForceDirection * maxDistance );
                }
            }
        }

        /// <summary>
        /// True if the component overlaps any other component, or sits within 1 unit of the anchor
        /// point of a wall component.
        /// </summary>
        private bool intersectsAnyComponents( ConstructionComponent component )
        {
            for ( int i = mComponents.Count, count = 0; count < i; ++count )
            {
                ConstructionComponent other = mComponents[ count ];

                if ( other.hasFlag( ComponentType.FlagWallComponent ) )
                {
                    // Add safety distance to access spot of module props, so that placed components can't obstruct the access
                    Transform anchorPoint = other.getAnchorPoint();
                    if ( anchorPoint != null )
                    {
                        // Squared distance under 1.0 means closer than 1 unit to the wall
                        // component's access point.
                        if ( (component.getPosition() - anchorPoint.position).sqrMagnitude < 1.0f )
                        {
                            return true;
                        }
                    }
                }
                
                if ( other != component && other.intersects( component ) )
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Adjusts a component's position and rotation by its flags, then checks the layout. Wall
        /// components are pushed to the wall and faced outward. Snap modules quantize others to a
        /// grid. Rotation flags align quadrant, corridor and solar pieces. Positions near a link,
        /// or outside the cross or circular allowed area, are rejected.
        /// </summary>
        public bool isValidLayoutPosition( ConstructionComponent component )
        {
            float radius                        = getRadius();
            float size                          = component.getRadius();
            Vector3 localCenterRelativePosition = mObject.transform.InverseTransformPoint( component.getPosition() );
            ModuleType.LayoutType type          = mModuleType.getLayoutType();
            bool isModuleProp                   = component.hasFlag( ComponentType.FlagWallComponent );

            Vector3 position = getFloorPosition();

            // Module props are positioned next to the wall
            if ( component.hasFlag( ComponentType.FlagWallComponent ) )
            {
                Vector3 direction = (component.getPosition() - position);
                direction.y = 0.0f;
                direction.Normalize();

                // Hanging components go to the full radius, while others stand off by their type's
                // wall separation; either distance is then scaled by 0.95.
                float distance = component.hasFlag( ComponentType.FlagHangingComponent ) ? radius : radius - component.getComponentType().getWallSeparation();
                component.setPosition( position + direction * distance * 0.95f );

                // Rotate so that the prop is pointing outwards
                direction = -getTransform().InverseTransformDirection( direction );
                // The outward direction is reversed into local space and turned into a yaw, so the
                // prop's front faces the module centre.
                component.setRotation( Mathf.Atan2( direction.x, direction.z ) * Mathf.Rad2Deg );

                // Don't allow the prop to be placed at the static wall intersection
                Transform anchorPoint = component.getAnchorPoint();
                if ( anchorPoint != null )
                {
                    // Is access position hitting another component?
                    if ( !isClearOfComponents( anchorPoint.position ) )
                    {
                        return false;
                    }
                }
            }

            // Snaps non-wall components to a grid whose cell is 2.05 times the component radius.
            // In cross layouts each cell is shifted 0.625 out from the central aisles.
            if ( hasFlag( ModuleType.FlagSnapComponents ) && !component.hasFlag( ComponentType.FlagWallComponent ) )
            {
                float fullSize = size * 2.05f ; // Small safety margin
                float layoutOffset = (type == ModuleType.LayoutType.Cross) ? 0.625f : 0.0f;

                // Make sure positions stay on side
                if ( Math.Abs( localCenterRelativePosition.x ) > layoutOffset )
                {
                    // Coordinates beyond the aisle offset are moved 0.625 towards the axis so the
                    // grid starts at the aisle edge.
                    localCenterRelativePosition.x = localCenterRelativePosition.x - layoutOffset * Mathf.Sign( localCenterRelativePosition.x );
                }
                if ( Math.Abs( localCenterRelativePosition.z ) > layoutOffset )
                {
                    localCenterRelativePosition.z = localCenterRelativePosition.z - layoutOffset * Mathf.Sign( localCenterRelativePosition.z );
                }

                // Snap to grid 
                Vector3 quantizedPosition = MathUtil.Floor( localCenterRelativePosition / fullSize ) + new Vector3( 0.5f, 0.0f, 0.5f );
                // Floor plus 0.5 gives the centre of a cell, which is scaled back and pushed out
                // by the offset. For radius 1 in a cross layout, local x 3.0 becomes 2.375, then
                // 1.5 cells, then 2.05 * 1.5 + 0.625 = 3.7.
                localCenterRelativePosition = fullSize * quantizedPosition + MathUtil.Sign( quantizedPosition ) * layoutOffset;

                // The snapped local offset is rebuilt along the module's right and forward axes
                // and added to the floor position.
                Vector3 changedWorldPosition = mObject.transform.right * localCenterRelativePosition.x + mObject.transform.forward * localCenterRelativePosition.z;

                // Write it back
                component.setPosition( getFloorPosition() + changedWorldPosition );
            }

            // Align to casette border if close
            if ( component.hasFlag( ComponentType.FlagQuadrantAutoRotation ) )
            {
                // Turns the component by 90 degrees when its anchor lies within 0.5 of either
                // local axis. The anchor point must exist for components with this flag.
                Transform anchorPoint = component.getAnchorPoint();

                Vector3 anchorRelativeDirection = mObject.transform.InverseTransformPoint( anchorPoint.position );

                if ( Mathf.Abs( anchorRelativeDirection.x ) < 0.5f || Mathf.Abs( anchorRelativeDirection.z ) < 0.5f )
                {
                    component.setRotation( component.getRotation() + 90.0f );
                }
            }

            // Align indexed modules towards the center
            if ( component.hasFlag( ComponentType.FlagFaceCorridor ) )
            {
                // Beyond 2 units along z the component faces sideways, +90 or -90 by its x side.
                // Between 0 and 2 along z it faces 180 degrees, and otherwise 0.
                if ( Mathf.Abs( localCenterRelativePosition.z ) > 2.0f )
                {
                    component.setRotation( localCenterRelativePosition.x < 0.0f ? 90.0f : -90.0f );
                }
                else
                {
                    if ( localCenterRelativePosition.z > 0.0f && localCenterRelativePosition.z < 2.0f )
                    {
                        component.setRotation( 180.0f );
                    }
                    else
                    {
                        component.setRotation( 0.0f );
                    }
                }
            }

            // Height is dropped so the solar and layout checks below work on the horizontal plane.
            localCenterRelativePosition.y = 0.0f;

            // Align solar modules towards the nearest side
            if ( component.hasFlag( ComponentType.FlagSolarPower ) )
            {
                // A solar component further than twice its radius along either axis is turned 90
                // degrees; otherwise it keeps 0.
                float checkValue = component.getRadius() * 2.0f;
                if ( Math.Abs( localCenterRelativePosition.x ) > checkValue || Math.Abs( localCenterRelativePosition.z ) > checkValue )
                {
                    component.setRotation( 90.0f );
                }
                else
                {
                    component.setRotation( 0.0f );
                }
            }

            // Wall components too close to an interior link opening are rejected.
            if ( isNextToLink( component ) )
            {
                return false;
            }

            // Cross layout
            if ( type == ModuleType.LayoutType.Cross && !isModuleProp )
            {
                // Cross layouts need the component within radius minus 1 minus its size, and at
                // least size plus 0.25 from both local axes to keep the aisles clear. For radius
                // 7.5 and size 1, the limits are 5.5 and 1.25.
                float maxDistance = radius - 1.0f - size;
                float minDistance = size + CrossLayoutCenterSpacing;
                return localCenterRelativePosition.sqrMagnitude <= maxDistance * maxDistance && Mathf.Abs( localCenterRelativePosition.x ) >= minDistance && Mathf.Abs( localCenterRelativePosition.z ) >= minDistance;
            }
            else if ( type == ModuleType.LayoutType.Circular && !isModuleProp )
            {
                // For circular layouts the items can only be positioned right inside the outer wall
                float maxRadius = radius - 1.0f - size;
                // Circular layouts only limit the distance from the centre, strictly inside radius
                // minus 1 minus size.
                return localCenterRelativePosition.sqrMagnitude < maxRadius * maxRadius;
            }

            // Not a cross layout and no broken rule, so this must be a valid construction position
            return true;
        }

        /// <summary>
        /// Recycles and destroys every component that blocks a link opening; linkModules calls it
        /// on both modules after a connection is created.
        /// </summary>
        private void recycleLinkComponents()
        {
            for ( int i = 0; i < mComponents.Count; ++i )
            {
                ConstructionComponent component = mComponents[ i ];

                if ( isNextToLink( component ) )
                {
                    component.recycle();
                    component.destroy();
                    // Steps the index back so the same position is checked again, which is where
                    // the next component lands if destroy takes this one out of mComponents.
                    --i;
                }
            }
        }

        /// <summary>
        /// Only wall components can block an opening. One blocks an interior link when its distance
        /// to the wall point facing the link is below link radius plus component radius minus 0.5.
        /// </summary>
        private bool isNextToLink( ConstructionComponent component )
        {
            if ( component.hasFlag( ComponentType.FlagWallComponent ) )
            {
                float componentRadius = component.getRadius();
                float radius = getRadius();
                for ( int i = mLinks.Count, count = 0; count < i; ++count )
                {
                    Connection link = mLinks[ count ] as Connection;
                    if ( link.getLocation() == Location.Interior )
                    {
                        Vector3 delta       = link.getPosition() - getPosition();
                        Vector3 direction   = delta.normalized;
                        Vector3 skinPosition= getPosition() + direction * radius;
                        // For link radius 2 and component radius 1, a component closer than 2.5 to
                        // the opening counts as blocking.
                        if ( (skinPosition - component.getPosition()).magnitude < link.getRadius() + componentRadius - 0.5f )
                        {
                            return true;
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Returns null when the module has no resource storage.
        /// </summary>
        public StorageSlot findStorageSlot( Vector3 position )
        {
            if ( mResourceStorage != null )
            {
                return mResourceStorage.findFreeSlot( position );
            }

            return null;
        }

        public int getEmptyStorageSlotCount()
        {
            if ( mResourceStorage != null )
            {
                return mResourceStorage.getEmptySlotCount();
            }
            else
            {
                return 0;
            }
        }

        /// <summary>
        /// Lock changes propagate to every connection's lock visibility, and nothing happens when
        /// the state is unchanged.
        /// </summary>
        public override void setLocked( bool locked )
        {
            if ( locked != mLocked )
            {
                base.setLocked( locked );

                for ( int i = 0; i < mLinks.Count; ++i )
                {
                    Connection connection = mLinks[ i ] as Connection;
                    connection.updateLockVisibility();
                }
            }
        }

        public override List<Vector2> getResourcePositions()
        {
            return mModuleType.getResourcePositions( mSizeIndex );
        }

        public override ResourceType getRepairResource()
        {
            return mModuleType.getRepairResource();
        }

        public override float getRepairRadius()
        {
            return mRepairRadius;
        }

        /// <summary>
        /// Points the module's forward axis at the connection, horizontally as well as vertically.
        /// </summary>
        public void autoRotate( Connection connection )
        {
            mObject.transform.localRotation = Quaternion.LookRotation( (connection.getPosition() - getPosition()).normalized );
        }

        /// <summary>
        /// Half of the diameter for the current size index.
        /// </summary>
        public override float getRadius()
        {
            return ValidSizes[ mSizeIndex ] * 0.5f;
        }

        /// <summary>
        /// The floor point FloorHeight above the module origin.
        /// </summary>
        public override Vector3 getFloorPosition()
        {
            return mObject.transform.position + Vector3.up * FloorHeight;
        }

        public Indicator getPowerStorageIndicator()
        {
            return mPowerStorageIndicator;
        }

        public Indicator getWaterStorageIndicator()
        {
            return mWaterStorageIndicator;
        }

        /// <summary>
        /// Plays the first animation clip when an operator is first assigned and the second when
        /// the operator is removed. Assigning a different operator in place of an existing one
        /// plays neither.
        /// </summary>
        public void setOperatorComponent( ConstructionComponent operatorComponent )
        {
            if ( mAnimation != null )
            {
                if ( mOperatorComponent == null && operatorComponent != null )
                {
                    mAnimation.Play( mAnimationNames[ 0 ] );
                }
                else if ( mOperatorComponent != null && operatorComponent == null )
                {
                    mAnimation.Play( mAnimationNames[ 1 ] );
                }
            }

            mOperatorComponent = operatorComponent;

            if ( !isDestroyed() )
            {
                updateWarnings();
            }
        }

        /// <summary>
        /// Looks at the component types the module type allows for this size, not at the components
        /// actually installed.
        /// </summary>
        public override bool anyWaterGeneratingComponents()
        {
            ComponentType[] componentTypes = mModuleType.getComponentTypes( mSizeIndex );
            if ( componentTypes != null )
            {
                for ( int i = 0; i < componentTypes.Length; ++i )
                {
                    if ( componentTypes[ i ].getWaterGeneration() != 0 )
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        public void setTargetMeteor( GameObject meteor )
        {
            mTargetMeteor = meteor;
        }

        /// <summary>
        /// Picks a single category in a fixed order: airlock, mine, storage, power storage, water
        /// storage. A module matching several goes into the first, and one matching none gets
        /// Count.
        /// </summary>
        private Category getCategory()
        {
            if ( hasFlag( ModuleType.FlagAirlock ) )
            {
                return Category.Airlock;
            }
            else if ( hasFlag( ModuleType.FlagMine ) )
            {
                return Category.Mine;
            }
            else if ( hasFlag( ModuleType.FlagStorage ) )
            {
                return Category.Storage;
            }
            else if ( getPowerStorageCapacity() > 0 )
            {
                return Category.PowerStorage;
            }
            else if ( getWaterStorageCapacity() > 0 )
            {
                return Category.WaterStorage;
            }
            else
            {
                return Category.Count;
            }
        }

        /// <summary>
        /// Puts the model's original materials and meshes back, including any meshes changed by
        /// removeGeometry, through the model restore helpers.
        /// </summary>
        public override void restoreModel()
        {
            mModel.restoreMaterialRecursive();
            mModel.restoreMeshRecursive();
        }

        /// <summary>
        /// Gives the point where a builder should stand and the direction they face. With build
        /// tasks it works from the current task and stands in front of it by its z extent plus
        /// 0.75. Without tasks it stands one radius south of the centre, facing +z.
        /// </summary>
        public override Vector3 getBuildTarget( Vector3 currentPosition, out Vector3 direction )
        {
            if ( mBuildTasks != null && mBuildTasks.Count > 0 )
            {
                BuildTask buildTask = mBuildTasks[ Mathf.Min( mCurrentBuildTask, mBuildTasks.Count - 1 ) ];

                // Figure out which direction the object should be placed out, basically the most suitable axis
                // can either be left or right of the construction. Construction is large enough that it can be assumed
                // that only left or right matters since character will be somewhere near that horizontal plane
                Vector3 buildPosition = getPosition();
                // When the task is more than about 0.7 from the centre, the direction comes from
                // the task; otherwise it comes from the builder's position.
                if ( (buildTask.getPosition() - buildPosition).sqrMagnitude > 0.5f )
                {
                    direction = (getPosition() - buildTask.getPosition()).normalized;
                }
                else
                {
                    direction = (getPosition() - currentPosition).normalized;
                }

                // The build task chooses the final facing from the proposed direction.
                direction               = buildTask.getBuildDirection( direction );

                // Target should be in front of building object, considering object size
                return buildTask.getPosition() - direction * (buildTask.getExtents().z + 0.75f);
            }
            else
            {
                direction = Vector3.forward;
                return getPosition() - direction * getRadius();
            }
        }

        /// <summary>
        /// Before the module is built, signs attach to the module object itself rather than the
        /// anchor on top of the model.
        /// </summary>
        public override Transform getSignAnchor()
        {
            return isBuilt() ? mObjectSignAnchor.transform : mObject.transform;
        }

        public override float getSignYOffset()
        {
            return 2.5f;
        }

        public override float getSignSize()
        {
            return 2.5f;
        }

        public GameObject getModuleCamera()
        {
            return mModuleCamera;
        }

        /// <summary>
        /// A close camera is offered only when the model contains an object named ModuleCamera.
        /// </summary>
        public override bool isCloseCameraAvailable()
        {
            return mModuleCamera != null;
        }

        /// <summary>
        /// A meteor hit empties any water tank and battery this module has.
        /// </summary>
        public override void onMeteorImpact()
        {
            base.onMeteorImpact();

            // Empty water tanks
            if ( mWaterStorageIndicator != null )
            {
                mWaterStorageIndicator.setValue( 0.0f );
            }
            
            // Empty battery modules
            if ( mPowerStorageIndicator != null )
            {
                mPowerStorageIndicator.setValue( 0.0f );
            }
        }

        /// <summary>
        /// Connects two modules if allowed, then clears components blocking the new opening on both
        /// sides.
        /// </summary>
        public static void linkModules( Module module1, Module module2, bool renderTops )
        {
            if ( Connection.canLink( module1, module2 ) )
            {
                Connection link = Connection.create( module1, module2 );
                link.onUserPlaced();
                link.setRenderTop( renderTops );

                module1.recycleLinkComponents();
                module2.recycleLinkComponents();
            }
        }

        // Static find functions

        public static Module findClosest( Vector3 position )
        {
            // Nearest module of any state, by squared distance; null when none are registered.
            float closestDistance2 = float.MaxValue;
            Module result = null;

            for ( int i = mModules.Count, count = 0; count < i; ++count )
            {
                Module module = mModules[ count ];
                float distance2 = (module.getPosition() - position).sqrMagnitude;
                if ( distance2 < closestDistance2 )
                {
                    result = module;
                    closestDistance2 = distance2;
                }
            }

            return result;
        }

        /// <summary>
        /// Nearest operational storage module the character can survive in that has more empty
        /// slots than characters potentially heading there. It returns null if none qualifies or
        /// the storage list was never created.
        /// </summary>
        public static Module findStorage( Character character )
        {
            float closestDistance2 = float.MaxValue;
            Module result = null;

            Vector3 position = character.getPosition();

            List<Module> modules = mModuleCategories[ (int)Category.Storage ];

            if ( modules != null )
            {
                for ( int i = modules.Count, count = 0; count < i; ++count )
                {
                    Module module = modules[ count ];
                    // With 3 empty slots and 3 potential users the module is skipped; it needs at
                    // least 4 slots.
                    if ( module.isOperational() && module.isSurvivable( character ) && module.getEmptyStorageSlotCount() > module.getPotentialUserCount( character ) )
                    {
                        float distance2 = (module.getPosition() - position).sqrMagnitude;
                        if ( distance2 < closestDistance2 )
                        {
                            result = module;
                            closestDistance2 = distance2;
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Nearest operational module with the flag and no more than maxTargeters potential users.
        /// Interior modules also have to be survivable for the character.
        /// </summary>
        public static Module findOperational( Character character, int flag, int maxTargeters = int.MaxValue )
        {
            float closestDistance2 = float.MaxValue;
            Module result = null;

            Vector3 position = character.getPosition();

            for ( int i = mModules.Count, count = 0; count < i; ++count )
            {
                Module module = mModules[ count ];
                if ( module.hasFlag( flag ) && module.isOperational() && module.getPotentialUserCount( character ) <= maxTargeters )
                {
                    if ( module.getLocation() == Location.Exterior || module.isSurvivable( character ) )
                    {
                        float distance2 = (module.getPosition() - position).sqrMagnitude;
                        if ( distance2 < closestDistance2 )
                        {
                            result = module;
                            closestDistance2 = distance2;
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Nearest operational mine within the user limit; with highPriority set, only
        /// high-priority mines count.
        /// </summary>
        public static Module findMine( Character character, bool highPriority, int maxTargeters )
        {
            float closestDistance2 = float.MaxValue;
            Module result = null;

            Vector3 position = character.getPosition();

            List<Module> modules = mModuleCategories[ (int) Category.Mine ];

            if ( modules != null )
            {
                for ( int i = modules.Count, count = 0; count < i; ++count )
                {
                    Module module = modules[ count ];
                    if ( !highPriority || module.isHighPriority() )
                    {
                        if ( module.isOperational() && module.getPotentialUserCount( character ) <= maxTargeters )
                        {
                            float distance2 = (module.getPosition() - position).sqrMagnitude;
                            if ( distance2 < closestDistance2 )
                            {
                                result = module;
                                closestDistance2 = distance2;
                            }
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Nearest operational airlock, with a penalty for each character already heading there.
        /// Interior airlocks also have to be survivable for the character.
        /// </summary>
        public static Module findClosestAirlock( Character character, Vector3 position )
        {
            float closestDistance2  = float.MaxValue;
            Module result           = null;

            List<Module> modules = mModuleCategories[ (int) Category.Airlock];

            if ( modules != null )
            {
                for ( int i = modules.Count, count = 0; count < i; ++count )
                {
                    Module module = modules[ count ];
                    if ( module.isOperational() )
                    {
                        if ( module.getLocation() == Location.Exterior || module.isSurvivable( character ) )
                        {
                            float distance2 = (module.getPosition() - position).sqrMagnitude;
                            // Each potential user adds 10 to an offset whose square is added to
                            // the squared distance. An airlock 10 away with one user scores 100 +
                            // 100 = 200, the same as a free one about 14.1 away.
                            float hackOffset = 10.0f * module.getPotentialUserCount( character );
                            distance2 += hackOffset * hackOffset;
                            if ( distance2 < closestDistance2 )
                            {
                                result = module;
                                closestDistance2 = distance2;
                            }
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Nearest operational exterior module with the flag and no more than maxTargets targeters;
        /// interior modules are never returned.
        /// </summary>
        public static Module findOperational( Vector3 position, int flag, int maxTargets = int.MaxValue )
        {
            float closestDistance2 = float.MaxValue;
            Module result = null;

            for ( int i = mModules.Count, count = 0; count < i; ++count )
            {
                Module module = mModules[ count ];
                if ( module.hasFlag( flag ) && module.isOperational() && module.getTargeterCount() <= maxTargets )
                {
                    if ( module.getLocation() == Location.Exterior )
                    {
                        float distance2 = (module.getPosition() - position).sqrMagnitude;
                        if ( distance2 < closestDistance2 )
                        {
                            result = module;
                            closestDistance2 = distance2;
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// First operational module of the type in registration order, not the nearest.
        /// </summary>
        public static Module findOperational( ModuleType moduleType )
        {
            for ( int i = mModules.Count, count = 0; count < i; ++count )
            {
                Module module = mModules[ count ];
                if ( module.isOperational() && module.getModuleType() == moduleType )
                {
                    return module;
                }
            }

            return null;
        }

        /// <summary>
        /// First registered module of the type in any state.
        /// </summary>
        public static Module findOfType( ModuleType moduleType )
        {
            for ( int i = mModules.Count, count = 0; count < i; ++count )
            {
                Module module = mModules[ count ];
                if ( module.getModuleType() == moduleType )
                {
                    return module;
                }
            }

            return null;
        }

        // Static state functions

        public static int calculateTotalPrestige()
        {
            // Sums the prestige of built modules only; placed ones do not count.
            int prestigePoints = 0;

            for ( int i = mModules.Count, count = 0; count < i; ++count )
            {
                if ( mModules[ count ].isBuilt() )
                {
                    prestigePoints += mModules[ count ].getModuleType().getPrestige();
                }
            }

            return prestigePoints;
        }

        /// <summary>
        /// True if any built module of the type has at least the given size index.
        /// </summary>
        public static bool isModuleTypeBuilt( ModuleType moduleType, int minSize )
        {
            for ( int i = mModules.Count, count = 0; count < i; ++count )
            {
                Module module = mModules[ count ];
                if ( module.isBuilt() && module.getModuleType() == moduleType && module.getSizeIndex() >= minSize )
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// True if any module of the type at the minimum size or larger is placed but not yet
        /// built.
        /// </summary>
        public static bool isModuleTypePlaced(ModuleType moduleType, int minSize)
        {
            for (int i = mModules.Count, count = 0; count < i; ++count)
            {
                Module module = mModules[count];
                if (module.getState() == BuildableState.Placed &&
                    module.getModuleType() == moduleType &&
                    module.getSizeIndex() >= minSize )
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Uses the per-type build count kept by onBuilt and destroy instead of scanning modules.
        /// </summary>
        public static bool isModuleTypeBuilt( ModuleType moduleType )
        {
            return mModuleTypes.ContainsKey( moduleType );
        }

        /// <summary>
        /// First powered module of the type that lacks an operator.
        /// </summary>
        public static Module findUnoperated( ModuleType moduleType )
        {
            for ( int i = mModules.Count, count = 0; count < i; ++count )
            {
                Module module = mModules[ count ];
                if ( module.getModuleType() == moduleType && module.isPowered() && module.isUnoperated() )
                {
                    return module;
                }
            }

            return null;
        }

        /// <summary>
        /// Combines the chances of every working, operated module as independent tries. The result
        /// is the chance that at least one succeeds, which stays below 1 unless a module has chance
        /// 1.
        /// </summary>
        public static float calculateRadioInterceptionChance()
        {
            float interceptionChance = 0.0f;

            for ( int i = mModules.Count, count = 0; count < i; ++count )
            {
                Module module = mModules[ count ];
                if ( module.isOperational() && !module.isUnoperated() )
                {
                    float moduleChance  = module.getModuleType().getRadioInterceptionChance( module.getSizeIndex() );
                    // Two modules at 0.2 and 0.3 give 0.2 + 0.8 * 0.3 = 0.44.
                    interceptionChance  += (1.0f - interceptionChance) * moduleChance;
                }
            }

            return interceptionChance;
        }

        /// <summary>
        /// Same combination as the radio chance, using each module's disaster interception chance.
        /// </summary>
        public static float calculateDisasterInterceptionChance()
        {
            float interceptionChance = 0.0f;

            for ( int i = mModules.Count, count = 0; count < i; ++count )
            {
                Module module = mModules[ count ];
                if ( module.isOperational() && !module.isUnoperated() )
                {
                    float moduleChance  = module.getModuleType().getDisasterInterceptionChance( module.getSizeIndex() );
                    interceptionChance  += (1.0f - interceptionChance) * moduleChance;
                }
            }

            return interceptionChance;
        }

        /// <summary>
        /// Chooses the turret to engage a meteor at the position. The turret must be an operational
        /// laser without a target and in range, and its charge must be above 0.5; the highest
        /// charge wins. It returns null when none qualifies.
        /// </summary>
        public static Module findLaser( Vector3 position )
        {
            int lModuleCount                = mModules.Count;
            float lMostChargedLevel         = 0.0f;
            Module lBestTurretModule        = null;
            // 250000 is the squared range, so turrets must be within 500 units.
            float lMaxLaserTurretDistance2  = 250000.0f;

            for ( int i = 0; i < lModuleCount; ++i )
            {
                Module lCurrentModule = mModules[ i ];
                if ( !lCurrentModule.hasFlag( ModuleType.FlagAntiMeteorLaser ) || !lCurrentModule.isOperational() || lCurrentModule.mTargetMeteor != null )
                {
                    continue;
                }

                float lDist2 = (lCurrentModule.getPosition() - position).sqrMagnitude;
                // The range limit is skipped when the debug manager forces 100% interception.
                if ( lDist2 >= lMaxLaserTurretDistance2 && !DebugManager.getInstance().is100PercentInterceptionChance() )
                {
                    continue;
                }
                
                float lCurrentLevel = lCurrentModule.mLaserChargeIndicator.getValue();
                // Ties keep the earlier turret, since only a strictly higher charge replaces it.
                if ( lCurrentLevel > 0.5f && lCurrentLevel > lMostChargedLevel )
                {
                    lBestTurretModule = lCurrentModule;
                    lMostChargedLevel = lCurrentLevel;
                }
            }

            return lBestTurretModule;
        }

        /// <summary>
        /// Empties the module registry and every category list, keeping the list objects for reuse.
        /// The pending video screens and the per-type counts are left as they are.
        /// </summary>
        public static void clear()
        {
            mModules.Clear();

            for ( int i = 0; i < mModuleCategories.Length; ++i )
            {
                if ( mModuleCategories[ i ] != null )
                {
                    mModuleCategories[ i ].Clear();
                }
            }
        }

        /// <summary>
        /// Adds up the power capacity of the registered power storage modules and returns it in
        /// thousands, with integer division. Three modules of 2500 give 7.
        /// </summary>
        public static int getOverallPowerStorageCapacity()
        {
            List<Module> modules = mModuleCategories[ (int) Category.PowerStorage];
            if ( modules != null )
            {
                int moduleCount = modules.Count;
                int capacity    = 0;
                for ( int i = 0; i < moduleCount; ++i )
                {
                    capacity += modules[ i ].getPowerStorageCapacity();
                }
                // Integer division drops the remainder, so a total of 999 reports 0.
                return capacity / 1000;
            }

            return 0;
        }

        public static int getOverallWaterStorageCapacity()
        {
            List<Module> modules = mModuleCategories[ (int) Category.WaterStorage ];
            if ( modules != null )
            {
                int moduleCount = modules.Count;
                int capacity    = 0;
                for ( int i = 0; i < moduleCount; ++i )
                {
                    capacity += modules[ i ].getWaterStorageCapacity();
                }
                return capacity / 1000;
            }

            return 0;
        }

        /// <summary>
        /// Stored power across the power storage category, also in thousands and truncated.
        /// </summary>
        public static int getOverallPowerStorage()
        {
            List<Module> modules = mModuleCategories[ (int) Category.PowerStorage ];
            if ( modules != null )
            {
                int moduleCount = modules.Count;
                int total       = 0;
                for ( int i = 0; i < moduleCount; ++i )
                {
                    total += modules[ i ].getStoredPower();
                }
                return total / 1000;
            }

            return 0;
        }

        public static int getOverallWaterStorage()
        {
            List<Module> modules = mModuleCategories[ (int) Category.WaterStorage ];
            if ( modules != null )
            {
                int moduleCount = modules.Count;
                int total       = 0;
                for ( int i = 0; i < moduleCount; ++i )
                {
                    total += modules[ i ].getStoredWater();
                }
                return total / 1000;
            }

            return 0;
        }

        /// <summary>
        /// Net current power of all modules in thousands. Consumers subtract, so the result can be
        /// negative, and integer division truncates towards zero.
        /// </summary>
        public static int getOverallPowerBalance()
        {
            int moduleCount = mModules.Count;
            int total       = 0;
            for ( int i = 0; i < moduleCount; ++i )
            {
                total += mModules[ i ].getPowerGeneration();
            }

            return total / 1000;
        }

        public static int getOverallWaterBalance()
        {
            int moduleCount = mModules.Count;
            int total       = 0;
            for ( int i = 0; i < moduleCount; ++i )
            {
                total += mModules[ i ].getWaterGeneration();
            }

            return total / 1000;
        }

        /// <summary>
        /// Unlike the power and water totals, oxygen is returned unscaled.
        /// </summary>
        public static int getOverallOxygenGeneration()
        {
            int moduleCount = mModules.Count;
            int total       = 0;
            for ( int i = 0; i < moduleCount; ++i )
            {
                total += mModules[ i ].getOxygenGeneration();
            }

            return total;
        }

        /// <summary>
        /// True while video screens from newly set-up models still await the colony name.
        /// </summary>
        public static bool anyVideoScreensPending()
        {
            return mPendingVideoScreens.Count > 0;
        }

        /// <summary>
        /// Renders the colony name in upper case with the signpost subtitle into a texture and sets
        /// it as the scrolling texture of each pending screen. Entries that compare equal to null,
        /// such as destroyed objects, are skipped, and the list is emptied afterwards.
        /// </summary>
        public static void checkPendingVideoScreens()
        {
            for ( int i = 0; i < mPendingVideoScreens.Count; ++i )
            {
                if ( mPendingVideoScreens[ i ] != null )
                {
                    Material material = mPendingVideoScreens[ i ].GetComponent<Renderer>().material;
                    string videoScreenText = Colony.getInstance().getName().ToUpper();
                    Texture2D texture = TextToTextureRenderer.RenderTextToTexture( videoScreenText, StringList.get( "signpost_subtitle" ), ResourceList.getInstance().PrefabSignpostTextScene );
                    material.SetTexture( ShaderProperty.ScrollTex, texture );
                }
            }

            mPendingVideoScreens.Clear();
        }

        /// <summary>
        /// Counts registered modules of the type in any state, placed or built.
        /// </summary>
        public static int getCountOfType( ModuleType moduleType )
        {
            int moduleCount = mModules.Count;
            int count       = 0;
            for ( int i = 0; i < moduleCount; ++i )
            {
                if ( mModules[ i ].getModuleType() == moduleType )
                {
                    ++count;
                }
            }

            return count;
        }

        /// <summary>
        /// Counts only the modules of the type that are currently operational.
        /// </summary>
        public static int getOperationalCountOfType( ModuleType moduleType )
        {
            int moduleCount = mModules.Count;
            int count       = 0;
            for ( int i = 0; i < moduleCount; ++i )
            {
                if ( mModules[ i ].getModuleType() == moduleType && mModules[ i ].isOperational() )
                {
                    ++count;
                }
            }

            return count;
        }

        /// <summary>
        /// May return null for a category that has never had a module registered.
        /// </summary>
        public static List<Module> getCategoryModules( Category category )
        {
            return mModuleCategories[ (int) category ];
        }

        /// <summary>
        /// Counts every registered module, whatever its state.
        /// </summary>
        public static int getModuleCount()
        {
            return mModules.Count;
        }
    }
}
