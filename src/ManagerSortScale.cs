/*
 * Maps a world height to a z depth and moves points along the camera ray to that depth, so they
 * keep their place on screen. Awake caches the main camera's position and a static singleton
 * reference. Camera moves after Awake are not seen.
 */
using UnityEngine;

public class ManagerSortScale : MonoBehaviour
{
	public float _TopPosY = 8f;

	public float _BottomPosY = -8f;

	public float _MaxOffsetZ = -5f;

	public float _InitOffsetZ = -0.5f;

	private float m_fDeltaY;

	public static ManagerSortScale singleton;

	private Vector3 m_vPosCame;

	private void Awake()
	{
		this.m_fDeltaY = this._TopPosY - this._BottomPosY;
		ManagerSortScale.singleton = this;
		this.m_vPosCame = Camera.main.transform.position;
	}

	private void Start()
	{
	}

	public void OnDrawGizmos()
	{
		Gizmos.color = Color.blue;
		Gizmos.DrawLine(new Vector3(-10f, this._TopPosY, 0f), new Vector3(10f, this._TopPosY, 0f));
		Gizmos.color = Color.yellow;
		Gizmos.DrawLine(new Vector3(-10f, this._BottomPosY, 0f), new Vector3(10f, this._BottomPosY, 0f));
	}

	public float GetPosZ(Vector3 vPos)
	{
		// Linear in y: _TopPosY gives _InitOffsetZ, and _BottomPosY gives _InitOffsetZ +
		// _MaxOffsetZ. With the defaults, y = 0 gives 0.5 × −5 − 0.5 = −3.
		return (this._TopPosY - vPos.y) / this.m_fDeltaY * this._MaxOffsetZ + this._InitOffsetZ;
	}

	public Vector3 GetVecPosZ(Vector3 vPos1)
	{
		Vector3 vToCamera = (this.m_vPosCame - vPos1).normalized;
		float fDeltaZ = (this._TopPosY - vPos1.y) / this.m_fDeltaY * this._MaxOffsetZ + this._InitOffsetZ - vPos1.z;
		// Moves the point toward the camera by the depth gap. Dividing by the ray's back component
		// makes z change by |fDeltaZ|, and the absolute value keeps the step toward the camera.
		return vPos1 + vToCamera * (Mathf.Abs(fDeltaZ) / Vector3.Dot(Vector3.back, vToCamera));
	}

	public Vector3 GetVecPosOnSlot(Vector3 vSlotPos)
	{
		Vector3 vToCamera = (this.m_vPosCame - vSlotPos).normalized;
		vSlotPos = this.m_vPosCame - vToCamera * Mathf.Abs(this.m_vPosCame.z - this.GetPosZ(vSlotPos));
		return vSlotPos;
	}

	public Vector3 GetVecPosZ2(Vector3 vPos1)
	{
		Vector3 vFromCamera = (vPos1 - this.m_vPosCame).normalized;
		// Scales the ray from the camera by |camera z| over its forward component, which lands on
		// z = 0 when the camera sits at negative z.
		return this.m_vPosCame + vFromCamera * (Mathf.Abs(this.m_vPosCame.z) / Vector3.Dot(Vector3.forward, vFromCamera));
	}

	public float EditorGetPosZ(Vector3 vPos)
	{
		// Same formula as GetPosZ, but the span is computed from the fields each call, so it works
		// in the editor before Awake has run.
		return (this._TopPosY - vPos.y) / (this._TopPosY - this._BottomPosY) * this._MaxOffsetZ + this._InitOffsetZ;
	}
}
