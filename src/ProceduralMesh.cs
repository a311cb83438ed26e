/*
 * Builds simple Unity meshes from triangles described point by point. Generators clear one shared
 * static builder, add triangles of Points carrying position, normal and UV, and call generate.
 * generate welds matching points into shared vertices and writes vertices, normals, UVs and
 * indices into the given mesh, creating one when it is null. Because the builder is shared,
 * generator calls must not interleave.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public static class ProceduralMesh
{
    public class Point
    {
        public Vector3 vertice;
        public Vector3 normal;
        public Vector2 uv;

        public Point(Vector3 vertice, Vector3 normal, Vector2 uv)
        {
            this.vertice = vertice;
            this.normal = normal;
            this.uv = uv;
        }
    }
    /// <summary>
    /// Three Points in winding order, emitted by generate as one triangle.
    /// </summary>
    public class Triangle : List<Point>
    {
        public Triangle(Point point0, Point point1, Point point2)
        {
            Add(point0);
            Add(point1);
            Add(point2);
        }
    }
    public class ProceduralMeshBuilder : List<Triangle>
    {
        public void addTriangle(Point point0, Point point1, Point point2)
        {
            Add(new Triangle(point0, point1, point2));
        }
        /// <summary>
        /// Passed by ref so a null mesh can be replaced by a new one that the caller then holds.
        /// </summary>
        public void generate(ref Mesh mesh)
        {
            if (mesh == null)
            {
                mesh = new Mesh();
                mesh.name = "proc_" + Mathf.FloorToInt(UnityEngine.Random.value * 1000);
            }

            List<Vector3> vertices = new List<Vector3>(this.Count * 3);
            List<Vector3> normals = new List<Vector3>(this.Count * 3);
            List<Vector2> uvs = new List<Vector2>(this.Count * 3);
            List<int> triangles = new List<int>(this.Count * 3);

            int indice = 0;
            for (int i = 0; i < this.Count; i++)
            {
                for (int j = 0; j < this[i].Count; j++)
                {
                    Point point = this[i][j];

                    // Compares against the first vertex within 0.001 in position only; if its
                    // normal or UV differs, a new vertex is added even when a later one would
                    // match. The linear search makes cost grow with the square of the point count.
                    int pos = vertices.FindIndex(vertice => Vector3.Distance(vertice, point.vertice) < 0.001f);
                    if (pos != -1 && Vector3.Distance(normals[pos], point.normal) < 0.001f && Vector2.Distance(uvs[pos], point.uv) < 0.01f)
                    {
                        triangles.Add(pos);
                    }
                    else
                    {
                        vertices.Add(point.vertice);
                        normals.Add(point.normal);
                        uvs.Add(point.uv);

                        triangles.Add(indice);

                        indice++;
                    }
                }
            }

            // Old data is cleared before the new arrays are set, so a reused mesh takes the new
            // vertex count.
            if (mesh.vertexCount > 0) mesh.Clear();

            mesh.SetVertices(vertices);
            mesh.SetNormals(normals);
            mesh.SetUVs(0, uvs);
            mesh.SetTriangles(triangles.ToArray(), 0);
            mesh.RecalculateBounds();
        }
    }

    static ProceduralMeshBuilder builder = new ProceduralMeshBuilder();

    #region -----------Generators
    /// <summary>
    /// A size.x by size.y quad in the XY plane at depth offset.z, facing -Z; the two shared corners
    /// weld, giving 4 vertices and 6 indices.
    /// </summary>
    public static void generatePlane(ref Mesh mesh, Vector2 size, Vector3 offset)
    {
        builder.Clear();
        builder.addTriangle(
            new Point(new Vector3(-size.x * 0.5f + offset.x, -size.y * 0.5f + offset.y, offset.z), Vector3.back, Vector2.zero),
            new Point(new Vector3(-size.x * 0.5f + offset.x, size.y * 0.5f + offset.y, offset.z), Vector3.back, Vector2.up),
            new Point(new Vector3(size.x * 0.5f + offset.x, -size.y * 0.5f + offset.y, offset.z), Vector3.back, Vector2.right)
            );
        builder.addTriangle(
            new Point(new Vector3(size.x * 0.5f + offset.x, -size.y * 0.5f + offset.y, offset.z), Vector3.back, Vector2.right),
            new Point(new Vector3(-size.x * 0.5f + offset.x, size.y * 0.5f + offset.y, offset.z), Vector3.back, Vector2.up),
            new Point(new Vector3(size.x * 0.5f + offset.x, size.y * 0.5f + offset.y, offset.z), Vector3.back, Vector2.one)
            );
        builder.generate(ref mesh);
    }
    /// <summary>
    /// A fan of step triangles around offset in the XY plane, with angles in degrees from +Y
    /// towards +X: with step 4 and angle 360 the first triangle runs from the centre to (0, radius)
    /// and (radius, 0). UVs map the disc into the unit square around (0.5, 0.5); step 0 adds no
    /// triangles.
    /// </summary>
    public static void generateCircle(ref Mesh mesh, float radius, int step, Vector3 offset, float angle = 360, float angleOffset = 0)
    {
        float angleToRadian = (Mathf.PI / 180.0f);
        float stepAngle = angle / step;
        builder.Clear();
        for (int i = 0; i < step; i++)
        {
            Vector2 center = new Vector2(0.5f,0.5f);
            Vector2 uv0 = center + new Vector2(Mathf.Sin(angleToRadian * (angleOffset + stepAngle * i)), Mathf.Cos(angleToRadian * (angleOffset + stepAngle * i))) * 0.5f;
            Vector2 uv1 = center + new Vector2(Mathf.Sin(angleToRadian * (angleOffset + stepAngle * i + stepAngle)), Mathf.Cos(angleToRadian * (angleOffset + stepAngle * i + stepAngle))) * 0.5f;

            builder.addTriangle(new Point(offset, Vector3.back, center),new Point(new Vector3(Mathf.Sin(angleToRadian * (angleOffset + stepAngle * i)), Mathf.Cos(angleToRadian * (angleOffset + stepAngle * i))) * radius + offset, Vector3.back, uv0),
                new Point(new Vector3(Mathf.Sin(angleToRadian * (angleOffset + stepAngle * i + stepAngle)), Mathf.Cos(angleToRadian * (angleOffset + stepAngle * i + stepAngle))) * radius + offset, Vector3.back, uv1));
        }
        builder.generate(ref mesh);
    }

    public static void generateCapsule()
    {
    }
    #endregion
}
