/*
 * Inspector-only data: an animation, a property name and time/value pairs.
 */
using UnityEngine;

public class AnimSetupHelper : MonoBehaviour
{
	public AnimData[] _AnimPlayingData;
	public Animation _AnimPlaying;
	public string _PropertyName;
	
	[System.Serializable]
	public class AnimData
	{
		public float _Time;
		public float _Value;
	}
}
