/*
 * Makes the material's alpha flash to _AlphaOn at randomized intervals while Update eases it back
 * toward _AlphaOff every frame. The colour's RGB always comes from the value captured in Start, so
 * only alpha changes.
 */
using UnityEngine;

public class AlphaRythm : MonoBehaviour
{
	public float _Interval;
	public int _IntervalRandomCount;
	public float _AlphaOn;
	public float _AlphaOff;
	public float _FlashTime;
	
	private Color _OriginalColor;
	
	public string _ColorChannelName = "_Color";
	
	void Start ()
	{
		_OriginalColor = renderer.material.GetColor (_ColorChannelName);
		
		// The delay is a whole multiple of _Interval, picked by Random.Range over integers. Each
		// Flash schedules the next one, so the chain runs for the object's lifetime.
		Invoke ("Flash", _Interval * Random.Range (1, _IntervalRandomCount));
	}
	
	private void Flash ()
	{
		Color __TMP_Color = new Color (_OriginalColor.r, _OriginalColor.g, _OriginalColor.b, _AlphaOn);
		renderer.material.SetColor (_ColorChannelName, __TMP_Color);
		
		Invoke ("Flash", _Interval * Random.Range (1, _IntervalRandomCount));
	}
	
	/// <summary>
	/// Velocity state that SmoothDamp carries from one frame to the next.
	/// </summary>
	private float _RefAlpha;
	void Update ()
	{
		//Interp Current Color with shader col
		float __TMP_CurrAlpha = Mathf.SmoothDamp (renderer.material.GetColor (_ColorChannelName).a, _AlphaOff, ref _RefAlpha, _FlashTime);
		
		Color __TMP_Color = new Color (_OriginalColor.r, _OriginalColor.g, _OriginalColor.b, __TMP_CurrAlpha);
		renderer.material.SetColor (_ColorChannelName, __TMP_Color);
	}
}
