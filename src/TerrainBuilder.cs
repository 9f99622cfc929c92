/*
 * Splits a source mesh into one mesh per vertex color plus one collision mesh that holds every
 * triangle. Build resets the progress bar, runs GenerateMeshes and then calls CreatePrefab.
 * Triangles are grouped into MeshHelper instances keyed by color, which are held in _meshes. Each
 * group then becomes a child of a new root GameObject. Colored groups get MeshFilter and
 * MeshRenderer children, optionally tiled by SplitMesh, and the collision group gets a
 * MeshCollider.
 */
using UnityEngine;
using System.Collections.Generic;

public class TerrainBuilder : MonoBehaviour
{
    [System.Serializable]
    public class CourseMaterial
    {
        public Material Material;
        public string Name;
        public Color VertexColor = Color.white;
        public bool SplitMesh = true;
    }

    /// <summary>
    /// Gathers the triangles of one color group and shares any vertex whose position repeats.
    /// </summary>
    private class MeshHelper
    {
        private Color _color;
        private List<Vector3> _vertices = new List<Vector3>();
        private List<Vector2> _uvs = new List<Vector2>();
        private List<Vector3> _normals = new List<Vector3>();
        private List<int> _triangles = new List<int>();

        public MeshHelper(Color color)
        {
            _color = color;
        }

        public Mesh CreateMesh()
        {
            Mesh mesh;

            // The collision mesh carries only positions and triangles, with no colors, normals or
            // uv.
            if (_color == kCollisionColor)
            {
                mesh = new Mesh();
                mesh.vertices = _vertices.ToArray();
                mesh.triangles = _triangles.ToArray();   
            }
            else
            {
                mesh = new Mesh();
                mesh.vertices = _vertices.ToArray();

                var colors = new Color[_vertices.Count];
                for (int i = 0; i < colors.Length; i++)
                    colors[i] = _color;

                mesh.colors = colors;
                mesh.normals = _normals.ToArray();
                mesh.uv = _uvs.ToArray();
                mesh.triangles = _triangles.ToArray();

                mesh.Optimize();            
            }

            return mesh;
        }

        public void AddTriangleVertex(Vector3 pos, Vector2 uv, Vector3 normal)
        {
            // The linear search makes each added vertex cost O(n). A vertex at an existing
            // position reuses the first uv and normal stored there, so a seam with two uv values
            // at one point keeps only the first.
            var index = _vertices.FindIndex(x => x == pos);

            if (index == -1)
            {
                _vertices.Add(pos);
                _uvs.Add(uv);
                _normals.Add(normal);

                index = _vertices.Count - 1;
            }

            _triangles.Add(index);
        }
    }

    /// <summary>
    /// Transparent black is reserved as the collider key, so source triangles with this vertex
    /// color merge into the collision group.
    /// </summary>
    public static readonly Color kCollisionColor = new Color(0, 0, 0, 0);
    public Mesh MeshToBuild;
    public Vector2 SubMeshSize = new Vector2(50, 50);
    public CourseMaterial[] Materials;

    GameObject _meshGO;
    Dictionary<Color, MeshHelper> _meshes = new Dictionary<Color, MeshHelper>();
    ProgressBar _progressBar = new ProgressBar("Building...");

    [ContextMenu ("Build Now")]
    public void Build()
    {
        _progressBar.Reset();
        GenerateMeshes();
        CreatePrefab();
    }

