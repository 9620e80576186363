/*
 * Scales and places this object relative to the physical screen, once, in either Start or OnEnable
 * as chosen by _WhenToAlign. Both handlers run the same steps: pick a uniform scale from the
 * screen diagonal, move to a screen-relative point through _ReferenceCamera, then broadcast
 * _BroadcastMessage to this object and its children.
 */
using UnityEngine;

public class AlignToScreen : MonoBehaviour
{
	public Camera _ReferenceCamera;
	public Vector3 _Coordinates;
	public string _BroadcastMessage;
	public EMonoMessages _WhenToAlign;
	
	public float _SmallScreenSize = 4;
	public float _MediumScreenSize = 6.5f;
	public float _MediumScreenScale = 1.0f;
	public float _LargeScreenScale = 1.0f;
	
	/// <summary>
	/// Screen diagonal in inches, recomputed on every alignment that has a nonzero dpi.
	/// </summary>
	private float _ScreenInches = 4;
	
	public enum EMonoMessages { START, ON_ENABLED };
	
	void Start ()
	{
		if (_WhenToAlign == EMonoMessages.START)
		{
			if (Screen.dpi != 0)
			{
				// Example: 1080x1920 at 440 dpi gives sqrt(1080² + 1920²) / 440 ≈ 2202.9 / 440 ≈
				// 5.0 inches, which falls in the medium band. At or below _SmallScreenSize the
				// scale is left unchanged, and a dpi of 0 skips scaling altogether.
				_ScreenInches = Mathf.Sqrt (Mathf.Pow (Screen.width, 2) + Mathf.Pow (Screen.height, 2)) / Screen.dpi;
				
				if (_ScreenInches > _MediumScreenSize)
				{
					transform.localScale = Vector3.one * _LargeScreenScale;
				}
				else if (_ScreenInches > _SmallScreenSize)
				{
					transform.localScale = Vector3.one * _MediumScreenScale;
				}
			}
			
			if (_ReferenceCamera != null)
			{
				// x and y are fractions of the screen size, so (0.5, 0.5) is the centre, and z is
				// the world distance in front of the camera.
				transform.position = _ReferenceCamera.ScreenToWorldPoint (new Vector3 (_Coordinates.x * Screen.width, _Coordinates.y * Screen.height, _Coordinates.z));
			}
			
			if (_BroadcastMessage != string.Empty)
			{
				gameObject.BroadcastMessage (_BroadcastMessage, SendMessageOptions.DontRequireReceiver);
			}
		}
	}
	
	/// <summary>
	/// Unity calls OnEnable before Start on first activation, and again on every re-enable, so this
	/// mode realigns each time.
	/// </summary>
	void OnEnable ()
	{
		if (_WhenToAlign == EMonoMessages.ON_ENABLED)
		{
			if (Screen.dpi != 0)
			{
				_ScreenInches = Mathf.Sqrt (Mathf.Pow (Screen.width, 2) + Mathf.Pow (Screen.height, 2)) / Screen.dpi;
				
				if (_ScreenInches > _MediumScreenSize)
				{
					transform.localScale = Vector3.one * _LargeScreenScale;
				}
				else if (_ScreenInches > _SmallScreenSize)
				{
					transform.localScale = Vector3.one * _MediumScreenScale;
				}
			}
			
			if (_ReferenceCamera != null)
			{
				transform.position = _ReferenceCamera.ScreenToWorldPoint (new Vector3 (_Coordinates.x * Screen.width, _Coordinates.y * Screen.height, _Coordinates.z));
			}
			
			if (_BroadcastMessage != string.Empty)
			{
				gameObject.BroadcastMessage (_BroadcastMessage, SendMessageOptions.DontRequireReceiver);
			}
		}
	}
}
