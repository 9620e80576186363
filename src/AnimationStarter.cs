using UnityEngine;

/// <summary>
/// Plays each entry of _Animations in order, _Interval seconds apart, starting after
/// _AutostartDelay or whenever Synchro raises the clap event.
/// </summary>
public class AnimationStarter : MonoBehaviour
{
	public Animation[] _Animations;
	public float _Interval;
	public float _AutostartDelay;
	
	private int _Index;
	
	void Awake ()
	{
		Synchro.EventClapEnabled += new System.Action (EvClapEnabled);
	}
	
	void OnDestroy ()
	{
		Synchro.EventClapEnabled -= new System.Action (EvClapEnabled);
	}
	
	void Start ()
	{
		if (_AutostartDelay > 0)
		{
			Invoke ("Shoot", _AutostartDelay);
		}
	}
	
	public void Shoot ()
	{
		// If the current animation is still playing, the call does nothing and schedules nothing,
		// so the sequence stops until Shoot is called again.
		if (!_Animations [_Index].isPlaying)
		{
			_Animations [_Index].Play ();

			_Index ++;
			
			if (_Index < _Animations.Length)
			{
				Invoke ("Shoot", _Interval);
			}
			
			else
			{
				// After the last animation the index wraps to 0 and no further call is scheduled.
				_Index = 0;
			}
		}
	}
	
	private void EvClapEnabled ()
	{
		Shoot ();
	}
}