    void GenerateMeshes()
    {
        _meshes.Clear();
        // Added up front so the collider group exists even when the source mesh has no triangles.
        _meshes[kCollisionColor] = new MeshHelper(kCollisionColor);

        var tris = MeshToBuild.triangles;
        var vertices = MeshToBuild.vertices;
        var uv = MeshToBuild.uv;
        var normals = MeshToBuild.normals;
        var colors = MeshToBuild.colors;
        // The source mesh needs colors, uv and normals for every vertex, or the indexing below
        // throws.
        SetProgressBarTotalCount(tris.Length);

        for (int i = 0; i < tris.Length; i+= 3)
        {
            // Only the first vertex's color picks the group for the whole triangle.
            var color = colors[tris[i]];
            if (!_meshes.ContainsKey(color))
            {
                _meshes.Add(color, new MeshHelper(color));
            }
 
            var meshHelper = _meshes[color];
            meshHelper.AddTriangleVertex(vertices[tris[i]], uv[tris[i]], normals[tris[i]]);
            meshHelper.AddTriangleVertex(vertices[tris[i + 1]], uv[tris[i + 1]], normals[tris[i + 1]]);
            meshHelper.AddTriangleVertex(vertices[tris[i + 2]], uv[tris[i + 2]], normals[tris[i + 2]]);

            // Every triangle is also copied into the collision group, whatever its color.
            meshHelper = _meshes[kCollisionColor];
            meshHelper.AddTriangleVertex(vertices[tris[i]], uv[tris[i]], normals[tris[i]]);
            meshHelper.AddTriangleVertex(vertices[tris[i + 1]], uv[tris[i + 1]], normals[tris[i + 1]]);
            meshHelper.AddTriangleVertex(vertices[tris[i + 2]], uv[tris[i + 2]], normals[tris[i + 2]]);

            _progressBar.Update("Generate meshes based on vertex color...", string.Empty);
        }

        _meshGO = new GameObject();
        _meshGO.name = MeshToBuild.name + "Gen";

        foreach (var kvp in _meshes)
        {   
            var colorEntiry = new GameObject();
            colorEntiry.name = GetColorName(kvp.Key);
            colorEntiry.transform.parent = _meshGO.transform;

            int counter = 0;

            var unsplitMesh = kvp.Value.CreateMesh();
            // The collision mesh is never split and never rendered.
            if (kvp.Key != kCollisionColor)
            {
                List<Mesh> subMeshes = new List<Mesh>();
                // The split meshes come from unsplitMesh, which is cut into pieces of SubMeshSize.
                if (IsSplitMesh(kvp.Key)) {
                    var splitMesh = new SplitMesh(SubMeshSize);
                    subMeshes = splitMesh.Split(unsplitMesh, _progressBar);    
                }
                else
                {
                    subMeshes.Add(unsplitMesh);
                }

                foreach(var mesh in subMeshes) {
                    var go = new GameObject();
                    go.name = "Mesh" + counter++;
                    go.transform.parent = colorEntiry.transform;
                    go.layer = 13;

                    go.AddComponent<MeshFilter>().mesh = mesh;
                    go.AddComponent<MeshRenderer>().material = GetMaterial (kvp.Key);
                }
            }
            else
            {
                colorEntiry.layer = 14;

                var collider = colorEntiry.AddComponent<MeshCollider>();
                collider.sharedMesh = unsplitMesh;
                collider.smoothSphereCollisions = true;
            }
        }
    }


    /// <summary>
    /// Colors with no entry fall back to the first material, so Materials must not be empty.
    /// </summary>
    Material GetMaterial(Color color)
    {
        foreach(var m in Materials)
        {
            if (m.VertexColor == color)
                return m.Material;
        }
        return Materials[0].Material;
    }

    /// <summary>
    /// A color with no entry is named by its r, g, b floats, for example "1, 0, 0".
    /// </summary>
    string GetColorName(Color color)
    {
        if (color == kCollisionColor)
        {
            return "Collider";
        }

        foreach(var m in Materials)
        {
            if (m.VertexColor == color)
                return m.Name;
        }
        return color.r.ToString() + ", " + color.g.ToString() + ", " + color.b.ToString();
    }

    /// <summary>
    /// The collider and any unlisted color stay whole.
    /// </summary>
    bool IsSplitMesh(Color color)
    {
        if (color == kCollisionColor)
            return false;

        foreach(var m in Materials)
        {
            if (m.VertexColor == color)
                return m.SplitMesh;
        }
        return false;
    }

    void SetProgressBarTotalCount(int totalTriangles)
    {
        // processes through every triangle once
        var genPass = totalTriangles / 3;

        // processes through every triangle a second time
        var uvPass = totalTriangles / 3;

        // optimizing the mesh takes longer, but who knows how long
        var optimizePass = 300; 

        // 300 triangle indices give 100 + 100 + 300 = 500. GenerateMeshes advances the bar once
        // per triangle, which covers the first 100 of these.
        _progressBar.TotalCount = genPass + uvPass + optimizePass;
    }

    void CreatePrefab()
    {
    }
}
