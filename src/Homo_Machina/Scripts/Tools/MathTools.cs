/*
 * Static helpers for comparisons, wrapping values and indices, rounding, projection onto segments,
 * line and segment intersection, area-based point-in-quad tests, and parsing a Vector2 from text.
 * Each method stands alone; none keeps state.
 */
using System;
using System.Globalization;
using UnityEngine;

public class MathTools
{
	public enum eComparisonType
	{
		Lower,			//<
		LowerEqual,		//<=
		Equal,			//==
		GreaterEqual,	//>=
		Greater,		//>
	};

	public static bool comparisonCheck(float v0, eComparisonType type, float v1)
	{
		switch(type)
		{
		case eComparisonType.Lower:			return v0 < v1;
		case eComparisonType.LowerEqual:	return v0 <= v1;
		// Float equality tolerates rounding through Mathf.Approximately; the int overload uses
		// plain ==.
		case eComparisonType.Equal:			return Mathf.Approximately(v0, v1);
		case eComparisonType.GreaterEqual:	return v0 >= v1;
		case eComparisonType.Greater:		return v0 > v1;
		}
		return false;
	}
	public static bool comparisonCheck(int v0, eComparisonType type, int v1)
	{
		switch(type)
		{
		case eComparisonType.Lower:			return v0 < v1;
		case eComparisonType.LowerEqual:	return v0 <= v1;
		case eComparisonType.Equal:			return v0 == v1;
		case eComparisonType.GreaterEqual:	return v0 >= v1;
		case eComparisonType.Greater:		return v0 > v1;
		}
		return false;
	}

	public static float inverseLerp(float start, float end, float val)
	{
		// Unclamped: values outside start..end give results outside 0..1. Equal start and end
		// divide by zero.
		return (val - start) / (end - start);
	}

    public static float loop01(float val)
    {
        return MathTools.loop(val, 0f, 1f);
    }

    public static float loop(float val, float length)
    {
        return MathTools.loop(val, 0f, length);
    }

	public static bool between(float val, float target, float delta)
	{
		// Bounds are strict, so a value exactly at target ± delta returns false.
		return (val > target-delta && val < target+delta);
	}

	public static float roundStep(float val, float step)
	{
		// roundStep(7.3, 0.5): 14.6 rounds to 15, giving 7.5.
		val /= step;
		val = Mathf.Round(val);
		return val * step;
	}

    public static float loop(float val, float min, float max)
    {
        if (min > max)
        {
            Debug.LogError("min (" + min + ") > max (" + max + ") ?!");
            return val;
        }
        var range = max - min;
        // loop(5.5, 1, 3) = 1 + Repeat(4.5, 2) = 1.5.
        return min + Mathf.Repeat(val - min, range);
    }

    public static int indexLoop(int index, int arrayLength)
    {
		if(arrayLength <= 0)
		{
			Debug.LogError("Array Length <= 0 ?!");
			return index;
		}
		while (index < 0) index += arrayLength;
		while (index >= arrayLength) index -= arrayLength;
		return index;
    }

	public static Vector2 v2Project(Vector2 vector, Vector2 onNormal)
	{
		// Projects vector onto onNormal; a zero onNormal divides by zero.
		return (Vector2.Dot(onNormal, vector) / Vector2.Dot(onNormal, onNormal)) * onNormal;
	}

	//(0,42.0),(float),(float) -> Vector2
	public static Vector2 v2Parse(string strVector)
	{
		// "(0,42.0)" becomes (0, 42). Invariant culture makes '.' the decimal separator in every
		// locale.
		if(strVector[0] == '(')
			strVector = strVector.Substring(1, strVector.Length-1);
		if(strVector[strVector.Length-1] == ')')
			strVector = strVector.Substring(0, strVector.Length-1);

		strVector.Trim();
		string[] xy = strVector.Split(',');

		return new Vector2(float.Parse(xy[0], CultureInfo.InvariantCulture), float.Parse(xy[1], CultureInfo.InvariantCulture));
	}

	public static float round(float val, float dec)
	{
		// dec is a multiplier, not a digit count: round(3.14159, 100) gives 3.14. It floors, so
		// −1.234 with 10 gives −1.3.
		float floored=Mathf.FloorToInt(val*dec);
		return floored/dec;
	}

