/*
 * Tilts a flare with the device accelerometer: the root rolls around Z and each child's X offset
 * is scaled, both through the curves. Readings are taken relative to a calibration captured in
 * Start and captured again on each screen-orientation change.
 */
using UnityEngine;

public class FlareController : MonoBehaviour
{
	public AnimationCurve _FlareOffsetCurve;
	public AnimationCurve _FlareRotationCurve;
	
	private Vector3[] m_vOriginalPositions;
	
	private Transform[] m_Children;
	
	private float m_fOffset;
	
	private float m_fRawRotation;
	
	private Transform m_CoTransform;
	
	private Vector3 m_vDeltaAccelerometr;
	
	private Quaternion m_vFixRotation;
	
	private ScreenOrientation m_eCurrorientation;
	
	void Start ()
	{
		m_CoTransform = transform;
		
		Transform[] __TMP_Children = GetComponentsInChildren <Transform>();
		
		// GetComponentsInChildren returns this object's own transform first, so it is skipped and
		// only descendants are stored.
		m_Children = new Transform [__TMP_Children.Length - 1];
		
		m_vOriginalPositions = new Vector3 [m_Children.Length];
		
		for (int i = 0; i < m_Children.Length; i ++)
		{
			m_Children [i] = __TMP_Children [i + 1];
			m_vOriginalPositions [i] = m_Children [i].localPosition;
		}
		
		m_eCurrorientation = Screen.orientation;
		// The pose the device holds at this moment becomes the neutral reading for all later
		// samples.
		m_vFixRotation  = GameInput.CalibrateAccelerometer ();
	}
	
	void Update () 
	{	
		if (m_eCurrorientation != Screen.orientation)
		{
			m_eCurrorientation = Screen.orientation;
			m_vFixRotation  = GameInput.CalibrateAccelerometer ();
		}
		
		m_vDeltaAccelerometr = GameInput.FixAcceleration (Input.acceleration, m_vFixRotation);
		
		m_fOffset = _FlareOffsetCurve.Evaluate (m_vDeltaAccelerometr.x);
		
		// A 5 * deltaTime Slerp factor eases toward the target rather than snapping; at 60 fps
		// each frame moves about 8% of the remaining angle.
		m_CoTransform.localRotation = Quaternion.Slerp (m_CoTransform.localRotation, Quaternion.Euler (Vector3.forward * _FlareRotationCurve.Evaluate (m_vDeltaAccelerometr.y)), 5 * Time.deltaTime);
		
		for (int i = 0; i < m_Children.Length; i ++)
		{	
			// Only X is scaled by the offset; Y and Z keep their original values. An offset of 1
			// restores the authored layout and 0 pulls every child onto the local Y-Z plane.
			m_Children [i].localPosition = Vector3.Lerp (m_Children [i].localPosition, 
													new Vector3 (m_vOriginalPositions [i].x * m_fOffset, 
																 m_vOriginalPositions [i].y, 
																 m_vOriginalPositions [i].z), 
													5 * Time.deltaTime);
		}
	}
}
