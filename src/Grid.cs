/*
 * Groups connected constructions into networks and balances power and water across each one.
 * Calling calculate collects every construction reachable from a start point with a breadth-first
 * walk over links, tags each with this grid, registers the grid in a static list and computes the
 * balance at once. Later changes call requestCalculateBalance, which arms a two-second countdown
 * that updateAll runs down. Each balance pass adds up generation and consumption, looks for a
 * storage module to cover the gap, and if none can, switches consumers off. It then switches back
 * on those the remaining generation can still feed, and posts shortage warnings.
 */
using System.Collections.Generic;
using UnityEngine;


namespace Planetbase
{
    // Groups of structures that are connected to each other, used to distribute power and water.
    public class Grid
    {
        /// <summary>
        /// Bit flags that are combined with | and passed to calculateGrid and isSplitter to filter
        /// which links are followed.
        /// </summary>
        private const int FlagBuiltOnly = 1; // Only return built constructions.
        private const int FlagInteriorOnly = 2; // Only return interior constructions.

        /// <summary>
        /// Members found by the last calculate call; the balance pass and the indicator queries
        /// iterate over this set.
        /// </summary>
        private HashSet<Construction> mConstructions = new HashSet<Construction>();
        /// <summary>
        /// One entry per GridResource, indexed by the enum value in getData, so Power and Water
        /// must map to 0 and 1.
        /// </summary>
        private GridResourceData[] mData = { new GridResourceData(), new GridResourceData()};
        /// <summary>
        /// Countdown in seconds until a pending balance recalculation; zero or below means none is
        /// pending.
        /// </summary>
        private float mTimeToCalculateBalance = 0.0f;

        /// <summary>
        /// Every grid that has run calculate at least once; a grid stays here until clear is
        /// called.
        /// </summary>
        private static List<Grid> mGrids = new List<Grid>();

        private static PerformanceTimer mPerformanceTimer = new PerformanceTimer("Grid Calculation", 0);
        private static PerformanceTimer mConnectionsTimer = new PerformanceTimer("Grid Connections", 0);

        // Calculates connections in grid from a starting construction.
        public void calculate(Construction startingConstruction)
        {
            // The Contains check keeps a recalculated grid from being registered twice.
            if(!mGrids.Contains(this)) mGrids.Add(this);
            if(startingConstruction.getLinks().Count == 0) Debug.LogError("Trying to generate grid for construction with 0 links: " + startingConstruction.getName());
            mPerformanceTimer.start();
            // The set is replaced rather than merged, so constructions no longer reachable drop
            // out of this grid.
            mConstructions = calculateGrid(startingConstruction);
            foreach(Construction construction in mConstructions)
                construction.setGrid(this);
            // The balance is computed immediately and not deferred, so the new membership has
            // correct power and water flags before the next update.
            calculateBalance();
            mPerformanceTimer.check("Calculating grid", 3000);
        }

        // Checks if a construction is a point of splitting for the grid - if used it disconnects part of the grid.
        private static bool isSplitter(Construction construction, int flags)
        {
            if(construction.getLinkCount() > 0)
            {
                // With FlagBuiltOnly the neighbour must be a built link, because calculateGrid
                // skips unbuilt links and an unbuilt start would give a misleading count.
                Construction linkedConstruction = (flags & FlagBuiltOnly) == 0 ? construction.getLink(0) : construction.getBuiltLink();
                if(linkedConstruction != null)
                {
                    // Counts everything reachable from the construction itself, the construction
                    // included.
                    int gridCount = Grid.calculateGrid(construction, null, flags).Count;
                    // Walks from the neighbour with the construction excluded; if nothing depends
                    // on it, this reaches every other node. For a chain A-B-C tested at B:
                    // gridCount is 3, the walk from A reaches only {A}, so 1 differs from 3 - 1
                    // and B is a splitter.
                    int recursiveGridCount = Grid.calculateGrid(linkedConstruction, construction, flags).Count;
                    return recursiveGridCount != gridCount - 1;
                }
            }
            return false;
        }

