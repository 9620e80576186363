/*
 * Moves this object in local space by tilting the device. Each frame, UpdateAccelerometr corrects
 * the raw acceleration with a rotation from GameInput.CalibrateAccelerometer. It adds the result,
 * scaled by speed and frame time, to a target position that is clamped to the _MinPos/_MaxPos box.
 * Update then eases the real position toward that target. When the fade screen finishes hiding,
 * _AnimEnter plays.
 */
using UnityEngine;

[AddComponentMenu("Scripts/Power Up's/Tornado Object")]
public class AccelLights : MonoBehaviour 
{
	public Vector3 _MinPos;
	public Vector3 _MaxPos;
	public Animation _AnimEnter = null;
	public float _AccelerometrSpeed = 1.5f;
	
	/// <summary>
	/// Target position: it starts at the initial local position, and each axis is clamped to the
	/// box every frame.
	/// </summary>
	Vector3 m_vDestPos;
	Vector3 m_vPostion;
	Transform m_COTransform;
	
	Vector3 m_vDeltaAccelerometr;
	Quaternion m_vFixRotation;
	ScreenOrientation m_eCurrorientation;
	
	
	void Awake()
	{
		FadeScreen.EventEndHiding += EvEndLoading;
	}
	
	// Use this for initialization
	void Start () 
	{
		m_COTransform = transform;
		m_vDestPos = m_COTransform.localPosition;
		
		m_eCurrorientation = Screen.orientation;
		m_vFixRotation = GameInput.CalibrateAccelerometer();

	}
	
	void OnDestroy()
	{
		FadeScreen.EventEndHiding -= EvEndLoading;
	}

	// Update is called once per frame
	void Update () 
	{
		UpdateAccelerometr();
		
		m_vPostion = m_COTransform.localPosition;
		// Each frame covers 10% of the remaining gap, so a gap of 1.0 shrinks to 0.9 and then
		// 0.81; the rate is per frame, not per second.
		m_vPostion.x = Mathf.Lerp(m_vPostion.x, m_vDestPos.x, 0.1f);
		m_vPostion.z = Mathf.Lerp(m_vPostion.z, m_vDestPos.z, 0.1f);
		m_vPostion.y = Mathf.Lerp(m_vPostion.y, m_vDestPos.y, 0.1f);
		m_COTransform.localPosition = m_vPostion;
	}
	
	
	void EvEndLoading()
	{
		_AnimEnter.Play();
	}

	void EvEndEntering()
	{
		enabled = true;
	}
	
	void UpdateAccelerometr()
	{
		// The correction rotation depends on the orientation, so it is recaptured whenever the
		// orientation changes.
		if( m_eCurrorientation != Screen.orientation )
		{
			m_eCurrorientation = Screen.orientation;
			m_vFixRotation = GameInput.CalibrateAccelerometer();
		}
		
		m_vDeltaAccelerometr =  GameInput.FixAcceleration( Input.acceleration, m_vFixRotation );
		m_vDestPos += m_vDeltaAccelerometr * (_AccelerometrSpeed * Time.deltaTime);
		
		// Clamping after the addition keeps the target inside the box; with a max of 2, an x of
		// 2.3 becomes 2.
		m_vDestPos.x = Mathf.Clamp( m_vDestPos.x, _MinPos.x, _MaxPos.x );
		m_vDestPos.y = Mathf.Clamp( m_vDestPos.y, _MinPos.y, _MaxPos.y );
		m_vDestPos.z = Mathf.Clamp( m_vDestPos.z, _MinPos.z, _MaxPos.z );
	}
	
	
	void OnDrawGizmos()
	{
	}
}
