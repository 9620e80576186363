/*
 * Sets the target frame rate on Awake and shows a measured rate. The rate is recomputed as frames
 * over real time once more than half a second has passed.
 */
using UnityEngine;

[AddComponentMenu("Util/FrameRateManager")]
public class FrameRateManager : MonoBehaviour 
{
	public int _FPS = 60;
	public Vector2 _ScreenPos;
	
	private double updateInterval = 0.5;
	private float lastInterval;
	private float frames = 0;
	private float fps;
	
	void Awake()
	{
		Application.targetFrameRate = _FPS;
	}

	void Update()
	{
		++frames;
		float timeNow = Time.realtimeSinceStartup;
		if (timeNow > lastInterval + updateInterval)
		{
			// For example, 30 frames over 0.5 seconds gives 60.
			fps = frames / (timeNow - lastInterval);
			frames = 0;
			lastInterval = timeNow;
		}
	}
		 
	 void OnGUI()
	 {
		GUI.Label(new Rect(_ScreenPos.x, _ScreenPos.y, 100, 32), fps.ToString());
	 }

}
