/*
 * Samples a smooth curve through 3D control points, each of which also carries a size and an up
 * direction. SetPoints stores the three parallel arrays and precomputes cumulative straight-line
 * distances between consecutive points. GetPathPoint then maps a distance along the path to one
 * segment, evaluates that segment as a uniform Catmull-Rom spline and returns position, direction,
 * size and distance as a PathPoint. GetSpeedRatio reads the z components of the sizes as a speed
 * range.
 */
using System;
using UnityEngine;

namespace HomoMachina
{
    /// <summary>
    /// One sampled frame on the path: position, orientation axes, size and distance from the start.
    /// </summary>
    [System.Serializable]
    public struct PathPoint
    {
        public PathPoint(Vector3 point, Vector3 forward, Vector3 up, Vector3 right, Vector3 size, float distance)
        {
            this.point = point;
            this.forward = forward;
            this.up = up;
            this.right = right;
            this.size = size;
            this.distance = distance;
        }
        /// <summary>
        /// Blends every member linearly, with lerp clamped to 0..1 by Unity's Lerp; the blended
        /// axes are not renormalized, so they can be shorter than unit length midway.
        /// </summary>
        public void Lerp(PathPoint point0, PathPoint point1,float lerp)
        {
            point = Vector3.Lerp(point0.point, point1.point, lerp);
            forward = Vector3.Lerp(point0.forward, point1.forward, lerp);
            up = Vector3.Lerp(point0.up, point1.up, lerp);
            right = Vector3.Lerp(point0.right, point1.right, lerp);
            size = Vector3.Lerp(point0.size, point1.size, lerp);
            distance = Mathf.Lerp(point0.distance, point1.distance, lerp);
        }

        public Vector3 point;
        public Vector3 forward;
        public Vector3 up;
        public Vector3 right;
        public Vector3 size;
        public float distance;
    }

    [System.Serializable]
    public class Path
    {
        /// <summary>
        /// Parallel arrays indexed by point; distances[i] holds the path length from point 0 to
        /// point i.
        /// </summary>
        private Vector3[] points = new Vector3[0];
        private Vector3[] pointsSize = new Vector3[0];
        private Vector3[] pointsUpDirection = new Vector3[0];
        private float[] distances = new float[0];

        /// <summary>
        /// x and y hold the minimum and maximum of the sizes' z components, rebuilt by SetPoints.
        /// </summary>
        private Vector2 minMaxSpeed = Vector2.up;
        public float length;

        private int numPoints;
        private float interpolation;

        /// <summary>
        /// Reused sample that GetPathPoint fills and returns as a copy, and returns unchanged when
        /// no segment is found.
        /// </summary>
        private PathPoint pathPoint = new PathPoint();

        /// <summary>
        /// Scratch buffers for the four control points of the current segment, kept as fields so
        /// sampling does not allocate.
        /// </summary>
        private int[] fourIndices = new int[] { 0, 1, 2, 3 };
        private Vector3[] fourPoints = new Vector3[] { Vector3.zero, Vector3.zero, Vector3.zero, Vector3.zero };

        /// <summary>
        /// Uniform Catmull-Rom between p1 and p2, with p0 and p3 shaping the tangents: i = 0 gives
        /// p1 and i = 1 gives p2, and for points 0, 1, 2, 3 on a line i = 0.5 gives 1.5.
        /// </summary>
        public static Vector3 CatmullRom(Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3, float i)
        {
            return 0.5f * (2 * p1 + (-p0 + p2) * i + (2 * p0 - 5 * p1 + 4 * p2 - p3) * i * i + (-p0 + 3 * p1 - 3 * p2 + p3) * i * i * i);
        }
        /// <summary>
        /// Exact element-wise equality; arrays of different length never match, and a null argument
        /// throws when its Length is read.
        /// </summary>
        public static bool Same(Vector3[] array0,Vector3[] array1)
        {
            if (array0.Length == array1.Length)
            {
                for (int i = 0; i < array0.Length; i++)
                {
                    if (array0[i] != array1[i]) return false;
                }
                return true;
            }
            return false;
        }

