/*
 * Builds and caches grid meshes with one quad per cell of a totalWidth by totalHeight grid, split
 * across as many meshes as needed at 10833 quads each. All four vertices of a quad share the
 * cell's position, mapped into -1..1 on x and y at z 1, so each quad has zero area as built; uv
 * marks the corner and uv2 the cell. GetMeshes returns the static cache while it is intact and the
 * cell count matches, and Cleanup destroys the meshes and forces a rebuild.
 */
using UnityEngine;

namespace RALNEVAN.LowPolyCharacterPack
{
    internal class RALNEVANQuads
    {
        public RALNEVANQuads()
        {
        }

        private static bool HasMeshes()
        {
            // Returns false when nothing is cached or when any mesh has been destroyed, since a
            // destroyed Mesh compares equal to null.
            if (meshes == null)
            {
                return false;
            }
            foreach (Mesh mesh in meshes)
            {
                if (null == mesh)
                {
                    return false;
                }
            }
            return true;
        }

        public static void Cleanup()
        {
            if (meshes == null)
            {
                return;
            }
            for (int i = 0; i < meshes.Length; i++)
            {
                if (null != meshes[i])
                {
                    // The meshes carry HideFlags.DontSave, so a scene load does not destroy them
                    // and they must be destroyed here.
                    UnityEngine.Object.DestroyImmediate(meshes[i]);
                    meshes[i] = null;
                }
            }
            meshes = null;
        }

        private static Mesh GetMesh(int triCount, int triOffset, int totalWidth, int totalHeight)
        {
            Mesh mesh = new Mesh();
            mesh.hideFlags = HideFlags.DontSave;
            Vector3[] vertices = new Vector3[triCount * 4];
            Vector2[] uvArray = new Vector2[triCount * 4];
            Vector2[] uv2Array = new Vector2[triCount * 4];
            int[] triangles = new int[triCount * 6];
            for (int i = 0; i < triCount; i++)
            {
                int index = i * 4;
                int triangleIndex = i * 6;
                // Example with width 4, height 2 and quad 5: x = 1/4 = 0.25 and y = (5/4 as an
                // integer)/2 = 0.5, giving position (-0.5, 0, 1).
                int quadIndex = triOffset + i;
                float x = Mathf.Floor(quadIndex % totalWidth) / totalWidth;
                float y = Mathf.Floor(quadIndex / totalWidth) / totalHeight;
                Vector3 cellPosition = new Vector3(((x * 2f) - 1f), ((y * 2f) - 1f), 1f);
                vertices[index] = cellPosition;
                vertices[index + 1] = cellPosition;
                vertices[index + 2] = cellPosition;
                vertices[index + 3] = cellPosition;
                uvArray[index] = new Vector2(0f, 0f);
                uvArray[index + 1] = new Vector2(1f, 0f);
                uvArray[index + 2] = new Vector2(0f, 1f);
                uvArray[index + 3] = new Vector2(1f, 1f);
                uv2Array[index] = new Vector2(x, y);
                uv2Array[index + 1] = new Vector2(x, y);
                uv2Array[index + 2] = new Vector2(x, y);
                uv2Array[index + 3] = new Vector2(x, y);
                // Two triangles per quad, using corners 0,1,2 and 1,2,3 of its four vertices.
                triangles[triangleIndex] = index;
                triangles[triangleIndex + 1] = index + 1;
                triangles[triangleIndex + 2] = index + 2;
                triangles[triangleIndex + 3] = index + 1;
                triangles[triangleIndex + 4] = index + 2;
                triangles[triangleIndex + 5] = index + 3;
            }
            mesh.vertices = vertices;
            mesh.triangles = triangles;
            mesh.uv = uvArray;
            mesh.uv2 = uv2Array;
            return mesh;
        }

        public static Mesh[] GetMeshes(int totalWidth, int totalHeight)
        {
            // Only the product width*height is compared, so a 4x5 request reuses meshes built for
            // 5x4.
            if (HasMeshes() && (currentQuads == (totalWidth * totalHeight)))
            {
                return meshes;
            }
            int maxQuadsPerMesh = 10833;
            int totalCount = totalWidth * totalHeight;
            currentQuads = totalCount;
            // Example: 200 by 100 gives 20000 quads, so 2 meshes holding 10833 and 9167 quads.
            int meshCount = Mathf.CeilToInt((1f * totalCount) / (1f * maxQuadsPerMesh));
            meshes = new Mesh[meshCount];
            int index = 0;
            int meshIndex = 0;
            for (index = 0; index < totalCount; index += maxQuadsPerMesh)
            {
                // Clamp limits the last chunk to the quads that remain.
                int triCount = Mathf.Clamp(totalCount - index, 0, maxQuadsPerMesh);
                meshes[meshIndex] = GetMesh(triCount, index, totalWidth, totalHeight);
                meshIndex++;
            }
            return meshes;
        }

        private static Mesh[] meshes = null;
        private static int currentQuads;
    }
}
