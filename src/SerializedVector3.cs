/*
 * A Vector3 that the save file's BinaryFormatter can store.
 */
using System;
using UnityEngine;

[Serializable]
public class SerializedVector3 {

	public float x;
	public float y;
	public float z;

	public SerializedVector3(Vector3 vector) {
		x = vector.x;
		y = vector.y;
		z = vector.z;
	}

	public Vector3 Vector3 {
		get { return new Vector3(x, y, z); }
	}
}