        public static bool isSplitterConstruction(Construction construction)
        {
            // A construction with no links cannot disconnect anything.
            if(construction.getLinkCount() == 0) return false; // Trying to get onto the pads with jetpack.

            // Interior: can connections are more important as there can be attached modules.
            if(construction.getLocation() == Location.Interior)
            {
                // Checks run from the strictest filter to none, and the first that finds a split
                // returns true; interior checks ignore exterior links.
                if(isSplitter(construction, FlagBuiltOnly | FlagInteriorOnly)) return true;
                if(isSplitter(construction, FlagInteriorOnly)) return true;
            }

            // Exterior: built connection more important as there can't be attached modules.
            if(isSplitter(construction, FlagBuiltOnly)) return true;
            if(isSplitter(construction, 0)) return true;

            return false;
        }

        // Check if all existing constructions are part in the grid.
        public static bool isGridConnected(bool builtOnly)
        {
            // With no constructions the method returns false, not true.
            if(Construction.getFirst() == null) return false;
            int flags = builtOnly ? FlagBuiltOnly : 0;
            // Connectivity is judged by comparing counts: the walk from the first construction
            // must reach as many constructions as exist in total.
            return calculateGrid(Construction.getFirst(), null, flags).Count == Construction.getCount();
        }

        // Calculates grid from a starting construction. Uses breadth-first search algorithm.
        private static HashSet<Construction> calculateGrid(Construction startingConstruction, Construction excludedConstruction = null, int flags = 0)
        {
            mConnectionsTimer.start();
            // The start is always included, even if it would fail the flag filters, because only
            // links are filtered.
            HashSet<Construction> rootGrid = new HashSet<Construction>(); // Grid being calculated.
            rootGrid.Add(startingConstruction);
            HashSet<Construction> frontier = new HashSet<Construction>(); // Nodes being analized in this tier.
            HashSet<Construction> nextLevel = new HashSet<Construction>(); // Nodes to be analized in the next tier.
            nextLevel.Add(startingConstruction);
            while(nextLevel.Count > 0) // Until last level is reached.
            {
                frontier.Clear();
                // Each pass expands one tier. Nodes already in rootGrid are skipped, so cycles end
                // and every construction is visited once.
                foreach(Construction construction in nextLevel) // Analizes items from current level (nodes from the last level found).
                {
                    foreach(Construction linkedConstruction in construction.getLinks()) // Analizes connections.
                    {
                        // The excluded construction is never added, so any path that runs only
                        // through it is cut off; isSplitter depends on this.
                        if(linkedConstruction != excludedConstruction)
                        {
                            bool valid = true;
                            if((flags & FlagBuiltOnly) != 0 && !linkedConstruction.isBuilt()) valid = false; // Exclude connection to non built yet construction.
                            if((flags & FlagInteriorOnly) != 0 && linkedConstruction.getLocation() == Location.Exterior) valid = false; // Exclude connection to exterior structures (pads).
                            if(valid && !rootGrid.Contains(linkedConstruction)) frontier.Add(linkedConstruction); // Include unexistent items from the grid.
                        }
                    }
                }
                // The new tier is added before the next pass, so its members are not queued again
                // from siblings in the same tier.
                rootGrid.UnionWith(frontier); // Adds items to the grid.

                // The two sets swap roles so they can be reused; the set that was nextLevel
                // becomes the new frontier and is cleared at the top of the loop. The loop ends
                // when a tier adds nothing new.
                HashSet<Construction> transference = nextLevel;
                nextLevel = frontier;
                frontier = transference;
            }
            mConnectionsTimer.check("Calculating grid connectivity", 2000);
            return rootGrid;
        }

        public void update(float timeStep)
        {
            // Only a pending request counts down; once it reaches zero or below the balance runs
            // once and the timer stays idle.
            if(mTimeToCalculateBalance > 0.0f)
            {
                mTimeToCalculateBalance -= timeStep;
                if(mTimeToCalculateBalance <= 0.0f) calculateBalance();
            }
        }

