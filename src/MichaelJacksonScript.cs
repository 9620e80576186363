/*
 * Animates a figure made of a body quad and two foot quads. The body bounces, and when facing left
 * or right the feet slide and tilt along curves over a looping cycle. FaceLeft, FaceRight and
 * FaceFront swap the quads' UV rects, anchors and colour, regenerate the meshes and set m_EFacing,
 * which Update reads. LowHiPasFilter calls them as its slider moves, and the L, R and F keys also
 * switch facing.
 */
using UnityEngine;

public class MichaelJacksonScript : MonoBehaviour
{
	public enum FacingSides
	{
		FRONT,
		LEFT,
		RIGHT
	}

	public Transform _Body;

	public AnimationCurve _BodyBounceY;

	public Transform _LeftFoot;

	public AnimationCurve _LeftPositionX;

	public AnimationCurve _LeftRotationZ;

	public Transform _RightFoot;

	public AnimationCurve _RightPositionX;

	public AnimationCurve _RightRotationZ;

	public Rect _FootRectRight;

	public Rect _FootRectLeft;

	public Rect _FaceRectLeft;

	public Rect _FaceRectRight;

	public Rect _FaceRectFront;

	public Color _BackFootColor = Color.gray;

	public float _LoopTime = 1f;

	public float _FrontFeetOffset;

	private float m_fCurrentTime;

	private MichaelJacksonScript.FacingSides m_EFacing;

	private void Start()
	{
		this.FaceFront();
	}

	private void Update()
	{
		// The phase runs 0..1 over _LoopTime seconds. Subtracting 1 keeps the overshoot, so 1.02
		// becomes 0.02.
		this.m_fCurrentTime += Time.deltaTime / this._LoopTime;
		if (this.m_fCurrentTime > 1f)
		{
			this.m_fCurrentTime -= 1f;
		}
		// The whole local position is replaced, so x and z are zero and only y comes from the
		// curve.
		this._Body.localPosition = Vector3.up * this._BodyBounceY.Evaluate(this.m_fCurrentTime);
		Vector3 vLeftFootPos = this._LeftFoot.localPosition;
		Vector3 vRightFootPos = this._RightFoot.localPosition;
		Vector3 vLeftFootAngles = this._LeftFoot.localEulerAngles;
		Vector3 vRightFootAngles = this._RightFoot.localEulerAngles;
		// FRONT has no case, so the feet keep the pose FaceFront set.
		switch (this.m_EFacing)
		{
		case MichaelJacksonScript.FacingSides.LEFT:
			vLeftFootPos.x = this._LeftPositionX.Evaluate(this.m_fCurrentTime);
			vRightFootPos.x = this._RightPositionX.Evaluate(this.m_fCurrentTime);
			vLeftFootAngles.z = this._LeftRotationZ.Evaluate(this.m_fCurrentTime);
			vRightFootAngles.z = this._RightRotationZ.Evaluate(this.m_fCurrentTime);
			break;
		case MichaelJacksonScript.FacingSides.RIGHT:
			vLeftFootPos.x = -this._LeftPositionX.Evaluate(this.m_fCurrentTime);
			vRightFootPos.x = -this._RightPositionX.Evaluate(this.m_fCurrentTime);
			// Right-facing reuses the left curves mirrored in x, so the rotation turns the other way.
			vLeftFootAngles.z = -this._LeftRotationZ.Evaluate(this.m_fCurrentTime);
			vRightFootAngles.z = -this._RightRotationZ.Evaluate(this.m_fCurrentTime);
			break;
		}
		this._LeftFoot.localPosition = vLeftFootPos;
		this._RightFoot.localPosition = vRightFootPos;
		this._LeftFoot.localEulerAngles = vLeftFootAngles;
		this._RightFoot.localEulerAngles = vRightFootAngles;
		// Keys are read after the pose is applied, so the foot curves for a new facing take effect
		// next frame.
		if (Input.GetKeyUp(KeyCode.L))
		{
			this.FaceLeft();
		}
		if (Input.GetKeyUp(KeyCode.R))
		{
			this.FaceRight();
		}
		if (Input.GetKeyUp(KeyCode.F))
		{
			this.FaceFront();
		}
	}

