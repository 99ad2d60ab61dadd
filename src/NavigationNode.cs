/*
 * Each node keeps its links in an array that is replaced by a new one on every added or removed
 * link. link joins two nodes both ways, and unlink removes this node from each neighbour it links
 * to. A node counts as active only while enabled and with no blocker counted on it, which
 * findNearestNode checks by default.
 */
using UnityEngine;

namespace Planetbase
{
	// A point characters can walk to, with links to the points they can walk to from it.
	public class NavigationNode
	{
		/// <summary>
		/// Shared empty array, so nodes without links allocate nothing. It is never written into,
		/// since links always get a new array.
		/// </summary>
		private static readonly NavigationNode[] NoLinks = new NavigationNode[0];

		private Vector3 mPosition;
		private NavigationNode[] mLinks = NoLinks;
		private bool mEnabled = true;
		private int mBlockerCount;		// Blockers (structures, rocks, ships) standing on the node
		private object mTag;

		public NavigationNode(Vector3 position)
		{
			mPosition = position;
		}

		public static void link(NavigationNode node1, NavigationNode node2)
		{
			linkOneWay(node1, node2);
			linkOneWay(node2, node1);
		}

		public static void linkOneWay(NavigationNode from, NavigationNode to)
		{
			// Null ends, self links and duplicates are ignored; createGrid relies on the null case
			// for samples with no floor.
			if (from != null && to != null && from != to && System.Array.IndexOf(from.mLinks, to) < 0)
			{
				NavigationNode[] links = new NavigationNode[from.mLinks.Length + 1];
				from.mLinks.CopyTo(links, 0);
				links[from.mLinks.Length] = to;
				from.mLinks = links;
			}
		}

		// Removes every link to and from this node.
		public void unlink()
		{
			for (int i = 0; i < mLinks.Length; ++i)
			{
				// This works because links are two-way. A one-way link from another node to this
				// one is not found through this node's array and stays.
				mLinks[i].removeLink(this);
			}
			mLinks = NoLinks;
		}

		private void removeLink(NavigationNode node)
		{
			int index = System.Array.IndexOf(mLinks, node);
			if (index >= 0)
			{
				NavigationNode[] links = new NavigationNode[mLinks.Length - 1];
				System.Array.Copy(mLinks, 0, links, 0, index);
				// Copies the part after the removed entry down by one. Example: [a, b, c] without
				// b copies a, then c.
				System.Array.Copy(mLinks, index + 1, links, index, links.Length - index);
				mLinks = links;
			}
		}

		public Vector3 getPosition()
		{
			return mPosition;
		}

		public void setPosition(Vector3 position)
		{
			mPosition = position;
		}

		public NavigationNode[] getLinks()
		{
			return mLinks;
		}

		public int getLinkCount()
		{
			return mLinks.Length;
		}

		public NavigationNode getLink(int index)
		{
			return mLinks[index];
		}

		public void setEnabled(bool enabled)
		{
			mEnabled = enabled;
		}

		public void addBlocker()
		{
			++mBlockerCount;
		}

		public void removeBlocker()
		{
			// Held at zero, so extra removals cannot leave a negative count that would keep the
			// node blocked.
			if (mBlockerCount > 0)
			{
				--mBlockerCount;
			}
		}

		// Walkable: enabled and not blocked.
		public bool isActive()
		{
			return mEnabled && mBlockerCount == 0;
		}

		public void setTag(object tag)
		{
			mTag = tag;
		}

		public object getTag()
		{
			return mTag;
		}
	}
}