    public static Vector2 projectPointOnSegment2D(Vector2 segmentStart, Vector2 segmentEnd, Vector2 point, bool clamp = false)
    {
		Vector2 AP = point - segmentStart;
		Vector2 AB = segmentEnd - segmentStart;

		float ab2 = AB.sqrMagnitude;
		float ap_ab = Vector2.Dot(AP, AB);
		// t is the fraction along AB. A(0,0), B(4,0), P(1,3) give t = 0.25 and the point (1,0).
		// Clamping keeps the result on the segment.
		float t = ap_ab / ab2;

		if (clamp)
		{
			t = Mathf.Clamp01(t);
		}

		return segmentStart + AB * t;
    }

	public static float positionOnSegmentProgression(Vector2 segmentStart, Vector2 segmentEnd, Vector2 point, bool clamp = false)
	{
		Vector2 AP = point - segmentStart;
		Vector2 AB = segmentEnd - segmentStart;

		float ab2 = AB.sqrMagnitude;
		float ap_ab = Vector2.Dot(AP, AB);
		float t = ap_ab / ab2;

		if (clamp)
		{
			t = Mathf.Clamp01(t);
		}

		return t;
	}

	public static float positionOnSegmentProgression(Vector3 segmentStart, Vector3 segmentEnd, Vector3 point, bool clamp = false)
	{
		// Converting Vector3 to Vector2 drops z, so this works in the XY plane.
		Vector2 AP = point - segmentStart;
		Vector2 AB = segmentEnd - segmentStart;

		float ab2 = AB.sqrMagnitude;
		float ap_ab = Vector2.Dot(AP, AB);
		float t = ap_ab / ab2;

		if (clamp)
		{
			t = Mathf.Clamp01(t);
		}

		return t;
	}

	public static Vector3 getIntersectionOfTwoSegments(Vector3 p, Vector3 r, Vector3 q, Vector3 s)
	{
		// Solves p + t·r = q + u·s for t with 2D cross products. t is unbounded, so this meets the
		// infinite lines, ignoring z. Parallel directions give a zero denominator.
		float t = ((q.x - p.x) * s.y - (q.y - p.y) * s.x) / (r.x * s.y - r.y * s.x);
		return p + r * t;
	}

	/// <summary>
	/// Speciial "divide" fun for vector, use it anywhere you want. :)
	/// </summary>
	public static Vector3 vectorDivide(Vector3 a, Vector3 b)
	{
		a.x /= b.x;
		a.y /= b.y;
		a.z /= b.z;
		return a;
	}

	/// <summary>
	/// Speciial "Multiply" fun for vector, use it anywhere you want. :)
	/// </summary>
	public static Vector3 vectorMultiply(Vector3 a, Vector3 b)
	{
		a.x *= b.x;
		a.y *= b.y;
		a.z *= b.z;
		return a;
	}

	/// <summary>
	/// Speciial "Substract" fun for vector, use it anywhere you want. :)
	/// </summary>
	public static Vector3 vectorSubstract(Vector3 a, Vector3 b)
	{
		a.x -= b.x;
		a.y -= b.y;
		a.z -= b.z;
		return a;
	}

	private static bool fasterLineSegmentIntersection(Vector2 p1, Vector2 p2, Vector2 p3, Vector2 p4)
	{
		Vector2 A = p2 - p1;
		Vector2 B = p3 - p4;
		Vector2 C = p1 - p3;

		// alpha and beta are the parameters along each segment. Both must lie in [0,1], with the
		// comparisons flipped when a denominator is negative. A zero denominator (parallel)
		// returns false.
		float alphaNumerator = B.y * C.x - B.x * C.y;
		float alphaDenominator = A.y * B.x - A.x * B.y;
		float betaNumerator = A.x * C.y - A.y * C.x;
		float betaDenominator = A.y * B.x - A.x * B.y;

		bool doIntersect = true;

		if (alphaDenominator == 0 || betaDenominator == 0)
		{
			doIntersect = false;
		}
		else
		{
			if (alphaDenominator > 0)
			{
				if (alphaNumerator < 0 || alphaNumerator > alphaDenominator)
				{
					doIntersect = false;
				}
			}
			else if (alphaNumerator > 0 || alphaNumerator < alphaDenominator)
			{
				doIntersect = false;
			}

			if (doIntersect && betaDenominator > 0)
			{
				if (betaNumerator < 0 || betaNumerator > betaDenominator)
				{
					doIntersect = false;
				}
			}
			else if (betaNumerator > 0 || betaNumerator < betaDenominator)
			{
				doIntersect = false;
			}
		}

		return doIntersect;
	}

