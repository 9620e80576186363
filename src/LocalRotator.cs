/*
 * Spins the object around its own axes at _RotationSpeed degrees per second on each axis.
 */
using UnityEngine;

public class LocalRotator : MonoBehaviour
{
	public Vector3 _RotationSpeed;
	
	private Transform m_CoTransform;
	
	void Start ()
	{
		m_CoTransform = transform;
	}
	
	void Update ()
	{
		// Multiplying on the right applies the step in local space.
		m_CoTransform.localRotation = m_CoTransform.localRotation * Quaternion.Euler (_RotationSpeed * Time.deltaTime);
	}
}
