/*
 * Advances a height field by one time step with a damped wave update, on a row-major grid where
 * node (x, y) sits at index y*gridSize.x + x. Each interior node's speed grows by the gap between
 * its four-neighbor average and its own height, and its new height is the old height plus that
 * speed, scaled by damping and by the obstruction weight. The method also reports the largest
 * absolute new height.
 */
using UnityEngine;

namespace IxdaRen.DynamicWaterSystem {
    public static class LinearWaveEqueationSolver {
        public const float MaxDt = 1.412f;

        public static void Solve(float[] field, float[] fieldNew, float[] fieldSpeed, byte[] fieldObstruction, Vector2Int gridSize, float timeDelta, float damping,
                                 out float maxValue) {
            // Stays negative infinity when the grid has no interior nodes or every interior node
            // is blocked.
            maxValue = float.NegativeInfinity;
            bool supportsObstructionField = fieldObstruction != null;
            float filterMultiplier = 1.0f;

            for (int y = 0; y < gridSize.y; y++) {
                int nodeIndex = y * gridSize.x;
                for (int x = 0; x < gridSize.x; x++) {
                    // Border nodes are never written, because their neighbor reads at ±1 and
                    // ±gridSize.x would leave the row or the array.
                    if (x > 0 && y > 0 && x < gridSize.x - 1 && y < gridSize.y - 1) {
                        if (supportsObstructionField) {
                            if (fieldObstruction[nodeIndex] == 0) {
                                // A weight of 0 leaves this node's fieldNew and speed untouched;
                                // the index must still advance here because continue skips the
                                // increment at the end of the loop.
                                nodeIndex++;
                                continue;
                            }

                            unchecked {
                                // Maps the byte to a 0..1 multiplier, so 255 passes waves fully
                                // and 128 scales them by about 0.5.
                                filterMultiplier = fieldObstruction[nodeIndex] / 255.0f;
                            }
                        }

                        // Example: neighbors 1, 1, 1, 1 and center 0 give delta 1; with timeDelta
                        // 0.5 the speed rises by 0.5 and the new height is
                        // 0.5*damping*filterMultiplier.
                        float fieldDelta =
                            (field[nodeIndex - 1] + field[nodeIndex + 1] +
                             field[nodeIndex + gridSize.x] + field[nodeIndex - gridSize.x])*0.25f - field[nodeIndex];

                        fieldSpeed[nodeIndex] += fieldDelta*timeDelta;
                        fieldNew[nodeIndex] = (field[nodeIndex] + fieldSpeed[nodeIndex])*damping*filterMultiplier;

                        float absField = fieldNew[nodeIndex] > 0 ? fieldNew[nodeIndex] : -fieldNew[nodeIndex];
                        if (absField > maxValue) {
                            maxValue = absField;
                        }
                    }

                    nodeIndex++;
                }
            }
        }
    }
}