        public void requestCalculateBalance()
        {
            // A request made while a countdown is already running does not extend it, so a burst
            // of requests produces one recalculation at most two seconds after the first.
            if(mTimeToCalculateBalance <= 0.0f) mTimeToCalculateBalance = 2.0f;
        }

        public void calculateBalance()
        {
            // Resetting the timer here means a direct call also cancels any pending deferred
            // recalculation.
            mTimeToCalculateBalance = 0.0f;
            calculateBalance(GridResource.Power);
            calculateBalance(GridResource.Water);
        }

        // Calculates balance of production or consumption of the grid.
        // Balance greater than 0 means generation is greater than consumption and the grid can recharge modules.
        // Balance less than 0 means consumption is greater and the grid must get using modules power.
        private void calculateBalance(GridResource gridResource)
        {
            HashSet<Construction> deficitStructures = new HashSet<Construction>();
            GridResourceData resourceData = getData(gridResource);
            float balance = 0.0f;
            float generation = 0.0f;
            float consumption = 0.0f;
            foreach(Construction construction in mConstructions)
            {
                // Only built, enabled and not extremely damaged constructions count; every other
                // one is marked as lacking the resource. Example: a +10 generator with consumers
                // at -4 and -8 gives balance -2, generation 10 and consumption 12.
                if(construction.isBuilt() && construction.isEnabled() && !construction.isExtremelyDamaged())
                {
                    float generationValue = getGeneration(construction, gridResource);
                    balance += generationValue;
                    if(generationValue > 0.0f) generation += generationValue;
                    if(generationValue < 0.0f) consumption -= generationValue;
                    // The check reads the flag left by the previous pass before it is reset, so
                    // deficitStructures holds constructions that were already short and may have
                    // been warned about.
                    if(!isResourceAvailable(construction, gridResource)) deficitStructures.Add(construction);
                    setResourceAvailable(construction, gridResource, true);
                }
                else setResourceAvailable(construction, gridResource, false);
            }
            // A storage module that can discharge into the deficit, or absorb the surplus, is
            // enough to keep every consumer running.
            Construction collector = findCollector(gridResource, balance);
            if(balance < 0.0f && collector == null) // If there is more consumption than generation and there's no module with resources to spare, disable constructions.
            {
                HashSet<Construction> shutdownStructures = new HashSet<Construction>();
                // Every enabled consumer is switched off first, including ones skipped above;
                // constructions that were not already short are recorded as newly shut down.
                foreach(Construction construction in mConstructions) // Shutdown structures without power or that can't generate power.
                {
                    if(getGeneration(construction, gridResource) < 0.0f && construction.isEnabled())
                    {
                        setResourceAvailable(construction, gridResource, false);
                        if(!deficitStructures.Contains(construction)) shutdownStructures.Add(construction);
                    }
                }

                float totalGeneration = generation; // Try to recover power from structures removed.
                bool recovered = true;
                // The loop repeats until a full pass re-enables nothing, so supply spreads outward
                // one link at a time from generators and already-supplied neighbours.
                while(recovered)
                {
                    recovered = false;
                    foreach(Construction construction in mConstructions)
                    {
                        if(getGeneration(construction, gridResource) < 0.0f && construction.isEnabled() && !isResourceAvailable(construction, gridResource))
                        {
                            foreach(Construction linkedConstruction in construction.getLinks()) // Enable a structure if one of it's connections has the resource.
                            {
                                // Only the first neighbour that has the resource or generates it
                                // is considered, because of the break that follows.
                                if(isResourceAvailable(linkedConstruction, gridResource) || getGeneration(linkedConstruction, gridResource) > 0.0f)
                                {
                                    float resourceConsumed = -getGeneration(construction, gridResource);
                                    // The comparison is strict, so a consumer needing exactly the
                                    // remaining generation stays off. Example: with 10 generation,
                                    // a 4 consumer switched back on leaves 6, and then an 8
                                    // consumer fails the test and stays off.
                                    if(resourceConsumed < totalGeneration)
                                    {
                                        setResourceAvailable(construction, gridResource, true);
                                        if(shutdownStructures.Contains(construction)) shutdownStructures.Remove(construction);
                                        totalGeneration -= resourceConsumed;
                                        recovered = true;
                                    }
                                    break;
                                }
                            }
                        }
                    }
                }

                // Warnings are posted only if the condensed message for that resource is not
                // already in the log, so a continuing shortage does not add new messages on every
                // pass.
                if((gridResource == GridResource.Water && !Singleton<MessageLog>.getInstance().contains(Message.StructuresNoWater)) ||
                   (gridResource == GridResource.Power && !Singleton<MessageLog>.getInstance().contains(Message.StructuresNoPower)))
                {
                    HashSet<Construction> structuresDeficit = new HashSet<Construction>();
                    structuresDeficit.UnionWith(deficitStructures);
                    structuresDeficit.UnionWith(shutdownStructures);
                    addMessage(structuresDeficit, gridResource);
                }
            }

            // The results are stored even when there is no shortage; collector may be null here.
            resourceData.setCollector(collector);
            resourceData.setBalance(balance);
            resourceData.setGeneration(generation);
            resourceData.setConsumption(consumption);
        }

