/*
 * Holds a plain list of navigation nodes. addNode does not check for duplicates, remove drops only
 * the first matching entry, and getNodes returns the live list rather than a copy.
 */
namespace Planetbase
{
    using System.Collections.Generic;

    public class NavigationCell
    {
        private List<NavigationNode> mNodes = new List<NavigationNode>();

        public void addNode(NavigationNode node) {
            this.mNodes.Add(node);
        }

        public List<NavigationNode> getNodes() {
            return this.mNodes;
        }

        public void remove(NavigationNode node) {
            this.mNodes.Remove(node);
        }

        public void clear() {
            this.mNodes.Clear();
        }
    }
}
