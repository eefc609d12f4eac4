/*
 * Adds small component-wise helpers for Vector3, mostly as extension methods.
 */
using UnityEngine;
using System.Collections.Generic;


public static class Vector3Extensions
{
	public static float SqrDistance(this Vector3 v1, Vector3 v2)
	{
		// Skips the square root, so compare the result with squared distances, for example 9 for 3
		// units.
		return (v1-v2).sqrMagnitude;
	}
	
	public static Vector3 Average(this List<Vector3> list)
	{
		if (list == null || list.Count == 0)
		{
			return Vector3.zero;
		}
		Vector3 point = Vector3.zero;
		for (int i = 0; i < list.Count; i++)
		{
			point += list[i];
		}
		return point / list.Count;
	}

	public static Vector3 Clamp01(this Vector3 v1)
	{
		return new Vector3(Mathf.Clamp01(v1.x),Mathf.Clamp01(v1.y),Mathf.Clamp01(v1.z));
	}
	
	public static Vector3 Clamp(this Vector3 v1, float min,float max)
	{
		return new Vector3(Mathf.Clamp(v1.x,min,max),Mathf.Clamp(v1.y,min,max),Mathf.Clamp(v1.z,min,max));
	}

	/// <summary>
	/// The receiver is the upper bound and the argument the lower bound, on each axis.
	/// </summary>
	public static Vector3 RandomRange(this Vector3 max, Vector3 min)
	{
		return new Vector3(UnityEngine.Random.Range(min.x,max.x),UnityEngine.Random.Range(min.y,max.y),UnityEngine.Random.Range(min.z,max.z));
	}
	
	public static Vector3 Divide(this Vector3 v1, Vector3 v2)
	{
		// Divides per axis, so a zero component in v2 gives an infinite or NaN result on that
		// axis.
		return new Vector3(v1.x / v2.x,v1.y / v2.y,v1.z / v2.z);
	}

	public static float Dot01(Vector3 lhs, Vector3 rhs)
	{
		// Maps a dot product of unit vectors from -1..1 to 0..1: opposite gives 0, perpendicular
		// 0.5, same direction 1.
		return (Vector3.Dot(lhs, rhs)+1) / 2;
	}
}
