/*
 * Holds a position, velocity, transform matrix and distance together.
 */
using UnityEngine;

public class IDT_RNSData {
	
	public Vector3 position;
	public Vector3 velocity;
	public Matrix4x4 matrix;
	public float distance;
}
