/*
 * Holds small integer vector structs and the grid sizing rule shared by the solver and mesh code.
 * Vector2Int truncates toward zero when built from a Vector2, so (2.7, -1.5) becomes (2, -1),
 * while Vector3Int rounds to nearest, so 2.7 becomes 3. CalculateGrid fixes node spacing from the
 * longer side, so nodes are square.
 */
using System.Linq;
using UnityEngine;

namespace IxdaRen.DynamicWaterSystem {
    public struct Vector2Int {
        public int x;
        public int y;

        public Vector2Int(int x, int y) {
            this.x = x;
            this.y = y;
        }

        public Vector2Int(Vector2 value) {
            x = (int) value.x;
            y = (int) value.y;
        }

        public override string ToString() {
            return "{" + x + ", " + y + "}";
        }

        public static implicit operator Vector2Int(Vector2 value) {
            return new Vector2Int((int)value.x, (int)value.y);
        }

        public static implicit operator Vector2(Vector2Int value) {
            return new Vector2(value.x, value.y);
        }
    }

    public struct Vector3Int {
        public int x;
        public int y;
        public int z;

        public Vector3Int(int x, int y, int z) {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public override string ToString() {
            return "{" + x + ", " + y + ", " + z + "}";
        }

        public static implicit operator Vector3Int(Vector3 value) {
            return new Vector3Int(Mathf.RoundToInt(value.x), Mathf.RoundToInt(value.y), Mathf.RoundToInt(value.z));
        }
    }

    public static class GridMath {
        public static void CalculateGrid(int resolution, Vector2 size, out Vector2Int grid, out float nodeSize) {
            // Example: resolution 10 and size (20, 5) give nodeSize 2 and grid (11, 3). The short
            // side gets floor(2.5 + 1) = 3 nodes at 0, 2 and 4, which stop short of 5; the mesh
            // builder snaps that last row to the edge.
            nodeSize = Mathf.Max(size.x, size.y)/resolution;
            grid.x = Mathf.FloorToInt(size.x/nodeSize + 1);
            grid.y = Mathf.FloorToInt(size.y/nodeSize + 1);
        }
    }
}
