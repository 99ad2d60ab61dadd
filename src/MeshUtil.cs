/*
 * Mesh helpers for cutting holes and reshading. makeSphericHole drops each triangle whose three
 * vertices all lie inside a sphere. For triangles that cross the surface, it passes their inside
 * vertices to extrudeVertices, which moves them onto the sphere so the cut edge follows its shape.
 * smoothVertices works on a copy and averages the normals of vertices that share an exact
 * position.
 */
namespace Planetbase
{
    using System.Collections.Generic;
    using UnityEngine;

    public class MeshUtil
    {
        public static void makeSphericHole(Mesh mesh, Vector3 center, float radius) {
            var indices = new List<int>();
            var timer = new PerformanceTimer();

            timer.start();

            // Sized for the case where every triangle is kept, then trimmed to the real count
            // after the loop.
            var outIndices = new int[mesh.triangles.Length];
            int outIndicesIdx = 0;
            var outVertices = new Vector3[3];
            var vertices = mesh.vertices;
            float sqrRadius = radius * radius;
            int[] triangles = mesh.triangles;
            int tLength = triangles.Length;
            int triangleVertexCount = 3;
            int[] triangle = new int[triangleVertexCount];
            var outside = new bool[triangleVertexCount];

            indices.Clear();

            for (int i = 0; i < tLength; i += triangleVertexCount) {
                // triangleVertexCount is always 3
                for (int j = 0; j < triangleVertexCount; ++j) {
                    int index = triangles[i + j];

                    triangle[j] = index;
                    outVertices[j] = vertices[index];
                    // A vertex exactly on the surface counts as inside.
                    outside[j] = (outVertices[j] - center).sqrMagnitude > sqrRadius;
                }

                if (outside[0] || outside[1] || outside[2]) {
                    outIndices[outIndicesIdx++] = triangles[i];
                    outIndices[outIndicesIdx++] = triangles[i + 1];
                    outIndices[outIndicesIdx++] = triangles[i + 2];

                    if (!(outside[0] && outside[1] && outside[2])) {
                        for (int j = 0; j < triangleVertexCount; ++j) {
                            if (!outside[j]) {
                                // A shared vertex can be added more than once. Projecting it again
                                // leaves it where it is, so duplicates change nothing.
                                indices.Add(triangle[j]);
                            }
                        }
                    }
                }
            }

            System.Array.Resize<int>(ref outIndices, outIndicesIdx);
            mesh.triangles = outIndices;

            if (indices.Count > 0) {
                extrudeVertices(vertices, indices, center, radius);
                // mesh.vertices returns a copy, so the moved positions must be assigned back. The
                // vertex count does not change, so the new triangles stay valid.
                mesh.vertices = vertices;
            }

            timer.check("Removing geometry " + mesh.name + " (" + outIndices.Length / 3 + " triangles) (" + vertices.Length + " vertices)", 100);
        }

        public static void extrudeVertices(Vector3[] vertices, List<int> indices, Vector3 center, float radius) {
            foreach (var index in indices) {
                var vertex = vertices[index];
                var diffYCenter = vertex.y - center.y;

                // Near the centre's height, the vertical offset is kept and the vertex moves only
                // horizontally onto the sphere. For example, with radius 5 and an offset of 0.3,
                // the horizontal distance is sqrt(25 - 0.09) ≈ 4.991, which puts the vertex 5 from
                // the centre. Otherwise it is projected straight out along its radial direction.
                if (System.Math.Abs(diffYCenter) < 0.5f) {
                    var direction = vertex - center;
                    direction.y = 0f;
                    direction.Normalize();
                    var newLen = Mathf.Sqrt(radius * radius - diffYCenter * diffYCenter);
                    vertices[index] = center + direction * newLen + Vector3.up * diffYCenter;
                }
                else {
                    var direction = (vertex - center).normalized;
                    vertices[index] = center + direction * radius;
                }
            }
        }

        public static Mesh smoothVertices(Mesh mesh) {
            if (mesh != null) {
                var smoothedMesh = Object.Instantiate(mesh);
                var vertices = smoothedMesh.vertices;
                var normals = smoothedMesh.normals;
                var vertexCount = vertices.Length;
                // Keys use exact Vector3 equality, so positions that differ by float noise are not
                // merged.
                var normalSum = new Dictionary<Vector3, Vector3>(vertices.Length);

                for (int i = 0; i < vertexCount; ++i) {
                    var vertex = vertices[i];
                    Vector3 sum;

                    if (normalSum.TryGetValue(vertex, out sum)) {
                        normalSum[vertex] = normalSum[vertex] + normals[i];
                    }
                    else {
                        normalSum[vertex] = normals[i];
                    }
                }

                for (int i = 0; i < vertexCount; ++i) {
                    normals[i] = normalSum[vertices[i]].normalized;
                }

                smoothedMesh.normals = normals;

                return smoothedMesh;
            }

            // A null mesh gives null; the input mesh is never changed.
            return null;
        }
    }
}
