/*
 * Plays a one-shot glow on a mesh quad: the object starts hidden, a press shows it and restarts
 * the timer, and each frame sets the quad's alpha from a curve over _TimeFadeOut until it hides
 * again.
 */
using UnityEngine;


public class CrystalGlow : MonoBehaviour 
{

	#region FIELDS

	public AnimationCurve	_AnimFadeOut;
	public float			_TimeFadeOut;

	public IDT_MeshQuad 	_MeshQuad;

	private	float			m_fTimer = 0;
	private GameObject		m_GameObject;
	private Color			m_VertexColor = Color.white; 

	#endregion

	#region MonoBehaviour

	void		Awake ()
	{
		m_VertexColor = _MeshQuad._VertexColor;
		m_GameObject = gameObject;
		m_GameObject.SetActive (false);
	}

	// Update is called once per frame
	private void		Update () 
	{
		m_fTimer += Time.deltaTime;
		
		if ( m_fTimer >= _TimeFadeOut )
		{
			m_fTimer = _TimeFadeOut;
			
			m_GameObject.SetActive ( false );
		}
		
		SetFade( _AnimFadeOut.Evaluate ( m_fTimer/_TimeFadeOut ));
	}

	#endregion

	#region Public methods

	// Reaguje na przycisniecie
	public void 	EvCrystalPressed ()
	{
		m_fTimer = 0;

		SetFade (0.0f);
		m_GameObject.SetActive (true);
	}

	#endregion
	#region Private methods
	private void SetFade (float fBlend)
	{
		// Only alpha changes; the quad is rebuilt so the new color shows.
		m_VertexColor.a = fBlend; 
		_MeshQuad._VertexColor = m_VertexColor;
		_MeshQuad.GenerateQuad ();
	}
	#endregion
}
