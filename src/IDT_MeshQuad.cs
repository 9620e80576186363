/*
 * Builds a one-quad mesh at Start, or on demand from the component's context menu, and assigns it
 * to the object's MeshFilter. _Axis picks the two in-plane directions the quad spans, and
 * _QuadSize sets its width and height along them. _Anchor picks which point of the quad sits at
 * the object's origin. The Mesh is created once, refilled on each regeneration and destroyed with
 * the component.
 */
using UnityEngine;

[RequireComponent(typeof(MeshRenderer))]
[RequireComponent(typeof(MeshFilter))]
public class IDT_MeshQuad : MonoBehaviour {

	public Vector2 _QuadSize = new Vector2( 1f, 1f );
	public IDT_Enums.EWorldAxes _Axis;
	public IDT_Enums.EMeshAnchor _Anchor;
	public Rect _UVs = new Rect( 0f, 0f, 1f, 1f );
	public bool _AssignVertexColors = false;
	public Color _VertexColor = Color.white;

	/// <summary>
	/// Directions of the quad's width and height, chosen from _Axis.
	/// </summary>
	private Vector3 m_vHorizontal;
	private Vector3 m_vVertical;
	/// <summary>
	/// Shift applied to all four corners so the anchor point lands on the origin; it stays zero for
	/// CENTER.
	/// </summary>
	private Vector2 m_vAnchorOffset;

	private Mesh m_Mesh;

	void Start () {
		GenerateQuad();
	}

	[ContextMenu("Generate Quad")]
	public void GenerateQuad() {

		switch ( _Axis )
		{
		// For example, Y_PLUS spans right and forward, so the quad lies in the XZ plane.
		case IDT_Enums.EWorldAxes.X_PLUS:
			m_vHorizontal = Vector3.forward;
			m_vVertical = Vector3.up;
			break;
		case IDT_Enums.EWorldAxes.X_MINUS:
			m_vHorizontal = Vector3.back;
			m_vVertical = Vector3.up;
			break;
		case IDT_Enums.EWorldAxes.Y_PLUS:
			m_vHorizontal = Vector3.right;
			m_vVertical = Vector3.forward;
			break;
		case IDT_Enums.EWorldAxes.Y_MINUS:
			m_vHorizontal = Vector3.right;
			m_vVertical = Vector3.back;
			break;
		case IDT_Enums.EWorldAxes.Z_PLUS:			
			m_vHorizontal = Vector3.left;
			m_vVertical = Vector3.up;
			break;
		case IDT_Enums.EWorldAxes.Z_MINUS:
			m_vHorizontal = Vector3.right;
			m_vVertical = Vector3.up;
			break;
		default:
			// An unlisted axis value leaves the existing mesh untouched.
			return;
		}

		m_vAnchorOffset = Vector2.zero;

		// For example, size (2, 1) with BOTTOM_LEFT gives offset (1, 0.5). The corners then span
		// 0..2 horizontally and 0..1 vertically, which puts the bottom-left corner at the origin.
		if( _Anchor == IDT_Enums.EMeshAnchor.BOTTOM_LEFT ||
		    _Anchor == IDT_Enums.EMeshAnchor.BOTTOM_MIDDLE ||
		    _Anchor == IDT_Enums.EMeshAnchor.BOTTOM_RIGHT  )
		{
			m_vAnchorOffset.y = _QuadSize.y / 2f;
		}

		if( _Anchor == IDT_Enums.EMeshAnchor.TOP_LEFT ||
		   _Anchor == IDT_Enums.EMeshAnchor.TOP_MIDDLE ||
		   _Anchor == IDT_Enums.EMeshAnchor.TOP_RIGHT  )
		{
			m_vAnchorOffset.y = -_QuadSize.y / 2f;
		}

		if( _Anchor == IDT_Enums.EMeshAnchor.TOP_LEFT ||
		   _Anchor == IDT_Enums.EMeshAnchor.MIDDLE_LEFT ||
		   _Anchor == IDT_Enums.EMeshAnchor.BOTTOM_LEFT  )
		{
			m_vAnchorOffset.x = _QuadSize.x / 2f; 
		}
	
		if( _Anchor == IDT_Enums.EMeshAnchor.TOP_RIGHT ||
		   _Anchor == IDT_Enums.EMeshAnchor.MIDDLE_RIGHT ||
		   _Anchor == IDT_Enums.EMeshAnchor.BOTTOM_RIGHT  )
		{
			m_vAnchorOffset.x = -_QuadSize.x / 2f; 
		}

		Vector3[] vertices = new Vector3[4];
		Vector2[] uvs = new Vector2[4];
		Vector2[] uvs2 = new Vector2[4];
		// Corners are ordered top-left, top-right, bottom-left, bottom-right along the horizontal
		// and vertical directions, and both UV arrays follow the same order.
		vertices[0] = m_vHorizontal * (-_QuadSize.x / 2f + m_vAnchorOffset.x) + m_vVertical * (_QuadSize.y / 2f + m_vAnchorOffset.y);
		vertices[1] = m_vHorizontal * (_QuadSize.x  / 2f + m_vAnchorOffset.x) + m_vVertical * (_QuadSize.y / 2f + m_vAnchorOffset.y);
		vertices[2] = m_vHorizontal * (-_QuadSize.x / 2f + m_vAnchorOffset.x) + m_vVertical * (-_QuadSize.y / 2f + m_vAnchorOffset.y);
		vertices[3] = m_vHorizontal * (_QuadSize.x  / 2f + m_vAnchorOffset.x) + m_vVertical * (-_QuadSize.y / 2f + m_vAnchorOffset.y);

		// The first UV set maps the _UVs rectangle onto the corners, so a sub-rectangle of the
		// texture fills the quad; uvs2 always covers the full 0..1 range.
		uvs[0] = new Vector2( _UVs.x, _UVs.y + _UVs.height );
		uvs[1] = new Vector2( _UVs.x + _UVs.width, _UVs.y + _UVs.height );
		uvs[2] = new Vector2( _UVs.x, _UVs.y );
		uvs[3] = new Vector2( _UVs.x + _UVs.width, _UVs.y );

		uvs2[0] = new Vector2( 0, 1 );
		uvs2[1] = new Vector2( 1, 1 );
		uvs2[2] = new Vector2( 0, 0 );
		uvs2[3] = new Vector2( 1, 0 );

		// Two triangles, 0-1-2 and 1-3-2, share the edge between corners 1 and 2.
		int[] triangles = new int[] { 0, 1, 2, 1, 3, 2 };

		// The mesh is reused across calls so regenerating does not create a new Mesh each time.
		if( !m_Mesh )
			m_Mesh  = new Mesh();

		m_Mesh.vertices = vertices;

		// When this is off, colors are not reset, so a reused mesh keeps any colors from an
		// earlier generation.
		if( _AssignVertexColors )
		{
			Color[] colors = new Color[vertices.Length];

			for( int i=0; i<colors.Length; i++ )
				colors[i] = _VertexColor;

			m_Mesh.colors = colors;
		}

		m_Mesh.uv = uvs;
		m_Mesh.uv1 = uvs2;
		m_Mesh.triangles = triangles;
		m_Mesh.RecalculateNormals();
		m_Mesh.RecalculateBounds();

		m_Mesh.name = "IDT_QuadMesh";
		GetComponent<MeshFilter>().mesh = m_Mesh;
	}

	void OnDestroy() {
		// A Mesh made with new Mesh() is not freed along with the component, so it is destroyed
		// here.
		Destroy( m_Mesh );
	}
}
