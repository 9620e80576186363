/*
 * Builds a unit quad centred on the origin in the XY plane before the base Start runs, then fills
 * four UVs that select one cell of a _FramesX by _FramesY grid. MoveTexture copies the renderer's
 * sorting layer and order into public fields and recomputes the UVs when _CurrentFrame differs
 * from m_nPrevFrame. Callers reach the mesh through GetMesh and the UV array through UV.
 */
using UnityEngine;

/// <summary>
/// A sprite-sheet animation that builds its UVs into a quad mesh.
/// </summary>
public class IDT_QuadSpriteAnimations : IDT_SpriteAnimations
{
	public Renderer m_GlowRenderer = null;
	public int sortingLayerID;
	public int sortingOrder;

	private Mesh m_QuadMesh;
	private Vector2[] m_UV = new Vector2[4];
	private int[] m_Triangles;
	private Vector3[] m_Vertices;

	private int m_nPrevFrame = -1;

	public Vector2[] UV{
		get { return m_UV; }
	}

	protected override void Start() 
	{
		GenerateQuad();
		base.Start();
	}

	void OnDestroy() 
	{
	}

	protected override void MoveTexture()
	{
		sortingLayerID = renderer.sortingLayerID;
		sortingOrder = renderer.sortingOrder;

		if( _CurrentFrame != m_nPrevFrame )
			UpdateUV();
	}

	void GenerateQuad() 
	{
		if( m_QuadMesh == null )
			m_QuadMesh = new Mesh();

		m_Triangles = new int[]
		{ 
			0, 1, 2, 
			0, 2, 3
		};
		
		m_UV = new Vector2[4];
		m_Vertices = new Vector3[4];

		// Calculate scale.
		_ScaleX = 1.0f / _FramesX;
		_ScaleY = 1.0f / _FramesY;
		
		UpdateUV();

		float pos = 0.5f;		

		m_Vertices[0] = new Vector3(-pos, -pos, 0.0f);
		m_Vertices[1] = new Vector3(-pos, pos, 0.0f);
		m_Vertices[2] =	new Vector3(pos, pos, 0.0f);		
		m_Vertices[3] =	new Vector3(pos, -pos, 0.0f);
		
		m_QuadMesh.vertices = m_Vertices;		
		m_QuadMesh.uv = m_UV;	
		m_QuadMesh.triangles = m_Triangles;		
	}

	public Mesh GetMesh()
	{
		return m_QuadMesh;
	}

	void UpdateUV()
	{
		// u picks the column from the frame modulo _FramesX; v picks the row from the frame
		// divided by _FramesX, wrapped by _FramesY.
		float u = (_CurrentFrame % _FramesX) * _ScaleX;			
		float v = (_CurrentFrame / _FramesX % _FramesY) * _ScaleY;			
		
		// Order is bottom-left, top-left, top-right, bottom-right, matching vertices 0, 1, 2, 3.
		m_UV[0] = new Vector2(u, v);
		m_UV[1] = new Vector2(u, v + _ScaleY);
		m_UV[2] =	new Vector2(u + _ScaleX, v + _ScaleY);	
		m_UV[3] =	new Vector2(u + _ScaleX, v);
	}
}