	/// <summary>
	/// ContextMenu lets FaceRight and FaceLeft run from the component's inspector menu. FaceFront
	/// has no such entry.
	/// </summary>
	[ContextMenu("Right")]
	public void FaceRight()
	{
		// Both feet use the right rect and the bottom-right anchor, and the right foot takes
		// _BackFootColor. The left foot's colour is not touched.
		IDT_MeshQuad coLeftFoot = this._LeftFoot.GetComponent<IDT_MeshQuad>();
		coLeftFoot._Anchor = IDT_Enums.EMeshAnchor.BOTTOM_RIGHT;
		coLeftFoot._UVs = this._FootRectRight;
		coLeftFoot.GenerateQuad();
		IDT_MeshQuad coRightFoot = this._RightFoot.GetComponent<IDT_MeshQuad>();
		coRightFoot._Anchor = IDT_Enums.EMeshAnchor.BOTTOM_RIGHT;
		coRightFoot._UVs = this._FootRectRight;
		coRightFoot._VertexColor = this._BackFootColor;
		coRightFoot.GenerateQuad();
		IDT_MeshQuad coBody = this._Body.GetComponent<IDT_MeshQuad>();
		coBody._UVs = this._FaceRectRight;
		coBody.GenerateQuad();
		this.m_EFacing = MichaelJacksonScript.FacingSides.RIGHT;
	}

	[ContextMenu("Left")]
	public void FaceLeft()
	{
		// Mirror of FaceRight with the left rect and bottom-left anchor. The right foot again
		// takes _BackFootColor.
		IDT_MeshQuad coLeftFoot = this._LeftFoot.GetComponent<IDT_MeshQuad>();
		coLeftFoot._Anchor = IDT_Enums.EMeshAnchor.BOTTOM_LEFT;
		coLeftFoot._UVs = this._FootRectLeft;
		coLeftFoot.GenerateQuad();
		IDT_MeshQuad coRightFoot = this._RightFoot.GetComponent<IDT_MeshQuad>();
		coRightFoot._Anchor = IDT_Enums.EMeshAnchor.BOTTOM_LEFT;
		coRightFoot._UVs = this._FootRectLeft;
		coRightFoot._VertexColor = this._BackFootColor;
		coRightFoot.GenerateQuad();
		IDT_MeshQuad coBody = this._Body.GetComponent<IDT_MeshQuad>();
		coBody._UVs = this._FaceRectLeft;
		coBody.GenerateQuad();
		this.m_EFacing = MichaelJacksonScript.FacingSides.LEFT;
	}

	/// <summary>
	/// Restores the mirrored pair: left foot with the left rect and anchor, right foot with the
	/// right rect and anchor, tinted white. Then places the feet at ±_FrontFeetOffset, keeps their
	/// y and z, and clears rotation. Update leaves FRONT alone, so this pose holds until another
	/// facing is chosen.
	/// </summary>
	public void FaceFront()
	{
		IDT_MeshQuad coLeftFoot = this._LeftFoot.GetComponent<IDT_MeshQuad>();
		coLeftFoot._Anchor = IDT_Enums.EMeshAnchor.BOTTOM_LEFT;
		coLeftFoot._UVs = this._FootRectLeft;
		coLeftFoot.GenerateQuad();
		IDT_MeshQuad coRightFoot = this._RightFoot.GetComponent<IDT_MeshQuad>();
		coRightFoot._Anchor = IDT_Enums.EMeshAnchor.BOTTOM_RIGHT;
		coRightFoot._UVs = this._FootRectRight;
		coRightFoot._VertexColor = Color.white;
		coRightFoot.GenerateQuad();
		IDT_MeshQuad coBody = this._Body.GetComponent<IDT_MeshQuad>();
		coBody._UVs = this._FaceRectFront;
		coBody.GenerateQuad();
		this._RightFoot.localPosition = Vector3.right * this._FrontFeetOffset + Vector3.up * this._RightFoot.localPosition.y + Vector3.forward * this._RightFoot.localPosition.z;
		this._RightFoot.localEulerAngles = Vector3.zero;
		this._LeftFoot.localPosition = Vector3.left * this._FrontFeetOffset + Vector3.up * this._LeftFoot.localPosition.y + Vector3.forward * this._LeftFoot.localPosition.z;
		this._LeftFoot.localEulerAngles = Vector3.zero;
		this.m_EFacing = MichaelJacksonScript.FacingSides.FRONT;
	}
}