        public void SetPoints(Vector3[] points, Vector3[] pointsSize, Vector3[] pointsUpDirection)
        {
            // Skips all rebuilding when the three arrays hold the same values as the current ones.
            if (Same(this.points, points) && Same(this.pointsSize, pointsSize) && Same(this.pointsUpDirection, pointsUpDirection)) return;

            numPoints = points.Length;
            this.points = points;
            this.pointsSize = pointsSize;
            this.pointsUpDirection = pointsUpDirection;

            // Starts at zero, so the range always contains 0: sizes with z of 2 and 5 give a range
            // of 0..5.
            minMaxSpeed = Vector2.zero;
            for (int i = 0; i < this.pointsSize.Length; i++)
            {
                minMaxSpeed.x = Mathf.Min(minMaxSpeed.x, this.pointsSize[i].z);
                minMaxSpeed.y = Mathf.Max(minMaxSpeed.y, this.pointsSize[i].z);
            }

            // Cumulative chord lengths: points (0,0,0), (3,4,0), (3,4,12) give distances 0, 5, 17
            // and length 17. The last entry is written after the loop, so an empty array throws
            // there.
            length = 0.0f;
            distances = new float[numPoints];
            for (int i = 0; i < numPoints - 1; i++)
            {
                distances[i] = length;
                length += Vector3.Distance(this.points[i], this.points[i + 1]);
            }
            distances[distances.Length - 1] = length;
        }
        public PathPoint GetPathPoint(float distance)
        {
            // Out-of-range distances are clamped to the ends of the path.
            distance = Mathf.Clamp(distance, 0, length);

            int id = 1;
            // Finds the first point whose cumulative distance is not below the target; with
            // distances 0, 5, 17 a distance of 10 stops at id 2.
            for (; id < distances.Length && distances[id] < distance; id++);
            // With fewer than two points no segment exists, so the previous sample comes back
            // unchanged.
            if (id < 0 || id > distances.Length - 1) return pathPoint;

            // Fraction across the segment by straight-line distance: (10 - 5) / (17 - 5) ≈ 0.42 in
            // the example above.
            interpolation = Mathf.InverseLerp(distances[id - 1], distances[id], distance);

            id %= numPoints;

            // Outer neighbours are clamped to the ends, so the first segment reuses its start as
            // p0: with four points and id 1 the indices are 0, 0, 1, 2.
            fourIndices[0] = Mathf.Clamp(id - 2, 0, numPoints - 1);
            fourIndices[1] = (id - 1 + numPoints) % numPoints;
            fourIndices[2] = (id % numPoints);
            fourIndices[3] = Mathf.Clamp(id + 1, 0, numPoints - 1);

            fourPoints[0] = points[fourIndices[0]];
            fourPoints[1] = points[fourIndices[1]];
            fourPoints[2] = points[fourIndices[2]];
            fourPoints[3] = points[fourIndices[3]];

            pathPoint.point = CatmullRom(fourPoints[0], fourPoints[1], fourPoints[2], fourPoints[3], interpolation);
            // Direction is a forward finite difference along the same segment, 0.01 further in the
            // spline parameter.
            pathPoint.forward = CatmullRom(fourPoints[0], fourPoints[1], fourPoints[2], fourPoints[3], interpolation + 0.01f) - pathPoint.point;
            pathPoint.forward.Normalize();

            pathPoint.right = Vector3.Cross(Vector3.Lerp(pointsUpDirection[fourIndices[1]], pointsUpDirection[fourIndices[2]], interpolation), pathPoint.forward).normalized;
            pathPoint.right = -Vector3.forward;
            pathPoint.up = Vector3.Cross(pathPoint.forward, pathPoint.right).normalized;

            // Size is interpolated linearly between the segment's two end points, not along the
            // spline.
            for (int i = 0; i < 3; i++) pathPoint.size[i] = Mathf.Lerp(pointsSize[fourIndices[1]][i], pointsSize[fourIndices[2]][i], interpolation);
            pathPoint.distance = distance;

            return pathPoint;
        }
        public Vector3[] getPoints()
        {
            return points;
        }
        /// <summary>
        /// Maps speed into 0..1 over the size-derived range, clamped: with range 0..5, a speed of
        /// 2.5 gives 0.5.
        /// </summary>
        public float GetSpeedRatio(float speed)
        {
            return Mathf.InverseLerp(minMaxSpeed.x, minMaxSpeed.y, speed);
        }
    }
}
