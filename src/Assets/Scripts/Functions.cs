/*
 * Static helpers for random indices, in-place shuffling of GameObject arrays and copying them
 * without one element, spacing the digit groups of an amount string, and a signed angle about an
 * axis.
 */
using UnityEngine;

public static class Functions
{
	public static int GetRandomIndexFromArray(int arrayLength)
	{
		return Random.Range(0, arrayLength);
	}

	// "12500" -> "12 500"
	public static string GetSpaceToCPAmount(string amount)
	{
		// The leading minus is held apart so it is not counted as a digit: "-1234567" becomes "-1
		// 234 567".
		string sign = string.Empty;
		if (amount.StartsWith("-"))
		{
			sign = "-";
			amount = amount.Substring(1);
		}
		string spaced = string.Empty;
		for (int i = 0; i < amount.Length; i++)
		{
			// A space goes before each position whose remaining digit count is a multiple of
			// three; for a length of 5 that is only i = 2.
			if (i > 0 && (amount.Length - i) % 3 == 0)
			{
				spaced += " ";
			}
			spaced += amount[i];
		}
		return sign + spaced;
	}

	// Signed angle in degrees from dirA to dirB, both projected on the plane of the axis
	public static float AngleAroundAxis(Vector3 dirA, Vector3 dirB, Vector3 axis)
	{
		// Taking away the part along the axis leaves each direction in the plane perpendicular to
		// the axis.
		dirA = dirA - axis * (Vector3.Dot(dirA, axis) / Vector3.Dot(axis, axis));
		dirB = dirB - axis * (Vector3.Dot(dirB, axis) / Vector3.Dot(axis, axis));
		float cos = Mathf.Clamp(Vector3.Dot(dirA.normalized, dirB.normalized), -1f, 1f);
		float angle = Mathf.Acos(cos) * Mathf.Rad2Deg;
		// The sign comes from the cross product measured against the axis: dirA = right, dirB =
		// forward and axis = up give -90.
		return angle * (Vector3.Dot(axis, Vector3.Cross(dirA, dirB)) < 0 ? -1f : 1f);
	}

	public static GameObject[] Shuffle(GameObject[] array)
	{
		// Fisher-Yates in place; j runs over 0..i because the int Random.Range leaves out its
		// maximum, and the same array is returned.
		for (int i = array.Length - 1; i > 0; i--)
		{
			int j = Random.Range(0, i + 1);
			GameObject temp = array[i];
			array[i] = array[j];
			array[j] = temp;
		}
		return array;
	}

	public static GameObject[] RemoveAt(GameObject[] array, int index)
	{
		// index must lie inside the array; the result is one element shorter and keeps the others
		// in their order.
		GameObject[] result = new GameObject[array.Length - 1];
		for (int i = 0, j = 0; i < array.Length; i++)
		{
			if (i != index)
			{
				result[j++] = array[i];
			}
		}
		return result;
	}
}
