/*
 * Finds a path between two positions on a navigation graph with A*, spreading the search over
 * several calls. calculatePath resets the search, returns a NavigationPath at once and runs the
 * first update. While isBusy is true, each further update call resumes the same search with a
 * higher iteration cap and a larger heuristic weight. The final status and nodes are written into
 * that same path object. The open and closed sets, iteration count and update index carry over
 * between calls, so one instance runs one search at a time.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Planetbase
{
    public class AStar
    {
        public AStar()
        {
        }

        /// <summary>
        /// Returns null while a search is still running. If either position has no nearest node,
        /// the path comes back Blocked and the first update ends at once on the empty open set.
        /// </summary>
        public NavigationPath calculatePath(NavigationGraph graph, Character character, Vector3 startPosition, Vector3 endPosition, int flags)
        {
            if (mBusy)
            {
                return null;
            }

            mCharacter = character;

            mOpenNodes.Clear();
            mClosedNodes.Clear();

            mFlags = flags;

            mStartNode = new AStarNode(graph.findNearestNode(startPosition, flags));
            mEndNode = new AStarNode(graph.findNearestNode(endPosition, flags));

            if (mStartNode.getNavigationNode() != null && mEndNode.getNavigationNode() != null)
            {
                mOpenNodes.Add(mStartNode.getNavigationNode(), mStartNode);

                mStartNode.setFScore(heuristic(mStartNode, mEndNode, HeuristicWeights[0]));
            }

            mUpdateIndex = 0;
            mIterationCount = 0;
            mPath = new NavigationPath();
            if ( mStartNode.getNavigationNode() == null ||
                 mEndNode.getNavigationNode() == null )
            {
                mPath.setStatus(NavigationPath.Status.Blocked);
                mBusy = false;
            }
            else
            {
                mPath.setStatus(NavigationPath.Status.Processing);
                mBusy = true;
            }

            // Initial pass to quickly determine the shortest path.
            update();

            return mPath;
        }

        public bool isBusy()
        {
            return mBusy;
        }

        /// <summary>
        /// Each call takes the next cap and weight; the iteration count is cumulative, so the first
        /// call stops after passing 100 and the second after passing 500. The sixth call starts at
        /// 1301 and the loop stops at 1500, equal to its cap, so it never returns early and always
        /// clears mBusy. mUpdateIndex is reset only in calculatePath, so more than six calls per
        /// search would index past the arrays.
        /// </summary>
        public void update()
        {
            mAStarTimer.start();

            float heuristicWeight = HeuristicWeights[mUpdateIndex];
            int updateIteration = UpdateIterations[mUpdateIndex];
            mUpdateIndex++;

            AStarNode lowestCostNode = null;

            // Update f scores with the current heuristic.
            foreach (var node in mOpenNodes.Values)
            {
                node.setFScore(node.getGScore() + heuristic(node, mEndNode, heuristicWeight));
            }
            
            while (mOpenNodes.Count > 0 && mIterationCount < AStarMaxIterations)
            {
                ++mIterationCount;

                // Returning here leaves mBusy true and the path in Processing; the next call
                // resumes from the stored count.
                if (mIterationCount > updateIteration)
                {
                    mAStarTimer.check("A* " + mIterationCount + " iterations", 3);
                    return;
                }

                float lowestCost = float.MaxValue;
                foreach (var node in mOpenNodes.Values)
                {
                    float cost = node.getFScore();
                    if (cost < lowestCost)
                    {
                        lowestCostNode = node;
                        lowestCost = cost;
                    }
                }

                // Stop once the goal is the cheapest open node; it stays in the open set, so the
                // status below becomes Full.
                if (lowestCostNode.getNavigationNode() == mEndNode.getNavigationNode())
                {
                    break;
                }

                // Move node from open to closed list.
                mOpenNodes.Remove(lowestCostNode.getNavigationNode());
                mClosedNodes.Add(lowestCostNode.getNavigationNode(), lowestCostNode);

                // Go along the active links of the current node.
                var links = lowestCostNode.getNavigationNode().getLinks();
                if (links == null)
                {
                    continue;
                }

                for (int i = 0, end = links.Length; i < end; ++i)
                {
                    var link = links[i];
                    // Inactive links are followed only when bit 1 of the flags passed to
                    // calculatePath is set.
                    if (!link.isActive() && (mFlags & 1) == 0)
                    {
                        continue;
                    }

                    // Ignore nodes on the closed list.
                    if (mClosedNodes.ContainsKey(link))
                    {
                        // Closed nodes are never reopened, even if a cheaper route to them turns
                        // up later.
                        continue;
                    }

                    // Parent cost plus the straight-line step, e.g. parent g 4 and a step from
                    // (0,0,0) to (3,4,0) gives 9.
                    float gScore = lowestCostNode.getGScore() + (link.getPosition() - lowestCostNode.getPosition()).magnitude;
                    AStarNode linkNode;
                    if (mOpenNodes.TryGetValue(link, out linkNode))
                    {
                        // Already on the open list. Update it with the new score.
                        if (gScore < linkNode.getGScore())
                        {
                            linkNode.setPreviousNode(lowestCostNode);
                            linkNode.setGScore(gScore);
                            linkNode.setFScore(gScore + heuristic(linkNode, mEndNode, heuristicWeight));
                        }
                    }
                    else
                    {
                        // Add link to the open list.
                        linkNode = new AStarNode(link);
                        linkNode.setPreviousNode(lowestCostNode);
                        linkNode.setGScore(gScore);
                        linkNode.setFScore(gScore + heuristic(linkNode, mEndNode, heuristicWeight));
                        mOpenNodes.Add(link, linkNode);
                    }
                }
            }

            // A non-empty open set means the loop stopped at the goal or at AStarMaxIterations;
            // the second case gives Partial, a path to the last node expanded.
            if (mOpenNodes.Count > 0)
            {
                mPath.setStatus(mIterationCount < AStarMaxIterations ? NavigationPath.Status.Full : NavigationPath.Status.Partial);

                // Reconstruct the path from the nodes we found.
                for (AStarNode node = lowestCostNode; node != null; node = node.getPreviousNode())
                {
                    // Adding at the front while walking back from the last node leaves the path
                    // ordered from start to goal.
                    mPath.addNodeFront(node.getNavigationNode());
                }
            }
            else
            {
                // The open set ran dry without reaching the goal, so no route exists over the
                // allowed links.
                mPath.setStatus(NavigationPath.Status.Blocked);
            }

            mAStarTimer.check("A* " + mIterationCount + " iterations", 3);
            mBusy = false;
        }

        /// <summary>
        /// Straight-line distance times weight, e.g. distance 10 with weight 3 gives 30; weights
        /// above 1 favour nodes near the goal over the shortest route.
        /// </summary>
        public static float heuristic(AStarNode nodeA, AStarNode nodeB, float weight)
        {
            return weight * (nodeA.getPosition() - nodeB.getPosition()).magnitude;
        }

        /// <summary>
        /// Both arrays are indexed by mUpdateIndex, so they must have the same length.
        /// </summary>
        public static readonly int[]   UpdateIterations = { 100, 500, 900, 1100, 1300, 1500 };
        public static readonly float[] HeuristicWeights = { 1, 1, 3, 6, 8, 10 };
        /// <summary>
        /// Taken from the last cap, 1500, so the final update's cap and the overall limit are the
        /// same.
        /// </summary>
        public static readonly int     AStarMaxIterations = UpdateIterations[UpdateIterations.Length - 1];
        
        private int                    mFlags;
        private Character              mCharacter;
        private NavigationPath         mPath;
        private AStarNode              mStartNode;
        private AStarNode              mEndNode;
        private int                    mUpdateIndex;
        private int                    mIterationCount;
        /// <summary>
        /// Set by calculatePath when both end nodes exist, cleared when update completes.
        /// </summary>
        private bool                   mBusy;
        private Dictionary<NavigationNode, AStarNode> mOpenNodes   = new Dictionary<NavigationNode, AStarNode>();
        private Dictionary<NavigationNode, AStarNode> mClosedNodes = new Dictionary<NavigationNode, AStarNode>();
        private PerformanceTimer       mAStarTimer = new PerformanceTimer("A*");
    }
}