        private void addMessage(HashSet<Construction> deficitStructures, GridResource gridResource)
        {
            foreach(Construction construction in deficitStructures)
            {
                // Constructions that opt out of warnings are skipped; each message is tagged with
                // a condensed key that the log can use to group shortage messages.
                if(construction.shouldDisplayWarningMessages())
                {
                    Message message = null;
                    if(gridResource == GridResource.Power)
                    {
                        string text = StringList.get("message_structure_no_power", construction.getName());
                        Texture2D icon = ResourceList.StaticIcons.PowerConsumption;
                        message = new Message(text, icon, construction, Message.FlagPowerDown);
                        message.setCondensedMessage(Message.StructuresNoPower);
                    }
                    else
                    {
                        string text = StringList.get("message_structure_no_water", construction.getName());
                        Texture2D icon = ResourceList.StaticIcons.WaterConsumption;
                        message = new Message(text, icon, construction, Message.FlagWarning);
                        message.setCondensedMessage(Message.StructuresNoWater);
                    }
                    Singleton<MessageLog>.getInstance().addMessage(message);
                }
            }
        }

        private Construction findCollector(GridResource gridResource, float balance)
        {
            foreach(Construction construction in mConstructions)
            {
                if(construction.isOperational())
                {
                    float capacity = getResourceCapacity(construction, gridResource);
                    if(capacity > 0.0f)
                    {
                        float stored = getStoredResource(construction, gridResource);
                        // A module qualifies if it has stock while there is a deficit or free
                        // space while there is a surplus. With a balance of exactly zero nothing
                        // qualifies and null is returned. The first match in set order wins.
                        if((stored > 0.0f && balance < 0.0f) || (stored < capacity && balance > 0.0f)) return construction;
                    }
                }
            }
            return null;
        }

        public Indicator getPowerGridIndicator()
        {
            foreach(Construction construction in mConstructions)
            {
                // Returns the first indicator any member supplies; which member that is follows
                // set iteration order.
                if(construction.getPowerGridIndicator() != null) return construction.getPowerGridIndicator();
            }
            return null;
        }

        public Indicator getPowerStorageIndicator()
        {
            int stored = 0;
            int capacity = 0;
            foreach(Construction construction in mConstructions)
            {
                // Only Module instances count toward storage, and their stored amounts and
                // capacities are summed whatever their state.
                Module module = construction as Module;
                if(module != null)
                {
                    stored += module.getStoredPower();
                    capacity += module.getPowerStorageCapacity();
                }
            }
            return new Indicator(StringList.get("power_storage"), ResourceList.StaticIcons.PowerStorage, IndicatorType.Storage, stored, capacity, SignType.Unknown);
        }

