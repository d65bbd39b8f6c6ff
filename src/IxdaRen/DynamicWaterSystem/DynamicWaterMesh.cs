/*
 * Turns the wave height field into a Unity mesh. AllocateMeshData sizes the arrays and marks the
 * mesh dirty, CreateMeshGrid lays out a flat grid with triangles, UVs, colors, normals and
 * tangents, and UpdateMesh copies heights into vertex y each time it runs. Heights use the same
 * row-major index, y*_grid.x + x, as the solver. Normals come from the native library when it can
 * be used, or from managed loops otherwise.
 */
using IxdaRen.DynamicWaterSystem.Internal;
using UnityEngine;

namespace IxdaRen.DynamicWaterSystem {
    public class DynamicWaterMesh : DynamicWaterMeshBase {
        public DynamicWaterMesh(IDynamicWaterSettings settings, int resolution, Vector2 size, byte[] fieldObstruction = null)
            : base (settings, resolution, size, fieldObstruction) {
        }

        public override void UpdateMesh(float[] field, byte[] fieldObstruction) {
            // After a push _isDirty is cleared, so later calls do nothing until something sets it
            // again.
            if (!_isDirty || !IsReady) {
                return;
            }

            UpdateMeshInternal(field, fieldObstruction);

            bool calculateNormals = _settings.CalculateNormals;
            bool useFastNormals = _settings.UseFastNormals;

            // The modified vertex array must be assigned back for Unity to see it.
            // RecalculateNormals runs after this line because it works from the vertices just
            // assigned.
            _mesh.vertices = _meshData.Vertices;
            // With normals off, the mesh keeps the normals it last had, which start as straight up
            // from CreateMeshGrid.
            if (calculateNormals) {
                if (useFastNormals) {
                    _mesh.normals = _meshData.Normals;
                }
                else {
                    _mesh.RecalculateNormals();
                }
            }

            _isDirty = false;
        }

        protected void UpdateMeshInternal(float[] field, byte[] fieldObstruction) {
            bool supportsObstructionField = fieldObstruction != null;
            bool useFastNormals = _settings.UseFastNormals;
            bool calculateNormals = _settings.CalculateNormals;
            
            bool canUseNative = DynamicWaterNativeLibrary.CanUseNative;
            
            if (canUseNative) {
                DynamicWaterNativeLibrary.UpdateMeshSmooth(
                    calculateNormals,
                    useFastNormals,
                    _nodeSize,
                    _grid.x,
                    _grid.y,
                    field,
                    fieldObstruction,
                    _meshData.Vertices,
                    _meshData.Normals
                );
            } else {
                Vector3 normal = Vector3.up;
                Vector3 normalVertical = normal;
                float normalTwiceStep = 2*_nodeSize;
            
                // Heights alone are copied when normals are not wanted or Unity will recalculate
                // them.
                if (!calculateNormals || !useFastNormals) {
                    int nodeIndex = 0;
                    for (var y = 0; y < _grid.y; y++) {
                        for (var x = 0; x < _grid.x; x++) {
                            _meshData.Vertices[nodeIndex].y = field[nodeIndex];
                            nodeIndex++;
                        }
                    }
                }
                else {
                    int nodeIndex = 0;
                    for (var y = 0; y < _grid.y; y++) {
                        for (var x = 0; x < _grid.x; x++) {
                            // Border nodes and fully blocked nodes get a straight-up normal,
                            // because the central differences below read neighbors that would be
                            // out of range at borders.
                            if (x == 0 || y == 0 || x >= _grid.x - 1 || y >= _grid.y - 1 || (supportsObstructionField && fieldObstruction[nodeIndex] == 0)) {
                                normalVertical = normal;
                            }
                            else {
                                var fieldValue = field[nodeIndex] > 0 ? field[nodeIndex] : -field[nodeIndex];
                                const float epsilon = 0.0001f;
                                // The test looks only at the node's own height, so a node at rest
                                // keeps an up normal even when its neighbors are sloped.
                                if (fieldValue > epsilon) {
                                    // Central differences across two node spacings give an
                                    // unnormalized normal. Example: left 0.1, right -0.1 and
                                    // nodeSize 0.5 give (0.2, 1.0, 0), whose squared length is
                                    // 1.04.
                                    normalVertical.x = field[nodeIndex - 1] - field[nodeIndex + 1];
                                    normalVertical.z = field[nodeIndex - _grid.x] - field[nodeIndex + _grid.x];
                                    normalVertical.y = normalTwiceStep;
                                    float length = normalVertical.x*normalVertical.x + normalVertical.y*normalVertical.y + normalVertical.z*normalVertical.z;

                                    FastFunctions.FloatIntUnion u;
                                    u.i = 0;
                                    // The float's bits are read as an int, and the shift and
                                    // subtract make a first guess at one over the square root of
                                    // length. The next line refines that guess with one Newton
                                    // step, so length ends up as the reciprocal magnitude. For
                                    // 1.04 this gives about 0.981, so the normal becomes about
                                    // (0.196, 0.981, 0).
                                    u.f = length;

                                    float xhalf = 0.5f*length;
                                    u.i = 0x5f3759df - (u.i >> 1);
                                    length = u.f * (1.5f - (xhalf * u.f * u.f));

                                    normalVertical.x *= length;
                                    normalVertical.y *= length;
                                    normalVertical.z *= length;
                                }
                                else {
                                    normalVertical = normal;
                                }
                            }

                            _meshData.Normals[nodeIndex] = normalVertical;

                            _meshData.Vertices[nodeIndex].y = field[nodeIndex];

                            nodeIndex++;
                        }
                    }
                }
            }
        }

