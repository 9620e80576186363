/*
 * Steps the material's _MainTex offset through a TilesX by TilesY grid while animating. Animation
 * starts off and is toggled by StartAnimate and StopAnimate. Speed is the number of seconds for
 * one full cycle, so 4 by 2 tiles at Speed 2 show each tile for 0.25 s.
 */
using UnityEngine;

public class TextureAnimator : MonoBehaviour {

	public int TilesX;
	public int TilesY;
	public float Speed;

	private int tiles_no;
	private float timer;
	private int frame;
	private float du;
	private float dv;
	private bool animate;
	private Material m_COMaterial = null;

	void Awake()
	{
		m_COMaterial = renderer.material;
	}

	void Start () 
	{	
		tiles_no = TilesX * TilesY;
		
		du = 1f/TilesX;
		dv = 1f/TilesY;
		
		animate = false;
		
		SetFrame( frame );
	}

	void SetFrame( int f )
	{
		// The offset comes from the frame field; frame 5 with 4 by 2 tiles gives (0.25, 0.5).
		m_COMaterial.SetTextureOffset( "_MainTex",new Vector2( (frame % TilesX) * du, (frame / TilesX)*dv) );
	}

	void Update ()
	{
		if( animate )
		{
			timer +=  Time.deltaTime;
			if( timer > Speed/tiles_no )
			{
				frame++;
				frame = frame % tiles_no;
				
				SetFrame( frame);
				
				timer = 0f;
			}
		}
	}

	public void StartAnimate(){
		animate = true;
	}

	public void StopAnimate(){
		animate = false;
		frame = 0;
		timer = 0f;
		SetFrame( frame);
	}	
}