        public Indicator getWaterGridIndicator()
        {
            foreach(Construction construction in mConstructions)
            {
                if(construction.getWaterGridIndicator() != null) return construction.getWaterGridIndicator();
            }
            return null;
        }

        public Indicator getWaterStorageIndicator()
        {
            int stored = 0;
            int capacity = 0;
            foreach(Construction construction in mConstructions)
            {
                Module module = construction as Module;
                if(module != null)
                {
                    stored += module.getStoredWater();
                    capacity += module.getWaterStorageCapacity();
                }
            }
            return new Indicator(StringList.get("water_storage"), ResourceList.StaticIcons.Water, IndicatorType.Storage, stored, capacity, SignType.Unknown);
        }

        private float getStoredResource(Construction construction, GridResource gridResource)
        {
            if(gridResource == GridResource.Power) return construction.getStoredPower();
            if(gridResource == GridResource.Water) return construction.getStoredWater();
            return 0.0f;
        }

        private float getResourceCapacity(Construction construction, GridResource gridResource)
        {
            if(gridResource == GridResource.Power) return construction.getPowerStorageCapacity();
            if(gridResource == GridResource.Water) return construction.getWaterStorageCapacity();
            return 0.0f;
        }

        private float getGeneration(Construction construction, GridResource gridResource)
        {
            if(gridResource == GridResource.Power) return construction.getPowerGeneration();
            if(gridResource == GridResource.Water) return construction.getWaterGeneration();
            return 0.0f;
        }

        private void setResourceAvailable(Construction construction, GridResource gridResource, bool available)
        {
            if(gridResource == GridResource.Power) construction.setPower(available);
            else if(gridResource == GridResource.Water) construction.setHasWater(available);
        }

        private bool isResourceAvailable(Construction construction, GridResource gridResource)
        {
            if(gridResource == GridResource.Power) return construction.isPowered();
            if(gridResource == GridResource.Water) return construction.hasWater();
            return false;
        }

        public float getBalance(GridResource gridResource) { return getData(gridResource).getBalance(); }
        public float getGeneration(GridResource gridResource) { return getData(gridResource).getGeneration(); }
        public float getConsumption(GridResource gridResource) { return getData(gridResource).getConsumption(); }
        public Construction getCollector(GridResource gridResource) { return getData(gridResource).getCollector(); }

        private GridResourceData getData(GridResource gridResource) { return mData[(int)gridResource]; }
        public float getTotalPowerGeneration() { return mData[(int)GridResource.Power].getGeneration(); }

        public void disableAllNolVitalConstructions()
        {
            foreach(Construction construction in mConstructions)
            {
                // Vital constructions, and ones already disabled, are left unchanged.
                if(construction.isEnabled() && !construction.isVital()) construction.setEnabled(false);
            }
        }

        public void enableAllConstructions()
        {
            foreach(Construction construction in mConstructions)
            {
                if(!construction.isEnabled()) construction.setEnabled(true);
            }
        }

        // Debug methods.
        public string getDescription()
        {
            return mConstructions.Count + " constructions, " + mData[(int)GridResource.Power].getBalance() + "KW" + "\n" + mGrids.Count + " total grids" + "\n";
        }

        public static Grid getLargest()
        {
            Grid largest = null;
            int max = 0;
            // A grid must have more constructions than the best so far to replace it, so on a tie
            // the earlier one is kept; returns null if no registered grid has members.
            for(int i = 0; i < mGrids.Count; ++i)
            {
                int count = mGrids[i].mConstructions.Count;
                if(count > max)
                {
                    max = count;
                    largest = mGrids[i];
                }
            }
            return largest;
        }

        public static void updateAll(float timeStep)
        {
            // Runs down the deferred balance timer of each registered grid.
            for(int i = 0; i < mGrids.Count; ++i) mGrids[i].update(timeStep);
        }

        public static void clear()
        {
            // Only empties the registry; the grids themselves and the references constructions
            // hold to them are not touched here.
            mGrids.Clear();
        }
    }
}
