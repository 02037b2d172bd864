using System.Collections.Generic;
using UnityEngine;

public static class TransformExtensions {
	/// <summary>
	/// Depth-first search of the whole hierarchy below the transform, inactive children included.
	/// </summary>
	public static Transform FindChildRecursively(this Transform transform, string name) {
		foreach (Transform child in transform) {
			if (child.name == name) {
				return child;
			}
			var found = child.FindChildRecursively(name);
			if (found != null) {
				return found;
			}
		}
		return null;
	}

	public static List<Transform> FindChildrenRecursively(this Transform transform, string name) {
		var found = new List<Transform>();
		foreach (Transform child in transform) {
			if (child.name == name) {
				found.Add(child);
			}
			found.AddRange(child.FindChildrenRecursively(name));
		}
		return found;
	}
}

public static class DateTimeExtensions {
	/// <summary>
	/// Whole days from the date to today.
	/// </summary>
	public static int GetDaysSince(this System.DateTime date) {
		return (System.DateTime.Today - date.Date).Days;
	}
}
