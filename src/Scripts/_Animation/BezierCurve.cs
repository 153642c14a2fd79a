/*
 * Builds a smooth curve through a list of 2D points as a chain of cubic Bezier segments and
 * samples it by distance. Create fills one segment per pair of neighbouring points, with tangents
 * from the points on either side, and sums their approximate lengths into totalLength. Get_PointAt
 * walks the segments to the one holding a distance, and GetCurve samples the whole curve at a
 * density per unit length.
 */
using System.Collections.Generic;
using UnityEngine;

public class BezierCurve {
	public float totalLength;
	/// <summary>
	/// A pool of 100 segments is allocated up front and reused by Create, so a path may have at
	/// most 101 points.
	/// </summary>
	readonly List<BezierSegment> segments = new List<BezierSegment>(100);

	public BezierCurve() {
		for (var i = 0; i < segments.Capacity; i++) segments.Add(new BezierSegment());
	}
	
	public void Create(List<Vector2> path) {
		// Virtual end points mirror the second and second-to-last points past the ends, so the end
		// segments get a tangent too; the path needs at least two points.
		var bA = path[0] + (path[0] - path[1]);
		var bB = path[path.Count - 1] + (path[path.Count - 1] - path[path.Count - 2]);

		totalLength = 0;
		for (var i = 0; i < path.Count - 1; i++) {
			var before = i == 0 ? bA : path[i - 1];
			var point = path[i];
			var next = path[i + 1];
			var after = i == path.Count - 2 ? bB : path[i + 2];

			segments[i].Create(point, next, before, after);
			totalLength += segments[i].length;
		}
	}

	public Vector2 Get_AnimPos(float t) {
		return Get_PointAt(Mathf.Repeat(t, totalLength));
	}

	public Vector2 Get_PointAt(float distance) {
		var mAddLength = 0f;
		for (var i = 0; i < segments.Count; i++) {
			// The remainder maps linearly to t, which is not exact arc length within a segment;
			// distances at or past the end return Vector2.zero.
			if (mAddLength + segments[i].length > distance) return segments[i].Get_BezierPoint((distance - mAddLength) / segments[i].length);
			mAddLength += segments[i].length;
		}

		return Vector2.zero;
	}

	public List<Vector2> GetCurve(int division) {
		var points = new List<Vector2>();
		// division means samples per unit of length: 10 on a curve 3.5 long gives 35 samples 0.1
		// apart, plus a last point 0.001 before the end, since Repeat would wrap totalLength
		// itself to 0.
		division = Mathf.RoundToInt(division * totalLength);
		var div = totalLength / division;
		for (float i = 0; i < division; i++) points.Add(Get_AnimPos(i * div));
		points.Add(Get_AnimPos(totalLength - 0.001f));
		return points;
	}
}

public class BezierSegment {
	float tangent_Weight;
	Vector2 a, b, tan_A, tan_B;
	public float length;

	public void Create(Vector2 a, Vector2 b, Vector2 before, Vector2 after) {
		// Control points sit 0.375 of the chord from each end, along the direction from the
		// previous point to the next.
		tangent_Weight = 0.375f * Vector2.Distance(a, b);
		this.a = a;
		this.b = b;
		tan_A = a + (b - before).normalized * tangent_Weight;
		tan_B = b + (a - after).normalized * tangent_Weight;
		Calc_Length();
	}

	public void Calc_Length() {
		length = 0f;
		// Approximates length with four straight chords between t = 0, 0.25, 0.5, 0.75 and 1.
		for (var i = 0; i < 4; i++) {
			var p = Get_BezierPoint(i * 0.25f);
			var n = Get_BezierPoint((i + 1) * 0.25f);
			length += Vector2.Distance(p, n);
		}
	}

	public Vector2 Get_BezierPoint(float t) {
		var tSqr = t * t;
		var tCub = tSqr * t;
		var u = 1 - t;
		var uSqr = u * u;
		var uCub = uSqr * u;

		// Cubic Bernstein form with control points a, tan_A, tan_B and b.
		var p = uCub * a;
		p += 3 * uSqr * t * tan_A;
		p += 3 * u * tSqr * tan_B;
		p += tCub * b;
		return p;
	}
}
