/*
 * Rolls an object along _RollDir like a wheel of radius _BtnRadius. StartAnim records the current
 * local pose and enables the component. Update then moves the object and spins it one full turn
 * per roll for _NumRolls rolls. At the end it snaps to the final position with the starting
 * rotation and disables itself.
 */
using UnityEngine;

public class AnimRollButton : MonoBehaviour 
{
	public float _TimeOneRoll = 0.5f;
	public int _NumRolls = 1;
	
	public float _BtnRadius = 1.0f;
	public Vector3 _RollDir = Vector3.right;
	public Renderer _Renderer;
	
	int m_nNumRolls = 0;
	float m_fTimer = 0;
	float m_fRollDist = 1.0f;
	Vector3 m_vInitLocalPos;
	Vector3 m_vRotateDir;
	Transform m_COTransform;
	Quaternion m_InitLocalRot;
	
	// Use this for initialization
	void Awake () 
	{
		// Distance per full turn is the circumference, so a radius of 1 gives about 6.283. It is
		// computed only here, so changing _BtnRadius after Awake does not change it.
		m_fRollDist = 2.0f * Mathf.PI * _BtnRadius;
		
		m_COTransform = transform;
		// The spin axis is perpendicular to both the object's up and the roll direction.
		m_vRotateDir = Vector3.Cross(m_COTransform.up, _RollDir);
		
		// Keeps Update idle until StartAnim is called.
		enabled = false;
	}
	
	void Update ()
	{
		m_fTimer += Time.deltaTime;
		if (m_fTimer >= _TimeOneRoll)
		{
			// Subtracting instead of zeroing carries the overshoot into the next roll as progress.
			m_fTimer -= _TimeOneRoll;
			m_nNumRolls++;
		}
		
		if (m_nNumRolls < _NumRolls)
		{
			// With _TimeOneRoll 0.5, one finished roll and m_fTimer 0.25, the object sits 1.5 roll
			// distances from the start and is turned 180 degrees.
			m_COTransform.localPosition = m_vInitLocalPos + _RollDir * m_nNumRolls * m_fRollDist + _RollDir * (m_fTimer / _TimeOneRoll) * m_fRollDist;
			m_COTransform.localRotation = m_InitLocalRot * Quaternion.AngleAxis(360.0f * (m_fTimer / _TimeOneRoll), m_vRotateDir);
		}
		else
		{
			m_COTransform.localPosition = m_vInitLocalPos + _RollDir * _NumRolls * m_fRollDist;
			m_COTransform.localRotation = m_InitLocalRot;
			
			enabled = false;
		}
	}
	
	public void StartAnim()
	{
		m_InitLocalRot = m_COTransform.localRotation;
		m_vInitLocalPos = m_COTransform.localPosition;
		m_nNumRolls = 0;
		m_fTimer = 0;
		enabled = true;
	}
	
	public void StopAnim()
	{
		enabled = false;
	}
	
	[ContextMenu("Init Radius")]
	public void InitRadius()
	{
		// Uses half the renderer's world-space width along x. The roll distance only picks it up
		// at the next Awake.
		_BtnRadius = _Renderer.bounds.extents.x;
	}
}
