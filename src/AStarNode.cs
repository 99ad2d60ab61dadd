/*
 * Wraps a navigation node with the per-search values an A* search keeps: a cost so far (G), an
 * estimated total (F) and a link to the node it was reached from. Following getPreviousNode from
 * any node until a null link gives its chain of predecessors in reverse order. The scores start at
 * zero, change only through the setters, and the position is read from the wrapped node on every
 * call.
 */
namespace Planetbase
{
    using UnityEngine;

    public class AStarNode
    {
        private float mGScore;
        private float mFScore;
        private AStarNode mPreviousNode;
        private NavigationNode mNavigationNode;

        public AStarNode(NavigationNode navigationNode) {
            this.mNavigationNode = navigationNode;
        }

        public Vector3 getPosition() {
            return this.mNavigationNode.getPosition();
        }

        public void setPreviousNode(AStarNode previousNode) {
            this.mPreviousNode = previousNode;
        }

        public AStarNode getPreviousNode() {
            return this.mPreviousNode;
        }

        public void setFScore(float fscore) {
            this.mFScore = fscore;
        }

        public void setGScore(float gscore) {
            this.mGScore = gscore;
        }

        public float getGScore() {
            return this.mGScore;
        }

        public float getFScore() {
            return this.mFScore;
        }

        public NavigationNode getNavigationNode() {
            return this.mNavigationNode;
        }
    }
}
