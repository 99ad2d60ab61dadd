/*
 * Ordered list of navigation nodes with a search status, starting as Full and empty. Nodes can be
 * inserted at the front and are consumed from the front through getFirstNode and popNode.
 */
using System.Collections.Generic;

namespace Planetbase
{
	// Node path towards a target.
	public class NavigationPath
	{
		public enum Status
		{
			Processing,
			Full,
			Partial,
			Blocked
		}

		private Status mStatus = Status.Full;
		private List<NavigationNode> mNodes = new List<NavigationNode>();

		public void setStatus(Status status)
		{
			mStatus = status;
		}

		public void addNodeFront(NavigationNode node)
		{
			mNodes.Insert(0, node);
		}

		public List<NavigationNode> getNodes()
		{
			return mNodes;
		}

		public bool contains(NavigationNode node)
		{
			return mNodes.Contains(node);
		}

		public bool anyNodes()
		{
			return mNodes.Count > 0;
		}

		public NavigationNode getFirstNode()
		{
			// Throws on an empty path, so check anyNodes first.
			return mNodes[0];
		}

		public void popNode()
		{
			mNodes.RemoveAt(0);
		}

		public Status getStatus()
		{
			return mStatus;
		}

		public bool isPartial()
		{
			return mStatus == Status.Partial;
		}

		public override string ToString()
		{
			return "NavPath(status: " + mStatus + ", nodes: " + mNodes.Count + ")";
		}
	}
}
