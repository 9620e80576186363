/*
 * Saves screenshots named _PathBase plus a counter, such as Screenshot0.png, at _SizeMultiplier
 * times the screen resolution.
 */
using UnityEngine;

public class LargeScreenshotMaker : MonoBehaviour
{
	public KeyCode _Key;
	public int _SizeMultiplier = 1;
	public bool _MultipleScreenshots;
	public float _Interval;
	public string _PathBase = "Screenshot";
	
	public Transform _Pivot;
	public Vector3 _Rotation;
	
	private int m_nCounter;
	private float m_fTimer;
	
	void Update ()
	{
		// In repeat mode a shot is taken each _Interval seconds while the key is held, and the
		// timer keeps its value between holds.
		if (_MultipleScreenshots)
		{
			if (Input.GetKey (_Key))
			{
				m_fTimer += Time.deltaTime;
				
				if (m_fTimer >= _Interval)
				{
					m_fTimer = 0;
					Application.CaptureScreenshot (_PathBase + m_nCounter.ToString () + ".png", _SizeMultiplier);
			
					m_nCounter ++;
				}
			}
		}
		
		else
		{
			if (Input.GetKeyDown (_Key))
			{
				if (_Pivot)
				{
					// The pivot turns before the capture, so each shot shows the scene one
					// _Rotation step further.
					_Pivot.Rotate (_Rotation);
				}
				Application.CaptureScreenshot (_PathBase + m_nCounter.ToString () + ".png", _SizeMultiplier);
				
				m_nCounter ++;
			}
		}
	}
}
