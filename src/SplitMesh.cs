using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Cuts a terrain mesh into tiles of a given size on the ground plane (x, z), so each tile can be
/// culled on its own. A triangle goes to the tile that holds its centre; the tile gets its own copy
/// of the vertices it uses, with their normals, uvs and colours.
/// </summary>
public class SplitMesh
{
    private Vector2 _subMeshSize;

    public SplitMesh(Vector2 subMeshSize)
    {
        _subMeshSize = subMeshSize;
    }

    /// <summary>
    /// The tiles of mesh, one step of progressBar each.
    /// </summary>
    public List<Mesh> Split(Mesh mesh, ProgressBar progressBar)
    {
        Vector3[] vertices = mesh.vertices;
        Vector3[] normals = mesh.normals;
        Vector2[] uv = mesh.uv;
        Color[] colors = mesh.colors;
        int[] triangles = mesh.triangles;

        // Triangles of each tile, the tiles in the order they are first met.
        Dictionary<Vector2, List<int>> tileTriangles = new Dictionary<Vector2, List<int>>();
        List<Vector2> tileOrder = new List<Vector2>();
        for (int i = 0; i < triangles.Length; i += 3)
        {
            Vector3 centre = (vertices[triangles[i]] + vertices[triangles[i + 1]] + vertices[triangles[i + 2]]) / 3f;
            Vector2 tile = new Vector2(Mathf.Floor(centre.x / _subMeshSize.x), Mathf.Floor(centre.z / _subMeshSize.y));
            List<int> list;
            if (!tileTriangles.TryGetValue(tile, out list))
            {
                list = new List<int>();
                tileTriangles.Add(tile, list);
                tileOrder.Add(tile);
            }
            list.Add(triangles[i]);
            list.Add(triangles[i + 1]);
            list.Add(triangles[i + 2]);
        }

        progressBar.Reset();
        progressBar.TotalCount = tileOrder.Count;

        List<Mesh> subMeshes = new List<Mesh>();
        foreach (Vector2 tile in tileOrder)
        {
            Dictionary<int, int> newIndex = new Dictionary<int, int>();
            List<Vector3> subVertices = new List<Vector3>();
            List<Vector3> subNormals = new List<Vector3>();
            List<Vector2> subUv = new List<Vector2>();
            List<Color> subColors = new List<Color>();
            List<int> subTriangles = new List<int>();
            foreach (int index in tileTriangles[tile])
            {
                int mapped;
                if (!newIndex.TryGetValue(index, out mapped))
                {
                    mapped = subVertices.Count;
                    newIndex.Add(index, mapped);
                    subVertices.Add(vertices[index]);
                    if (normals.Length == vertices.Length)
                    {
                        subNormals.Add(normals[index]);
                    }
                    if (uv.Length == vertices.Length)
                    {
                        subUv.Add(uv[index]);
                    }
                    if (colors.Length == vertices.Length)
                    {
                        subColors.Add(colors[index]);
                    }
                }
                subTriangles.Add(mapped);
            }

            Mesh subMesh = new Mesh();
            subMesh.vertices = subVertices.ToArray();
            subMesh.normals = subNormals.ToArray();
            subMesh.uv = subUv.ToArray();
            subMesh.colors = subColors.ToArray();
            subMesh.triangles = subTriangles.ToArray();
            subMeshes.Add(subMesh);

            progressBar.Update("Splitting mesh", "tile " + tile.x + ", " + tile.y);
        }
        return subMeshes;
    }
}
