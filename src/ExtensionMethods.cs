/*
 * Provides extension helpers for a normalized direction between two points and for round-tripping
 * objects through BinaryFormatter as Base64 text.
 */
using UnityEngine;
using System.IO;
using System;
using System.Runtime.Serialization.Formatters.Binary;

public static class ExtensionMethods {
	public static Vector3 GetDirection(this Vector3 startPoint, Vector3 endPoint) {
		Vector3 diff = endPoint - startPoint;
		float magnitude = diff.magnitude;
		// From (0,0,0) to (3,4,0), the magnitude is 5, giving (0.6,0.8,0); identical points divide
		// by zero and give NaN components.
		return diff / magnitude;
	}

	public static string SerializeToString<T>(this BinaryFormatter formatter, T value) {
		using(var stream = new MemoryStream()) {
			formatter.Serialize(stream, value);
			stream.Flush();
			return Convert.ToBase64String(stream.ToArray());
		}
	}

	public static T DeserializeFromString<T>(this BinaryFormatter formatter, string data) {
		// The cast throws InvalidCastException if the stored object is not a T.
		return (T)formatter.DeserializeFromString(data);
	}

	public static object DeserializeFromString(this BinaryFormatter formatter, string data) {
		var bytes = Convert.FromBase64String(data);
		using(var stream = new MemoryStream(bytes)) {
			return formatter.Deserialize(stream);
		}
	}
}
