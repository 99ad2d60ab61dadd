/*
 * An integer 2D vector value type with component-wise addition and subtraction. As a struct, each
 * assignment gives an independent copy.
 */
namespace Planetbase {
    public struct Vector2i {
        public int x;
        public int y;

        public Vector2i(int x, int y) {
            this.x = x;
            this.y = y;
        }

        public static Vector2i operator +(Vector2i v1, Vector2i v2) {
            return new Vector2i(v1.x + v2.x, v1.y + v2.y);
        }

        public static Vector2i operator -(Vector2i v1, Vector2i v2) {
            return new Vector2i(v1.x - v2.x, v1.y - v2.y);
        }
    }
}