        protected override void CreateMeshGrid(byte[] fieldObstruction = null) {
            // The UV step per node is nodeSize/size, so x*tX reaches 1 at the far edge. Example:
            // size (20, 5) with nodeSize 2 gives tX 0.1 and tY 0.4.
            float texNodeSize = 1/(_size.x/_nodeSize);
            float texNodeSizeHeight = 1/(_size.y/_nodeSize);

            Vector3 normal = Vector3.up;
            Vector4 tangent = new Vector4(1f, 0f, 0f, 1f);

            // When baking, red carries the obstruction byte and fully blocked nodes turn blue
            // instead. Otherwise every node is red. colorNoData is a struct, so each assignment
            // stores its own copy of the current red value.
            Color32 colorNormal = new Color32() {r = byte.MaxValue, g = 0 , b = 0, a = 0};
            Color32 colorNoData = new Color32() {r = 0, g = 0 , b = 0, a = 0};
            Color32 colorData = new Color32() {r = 0, g = 0 , b = byte.MaxValue, a = 0};

            bool setTangents = _settings.SetTangents;
            bool bakeObstructionData = _settings.MeshBakeObstructionData && fieldObstruction != null;

            int triangleIndex = 0;
            
            for (int y = 0; y < _grid.y; y++) {
                for (int x = 0; x < _grid.x; x++) {
                    int nodeIndex = y*_grid.x + x;

                    _meshData.Vertices[nodeIndex].x = x*_nodeSize;
                    _meshData.Vertices[nodeIndex].y = 0;
                    _meshData.Vertices[nodeIndex].z = y*_nodeSize;

                    // The last row and column start no cell. Each other node starts two triangles,
                    // which gives (grid.x-1)*(grid.y-1)*6 indices, matching the size
                    // AllocateMeshData reserves.
                    if (y < _grid.y - 1 && x < _grid.x - 1) {
                        _meshData.Triangles[triangleIndex] = y*_grid.x + x;
                        _meshData.Triangles[triangleIndex + 1] = (y + 1)*_grid.x + x;
                        _meshData.Triangles[triangleIndex + 2] = y*_grid.x + x + 1;

                        _meshData.Triangles[triangleIndex + 3] = (y + 1)*_grid.x + x;
                        _meshData.Triangles[triangleIndex + 4] = (y + 1)*_grid.x + x + 1;
                        _meshData.Triangles[triangleIndex + 5] = y*_grid.x + x + 1;

                        triangleIndex += 6;
                    }

                    float tX = texNodeSize;
                    float tY = texNodeSizeHeight;

                    _meshData.UV[nodeIndex].x = x*tX;
                    _meshData.UV[nodeIndex].y = y*tY;
                    
                    if (bakeObstructionData) {
                        colorNoData.r = fieldObstruction[nodeIndex];
                        _meshData.Colors32[nodeIndex] = fieldObstruction[nodeIndex] == 0 ? colorData : colorNoData;
                    }
                    else {
                        _meshData.Colors32[nodeIndex] = colorNormal;
                    }

                    _meshData.Normals[nodeIndex] = normal;
                    
                    if (setTangents) {
                        _meshData.Tangents[nodeIndex] = tangent;
                    }

                    // Adjust texture position so the texture tiles properly
                    
                    float offset;
                    // The floored grid count can leave the last node short of or past the edge.
                    // Example: size.y 5 with nodeSize 2 puts the last row at z 4, so offset 0.5
                    // moves UV.y from 0.8 to 1.0 and z to 5. Once a vertex is snapped, the second
                    // check gives offset 0 and changes nothing.
                    if (x == _grid.x - 1) {
                        if (_meshData.Vertices[nodeIndex].x > _size.x) {
                            offset = (_size.x - _meshData.Vertices[nodeIndex].x) / _nodeSize;
                            _meshData.UV[nodeIndex].x += tX * offset;
                            _meshData.Vertices[nodeIndex].x = _size.x;
                        }
                        if (_size.x - _meshData.Vertices[nodeIndex].x < _nodeSize) {
                            offset = (_size.x - _meshData.Vertices[nodeIndex].x) / _nodeSize;
                            _meshData.UV[nodeIndex].x += tX * offset;
                            _meshData.Vertices[nodeIndex].x = _size.x;
                        }
                    }

                    if (y == _grid.y - 1) {
                        if (_meshData.Vertices[nodeIndex].z > _size.y) {
                            offset = (_size.y - _meshData.Vertices[nodeIndex].z) / _nodeSize;
                            _meshData.UV[nodeIndex].y += tY * offset;
                            _meshData.Vertices[nodeIndex].z = _size.y;
                        }
                        if (_size.y - _meshData.Vertices[nodeIndex].z < _nodeSize) {
                            offset = (_size.y - _meshData.Vertices[nodeIndex].z) / _nodeSize;
                            _meshData.UV[nodeIndex].y += tY * offset;
                            _meshData.Vertices[nodeIndex].z = _size.y;
                        }
                    }
                }
            }
        }

        protected override void AllocateMeshData() {
            // Example: grid (11, 3) needs 10*2*2*3 = 120 triangle indices and 33 vertices.
            int triangleArraySize = (_grid.x - 1)*(_grid.y - 1)*2*3;
            int verticeArraySize = _grid.x*_grid.y;
            AllocateMeshData(ref _meshData, triangleArraySize, verticeArraySize, _settings.SetTangents);

            // Marking the mesh dirty lets the first UpdateMesh push the new arrays to Unity.
            _isDirty = true;
        }
    }
}
