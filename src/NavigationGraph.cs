/*
 * Two static graphs are kept, one per location, and getInstance picks between them. Nodes are
 * bucketed in a dictionary of square cells keyed by getCellKey, computed from the node's position
 * at the time of each call. A node must keep its x and z while it is in the graph, since
 * removeMode and the searches look it up by its current position. calculatePath hands each request
 * to an idle AStar from a pool that grows on demand, and the static update advances every busy
 * one. Blockers are counted per node, so overlapping structures stack.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Planetbase
{
	// Walkable nodes of one location: the interior graph is built by modules and connections, the exterior one is a grid over
	// the terrain that structures, rocks and ships block. Nodes are kept in square cells for nearest node look-ups, and paths
	// are calculated by A* over several updates.
	public class NavigationGraph
	{
		/// <summary>
		/// Cells are 8 units square on x and z, and FloorToInt rounds down, so x = 17 falls in cell
		/// 2 and x = -0.5 in cell -1.
		/// </summary>
		private const float CellSize = 8.0f;
		/// <summary>
		/// findNearestNode looks at most 64 rings out, about 512 units per axis. Past that it
		/// returns null.
		/// </summary>
		private const int MaxSearchRings = 64;
		private const float GridSpacing = 4.0f;
		/// <summary>
		/// With spacing 4 and radius 400, halfCount is 100 and the grid is 201 by 201, which is
		/// 40401 floor samples.
		/// </summary>
		private const float GridRadius = 400.0f;
		/// <summary>
		/// Height from which the floor is searched for below each grid or node position.
		/// </summary>
		private const float FloorSearchHeight = 75.0f;

		private static NavigationGraph mInterior = new NavigationGraph();
		private static NavigationGraph mExterior = new NavigationGraph();

		private Dictionary<long, NavigationCell> mCells = new Dictionary<long, NavigationCell>();
		private int mNodeCount;
		/// <summary>
		/// Pool of searches, reused once they are no longer busy; only clear empties it.
		/// </summary>
		private List<AStar> mAStars = new List<AStar>();

		public static NavigationGraph getInterior()
		{
			return mInterior;
		}

		public static NavigationGraph getExterior()
		{
			return mExterior;
		}

		public static NavigationGraph getInstance(Location location)
		{
			return location == Location.Interior ? mInterior : mExterior;
		}

		// Carries on with the paths being calculated.
		public static void update()
		{
			mInterior.updatePaths();
			mExterior.updatePaths();
		}

		/// <summary>
		/// Only busy searches are advanced; idle ones wait in the pool to be reused.
		/// </summary>
		private void updatePaths()
		{
			for (int i = 0; i < mAStars.Count; ++i)
			{
				if (mAStars[i].isBusy())
				{
					mAStars[i].update();
				}
			}
		}

		public NavigationPath calculatePath(Character character, Vector3 startPosition, Vector3 endPosition, int flags)
		{
			// Takes the first idle search, or adds a new one to the pool if all are busy.
			AStar aStar = null;
			for (int i = 0; i < mAStars.Count && aStar == null; ++i)
			{
				if (!mAStars[i].isBusy())
				{
					aStar = mAStars[i];
				}
			}
			if (aStar == null)
			{
				aStar = new AStar();
				mAStars.Add(aStar);
			}
			return aStar.calculatePath(this, character, startPosition, endPosition, flags);
		}

		/// <summary>
		/// Also drops the search pool, so any path still being calculated is no longer advanced.
		/// </summary>
		public void clear()
		{
			mCells.Clear();
			mNodeCount = 0;
			mAStars.Clear();
		}

		public NavigationNode addNode(Vector3 position)
		{
			NavigationNode node = new NavigationNode(position);
			NavigationCell cell;
			long key = getCellKey(position);
			// Cells are created lazily on the first node that falls in them.
			if (!mCells.TryGetValue(key, out cell))
			{
				cell = new NavigationCell();
				mCells.Add(key, cell);
			}
			cell.addNode(node);
			++mNodeCount;
			return node;
		}

		public void removeMode(NavigationNode node)
		{
			NavigationCell cell;
			// The count drops only if the node is found in the cell of its current position. Its
			// links are removed in any case.
			if (mCells.TryGetValue(getCellKey(node.getPosition()), out cell) && cell.getNodes().Contains(node))
			{
				cell.remove(node);
				--mNodeCount;
			}
			node.unlink();
		}

		// Fills the graph with a grid of nodes on the terrain around the center, each linked to its 8 neighbours.
		public void createGrid(Vector3 center)
		{
			// Starts from an empty graph, discarding any previous nodes and pending searches.
			clear();
			int halfCount = (int)(GridRadius / GridSpacing);
			int size = halfCount * 2 + 1;
			NavigationNode[,] nodes = new NavigationNode[size, size];
			for (int i = 0; i < size; ++i)
			{
				for (int j = 0; j < size; ++j)
				{
					Vector3 floor;
					// Example: for i = 0 the sample sits at center.x - 400. For i = halfCount it
					// sits on center.x.
					Vector3 position = new Vector3(center.x + (i - halfCount) * GridSpacing, FloorSearchHeight, center.z + (j - halfCount) * GridSpacing);
					if (PhysicsUtil.findFloor(position, out floor))
					{
						nodes[i, j] = addNode(floor);
						// Missing neighbours (no floor) are null, which link skips
						if (j > 0)
						{
							// Each node links back to its left, upper, upper-left and upper-right
							// neighbours only. Since link is two-way, every node ends up with its
							// 8 neighbours once the later rows are built. In row i = 0 only the j
							// - 1 link is made.
							NavigationNode.link(nodes[i, j], nodes[i, j - 1]);
						}
						if (i > 0)
						{
							NavigationNode.link(nodes[i, j], nodes[i - 1, j]);
							if (j > 0)
							{
								NavigationNode.link(nodes[i, j], nodes[i - 1, j - 1]);
							}
							if (j < size - 1)
							{
								NavigationNode.link(nodes[i, j], nodes[i - 1, j + 1]);
							}
						}
					}
				}
			}
		}

		// Puts the nodes around a position back on the floor, after the terrain there changed.
		public void snapNodesToFloor(Vector3 position, float radius)
		{
			// Only nodes within the radius on x and z are moved. A node whose floor is not found
			// keeps its old position.
			List<NavigationNode> nodes = findNodes(position, radius);
			for (int i = 0; i < nodes.Count; ++i)
			{
				Vector3 nodePosition = nodes[i].getPosition();
				Vector3 floor;
				if (PhysicsUtil.findFloor(new Vector3(nodePosition.x, FloorSearchHeight, nodePosition.z), out floor))
				{
					nodes[i].setPosition(floor);
				}
			}
		}

		/// <summary>
		/// Each call adds one count to every node in the circle. removeBlocker must be given the
		/// same position and radius to undo the same nodes.
		/// </summary>
		public void addBlocker(Vector3 position, float radius)
		{
			List<NavigationNode> nodes = findNodes(position, radius);
			for (int i = 0; i < nodes.Count; ++i)
			{
				nodes[i].addBlocker();
			}
		}

		public void removeBlocker(Vector3 position, float radius)
		{
			List<NavigationNode> nodes = findNodes(position, radius);
			for (int i = 0; i < nodes.Count; ++i)
			{
				nodes[i].removeBlocker();
			}
		}

		// Nodes within a radius on the ground plane.
		private List<NavigationNode> findNodes(Vector3 position, float radius)
		{
			List<NavigationNode> result = new List<NavigationNode>();
			// The cell range covers the bounding square of the circle. For example, x = 10 with
			// radius 5 spans cells floor(5/8) = 0 to floor(15/8) = 1.
			int minX = Mathf.FloorToInt((position.x - radius) / CellSize);
			int maxX = Mathf.FloorToInt((position.x + radius) / CellSize);
			int minZ = Mathf.FloorToInt((position.z - radius) / CellSize);
			int maxZ = Mathf.FloorToInt((position.z + radius) / CellSize);
			for (int x = minX; x <= maxX; ++x)
			{
				for (int z = minZ; z <= maxZ; ++z)
				{
					NavigationCell cell;
					if (mCells.TryGetValue(getCellKey(x, z), out cell))
					{
						List<NavigationNode> nodes = cell.getNodes();
						for (int i = 0; i < nodes.Count; ++i)
						{
							Vector3 delta = nodes[i].getPosition() - position;
							// Height is ignored. The test is strict, so a node exactly at the
							// radius is left out.
							if (delta.x * delta.x + delta.z * delta.z < radius * radius)
							{
								result.Add(nodes[i]);
							}
						}
					}
				}
			}
			return result;
		}

		// Nearest node, searching the cells ring by ring; flag 1 also accepts nodes that aren't active.
		public NavigationNode findNearestNode(Vector3 position, int flags = 0, NavigationNode excludedNode = null)
		{
			NavigationNode result = null;
			float resultDistance2 = float.MaxValue;
			int cellX = Mathf.FloorToInt(position.x / CellSize);
			int cellZ = Mathf.FloorToInt(position.z / CellSize);
			// On an empty graph the loop never runs and null is returned.
			for (int ring = 0; ring <= MaxSearchRings && mNodeCount > 0; ++ring)
			{
				// Cells of further rings are at least (ring - 1) cells away
				float ringDistance = (ring - 1) * CellSize;
				// Stops once even the nearest cell of this ring is farther than the best node
				// found. Example: a best distance of 5 (25 squared) found in ring 0 is kept
				// through ring 1, since 0 is not above 25. At ring 2, 8 squared is 64, which is
				// above 25, so the search breaks.
				if (result != null && ringDistance * ringDistance > resultDistance2)
				{
					break;
				}
				for (int x = cellX - ring; x <= cellX + ring; ++x)
				{
					// Edge columns visit every z, while middle columns jump by 2 * ring, so only
					// the ring's border cells are read. At ring 0 the single cell is read once. At
					// ring 2, a middle column reads only z = cellZ - 2 and z = cellZ + 2.
					for (int z = cellZ - ring; z <= cellZ + ring; z += (x == cellX - ring || x == cellX + ring) ? 1 : ring * 2)
					{
						NavigationCell cell;
						if (mCells.TryGetValue(getCellKey(x, z), out cell))
						{
							List<NavigationNode> nodes = cell.getNodes();
							for (int i = 0; i < nodes.Count; ++i)
							{
								NavigationNode node = nodes[i];
								float distance2 = (node.getPosition() - position).sqrMagnitude;
								// Bit 1 of flags admits inactive nodes. The excluded node is
								// skipped even when it is nearest.
								if (distance2 < resultDistance2 && node != excludedNode && ((flags & 1) != 0 || node.isActive()))
								{
									result = node;
									resultDistance2 = distance2;
								}
							}
						}
					}
				}
			}
			return result;
		}

		private static long getCellKey(Vector3 position)
		{
			return getCellKey(Mathf.FloorToInt(position.x / CellSize), Mathf.FloorToInt(position.z / CellSize));
		}

		private static long getCellKey(int x, int z)
		{
			// x goes in the high 32 bits. z is cast to uint so a negative z fills only the low 32
			// bits instead of sign-extending over x. Example: x = 1, z = -1 gives
			// 0x00000001FFFFFFFF.
			return ((long)x << 32) | (uint)z;
		}
	}
}