	public static Vector3 segment2segment(Vector3 A, Vector3 B, Vector3 C, Vector3 D)
	{
		float x1=A.x, y1=A.y;
		float x2=B.x, y2=B.y;
		float x3=C.x, y3=C.y;
		float x4=D.x, y4=D.y;

		double k1,k2,b1,b2,x,y;
		// Computing the intersection between the two segments
		if(x1==x2)
		{
			if(x3==x4)
			{
				// Error, segment 1 and segment 2 are two parallel lines
				return Vector3.zero;
			}
			else
			{
				k2=(y3-y4)/(x3-x4);
				x = x1;
				// Computing the intersection
				y=k2*(x1-x3)+y3;
			}
		}
		else if(x3==x4)
		{
			k1=(y1-y2)/(x1-x2);
			x = x3;
			y=k1*(x3-x1)+y1;
		}
		else
		{
			k2=(y3-y4)/(x3-x4);
			k1=(y1-y2)/(x1-x2);
			// Computing the intersection
			b2=y3-k2*x3;
			b1=y1-k1*x1;
			x=(b1-b2)/(k2-k1);
			y=k2*x+b2;
		}

		// We checking whether the intersection point is in the segment.
		if((x<x1 && x<x2) | (x>x1 && x>x2) | (x<x3 && x<x4) | (x>x3 && x>x4) | (y<y1 && y<y2) | (y>y1 && y>y2) | (y<y3 && y<y4) | (y>y3 && y>y4))
		{
			return Vector3.zero;
		}
		return new Vector3((float)x, (float)y, 0);
	}

	public static float areaOfTriangle(Vector2 a, Vector2 b, Vector2 c)
	{
		float ab = (a - b).magnitude;
		float bc = (b - c).magnitude;
		float ca = (c - a).magnitude;

		float s = (ab + bc + ca) / 2;

		// Heron's formula, from the three side lengths.
		return Mathf.Abs(Mathf.Sqrt(s * (s - ab) * (s - bc) * (s - ca)));
	}

	/// <summary>
	/// This work only with asside cut rectangles
	/// </summary>
	public static float areaOfRectangle(Vector2 a, Vector2 b, Vector2 c, Vector2 d)
	{
		// Splits along the diagonal a–c, so the vertices must go round the perimeter in order.
		return areaOfTriangle(a,b,c) + areaOfTriangle(a,c,d);
	}

	public static bool isPointInsideOfRectangle(Vector2 point, Vector2 a, Vector2 b, Vector2 c, Vector2 d)
	{
		float sum = areaOfTriangle(point, a, b) + areaOfTriangle(point, b, c) + areaOfTriangle(point, c, d) + areaOfTriangle(point, d, a);
		// For an inside point the four triangles sum to the area; outside they sum to more. The 5%
		// margin absorbs rounding.
		float rectarea = areaOfRectangle(a, b, c, d) * 1.05f;
		return (sum <= rectarea);
	}

	public static Vector2[] getRectFromSegment(Vector2 S0, Vector2 S1, float rectSize)
	{
		var a = (S1-S0).normalized * rectSize;
		a = a.rotate(90);
		// c − S0 equals S0 − a. The corners come back as S0+a, S0−a, S1+b, S1−b, with b computed
		// the same way as a.
		var c = a + (S0 - a)*2;

		var b = (S1-S0).normalized * rectSize;
		b = b.rotate(90);
		var d = b + (S1 - b)*2;

		return new Vector2[] { a+S0, c-S0, b+S1, d-S1 };
	}

	public static float getDistanceLoop(float val1, float val2, float loopSize)
	{
		float diff = Mathf.Abs(val1 - val2);
		// Shortest distance round the loop: 0.1 and 0.9 on a loop of 1 give 0.2.
		return (diff > loopSize * 0.5f) ? loopSize - diff : diff;
	}
}
