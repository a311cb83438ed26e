// Plain stand-in of Unity (UnityEngine): Mesh and LineRenderer as data holders that keep their vertices and positions and draw nothing.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Mesh : Object
    {
        Vector3[] _vertices = new Vector3[0], _normals = new Vector3[0];
        Vector2[] _uv = new Vector2[0];
        int[] _triangles = new int[0];
        public Bounds bounds { get; set; }
        public int vertexCount => _vertices.Length;
        public int[] triangles => (int[])_triangles.Clone();
        public void Clear() { _vertices = new Vector3[0]; _normals = new Vector3[0]; _uv = new Vector2[0]; _triangles = new int[0]; bounds = default; }
        public void SetVertices(List<Vector3> v) => _vertices = v.ToArray();
        public void SetNormals(List<Vector3> n) => _normals = n.ToArray();
        /// <summary>
        /// UVs for any channel but 0 are dropped in this stub, while Unity keeps channels 0 to 7.
        /// </summary>
        public void SetUVs(int channel, List<Vector2> uvs) { if (channel == 0) _uv = uvs.ToArray(); }
        /// <summary>
        /// The submesh index is ignored here, while Unity stores the triangles on that submesh.
        /// </summary>
        public void SetTriangles(int[] triangles, int submesh) => _triangles = (int[])triangles.Clone();
        public void RecalculateBounds()
        {
            if (_vertices.Length == 0) { bounds = default; return; }
            Bounds b = new Bounds(_vertices[0], Vector3.zero);
            foreach (Vector3 v in _vertices.Skip(1)) b.Encapsulate(v);
            bounds = b;
        }
    }

    public class LineRenderer : Renderer
    {
        Vector3[] positions = new Vector3[0];
        public bool useWorldSpace { get; } = true;
        public int positionCount
        {
            get => positions.Length;
            set { Vector3[] p = positions; System.Array.Resize(ref p, Mathf.Max(0, value)); positions = p; }
        }
        public Vector3 GetPosition(int index) => positions[index];
        public void SetPosition(int index, Vector3 position) => positions[index] = position;
        public int GetPositions(Vector3[] target)
        {
            int n = Mathf.Min(target.Length, positions.Length);
            System.Array.Copy(positions, target, n);
            return n;
        }
        public void SetPositions(Vector3[] source) => System.Array.Copy(source, positions, Mathf.Min(source.Length, positions.Length));
    }
}
