/*
 * Plays a list of effect actions on a timer using Unity's Invoke, running one action per call of
 * ExecuteAction. Each action's _Time is its delay after the previous action ran. For the first
 * action, the delay counts from Start when _PlayOnAwake is set. ExecuteAction performs the current
 * action, then either repeats it while its _Loops count lasts or moves on to the next one. It
 * schedules that action and runs it at once when its delay is zero. The component's enabled flag
 * also serves as the running state: ExecuteAction sets it and clears it after the last action, and
 * ResetSequence reads it to decide whether to restart now or defer.
 */
using UnityEngine;

public class IDT_FxSequencer : MonoBehaviour
{
	/// <summary>
	/// One step of the sequence; ExecuteAction reads only the fields its _ActionType case needs and
	/// ignores the rest.
	/// </summary>
	[System.Serializable]
	public class ActionData
	{
		public FxSequencerActions	_ActionType;
		
		public AudioSource			_AudioSource;
		public ParticleSystem		_ParticleSystem;
		public GameObject			_GameObject;
		public GameObject			_NewParent;
		public MonoBehaviour		_Script;
		
		public float				_Time;
		public string				_Message;
		public string				_AnimationName;
		public string				_MessageTargetTag;
		public string				_AnimatorState;
		public float[]				_MessageParameters;
		public int					_MessageTargetReference;
		public int					_ParticlesToEmit;
		public float				_AudioVolumeMin = 0.5f;
		public float				_AudioVolumeMax = 1.0f;
		public float				_AudioPitchMin = 1.0f;
		public float				_AudioPitchMax = 1.0f;
		public float				_AnimationCrossFadeTime;
		/// <summary>
		/// Used by GameObjectActivation and EnableScript: 0 turns the target on, 1 turns it off,
		/// and any other value flips its current state.
		/// </summary>
		public int					_ActivationType;
		public Vector3				_Rotation;
		/// <summary>
		/// Extra repeats of this action before the sequence advances. ExecuteAction decrements it
		/// in place, so a value of 2 runs the action three times and leaves the entry holding 0.
		/// </summary>
		public int					_Loops;
		
		public ActionData()
		{
		}
		
		/// <summary>
		/// Copies _MessageParameters into a new array so the copy does not share it.
		/// </summary>
		public ActionData( ActionData source )
		{
			_ActionType				= source._ActionType;
			
			_AudioSource			= source._AudioSource;
			_ParticleSystem			= source._ParticleSystem;
			_GameObject 			= source._GameObject;
			_NewParent 				= source._NewParent;
			_Script					= source._Script;
			_Time					= source._Time;
			_Message				= source._Message;
			_AnimationName			= source._AnimationName;
			_MessageTargetReference = source._MessageTargetReference;
			_MessageTargetTag		= source._MessageTargetTag;
			_AnimatorState			= source._AnimatorState;
			
			// A null parameter array in the source leaves the copy's array null as well.
			if( source._MessageParameters != null )
			{
				_MessageParameters = new float[source._MessageParameters.Length];
				
				for( int i=0; i<_MessageParameters.Length; i++ )
					_MessageParameters[i] = source._MessageParameters[i];
			}
			
			_ParticlesToEmit		= source._ParticlesToEmit;
			
			_AudioVolumeMin			= source._AudioVolumeMin;
			_AudioVolumeMax			= source._AudioVolumeMax;
			_AudioPitchMin			= source._AudioPitchMin;
			_AudioPitchMax			= source._AudioPitchMax;
			_AnimationCrossFadeTime	= source._AnimationCrossFadeTime;
			_ActivationType			= source._ActivationType;
			_Rotation				= source._Rotation;
			_Loops					= source._Loops;
		}
	}
	
	/// <summary>
	/// Unity stores these as integers, so changing a value changes which action saved entries run.
	/// </summary>
	public enum FxSequencerActions
	{
		ParticleSystemEmit = 0,
		ParticleSystemPlay = 1,
		AudioPlay = 2,
		GameObjectActivation = 3,
		SendMessage = 4,
		SetParent = 5,
		PlayAnimation = 6,
		SetAnimatorState = 7,
		ParticleSystemStop = 8,
		SetRotation = 9,
		EnableScript = 10,
	}
	
	public bool	_PlayOnAwake = true;
	public ActionData[]	_Actions;
	
	/// <summary>
	/// Index of the action ExecuteAction runs next; it stays on the same entry while that entry's
	/// _Loops is above zero.
	/// </summary>
	private int m_nActionIndex;
	/// <summary>
	/// Set by ResetSequence during a run; the next ExecuteAction clears it and restarts from index
	/// 0.
	/// </summary>
	private bool m_ResetSequence;
	void Start()
	{
		// Only the first action is scheduled here; ExecuteAction schedules each later one.
		if( _PlayOnAwake && _Actions.Length > 0 )
			Invoke( "ExecuteAction", _Actions[0]._Time );
	}
	
	public void ResetSequence()
	{
		// While a sequence is running, the reset is deferred and happens when the next action
		// finishes, so its pending call is kept.
		if( enabled || IsInvoking() )
		{
			m_ResetSequence = true;
		}
		else
		{
			// Reached only when the component is disabled and no ExecuteAction is pending, as
			// after the last action cleared enabled.
			m_nActionIndex = 0;
			Invoke( "ExecuteAction", _Actions[0]._Time );
		}
	}
	
	void ExecuteAction()
	{
		// Logs the index and object name, then returns without scheduling anything, which leaves
		// the sequence stopped.
		if( m_nActionIndex >= _Actions.Length )
		{
			Debug.LogError( "Sequencer.ActionIndex out of range. (" + m_nActionIndex + ") " + gameObject.name );
			return;
		}
		
		// Marks the sequence as running so ResetSequence defers instead of starting a second chain
		// of calls.
		enabled = true;
		
		switch( _Actions[m_nActionIndex]._ActionType )
		{
		case FxSequencerActions.AudioPlay:
			// Volume and pitch are drawn fresh on each run from their min and max ranges. With the
			// defaults, pitch stays 1 and volume falls between 0.5 and 1.
			_Actions[m_nActionIndex]._AudioSource.volume = Random.Range( _Actions[m_nActionIndex]._AudioVolumeMin, _Actions[m_nActionIndex]._AudioVolumeMax );
			_Actions[m_nActionIndex]._AudioSource.pitch = Random.Range( _Actions[m_nActionIndex]._AudioPitchMin, _Actions[m_nActionIndex]._AudioPitchMax );
			_Actions[m_nActionIndex]._AudioSource.Play();
			break;
		case FxSequencerActions.ParticleSystemEmit:
			_Actions[m_nActionIndex]._ParticleSystem.Emit( _Actions[m_nActionIndex]._ParticlesToEmit );
			break;
		case FxSequencerActions.ParticleSystemPlay:
			_Actions[m_nActionIndex]._ParticleSystem.Play();
			break;
		case FxSequencerActions.GameObjectActivation:
			if( _Actions[m_nActionIndex]._GameObject != null )
				_Actions[m_nActionIndex]._GameObject.SetActive( _Actions[m_nActionIndex]._ActivationType == 0 ?  true : _Actions[m_nActionIndex]._ActivationType == 1 ? false : !_Actions[m_nActionIndex]._GameObject.activeSelf );
			break;
		case FxSequencerActions.SendMessage:
			// With _MessageTargetReference set to 1 and a non-empty tag, the target is looked up
			// by tag on every run. The result is written back into _GameObject, replacing any
			// object assigned there.
			if( _Actions[m_nActionIndex]._MessageTargetReference == 1 && _Actions[m_nActionIndex]._MessageTargetTag != string.Empty )
				_Actions[m_nActionIndex]._GameObject = GameObject.FindWithTag( _Actions[m_nActionIndex]._MessageTargetTag );
			
			if( _Actions[m_nActionIndex]._GameObject != null )
			{
				// The argument follows the parameter count: none sends no argument, one sends that
				// float, and more sends the whole array as a single object. DontRequireReceiver
				// keeps a target without a matching method from raising an error.
				if( _Actions[m_nActionIndex]._MessageParameters.Length == 0 )
					_Actions[m_nActionIndex]._GameObject.SendMessage( _Actions[m_nActionIndex]._Message, SendMessageOptions.DontRequireReceiver );
				else if( _Actions[m_nActionIndex]._MessageParameters.Length == 1 )
					_Actions[m_nActionIndex]._GameObject.SendMessage( _Actions[m_nActionIndex]._Message, _Actions[m_nActionIndex]._MessageParameters[0], SendMessageOptions.DontRequireReceiver );
				else
					_Actions[m_nActionIndex]._GameObject.SendMessage( _Actions[m_nActionIndex]._Message, _Actions[m_nActionIndex]._MessageParameters, SendMessageOptions.DontRequireReceiver );
			}
			break;
		case FxSequencerActions.SetParent:
			if( _Actions[m_nActionIndex]._GameObject != null )
			{
				// A null _NewParent detaches the object to the scene root.
				if( _Actions[m_nActionIndex]._NewParent == null )
					_Actions[m_nActionIndex]._GameObject.transform.parent = null;
				else
					_Actions[m_nActionIndex]._GameObject.transform.parent = _Actions[m_nActionIndex]._NewParent.transform;
			}
			break;
		case FxSequencerActions.PlayAnimation:
			if( _Actions[m_nActionIndex]._GameObject != null )
			{
				// An empty name plays the default clip. Otherwise a positive
				// _AnimationCrossFadeTime blends into the named clip over that many seconds, and
				// zero or less switches to it at once.
				if( _Actions[m_nActionIndex]._AnimationName == string.Empty )
					_Actions[m_nActionIndex]._GameObject.animation.Play();
				else if( _Actions[m_nActionIndex]._AnimationCrossFadeTime > 0f )
					_Actions[m_nActionIndex]._GameObject.animation.CrossFade( _Actions[m_nActionIndex]._AnimationName, _Actions[m_nActionIndex]._AnimationCrossFadeTime );
				else
					_Actions[m_nActionIndex]._GameObject.animation.Play( _Actions[m_nActionIndex]._AnimationName );
			}
			break;
		case FxSequencerActions.SetAnimatorState:
			if( _Actions[m_nActionIndex]._GameObject != null )
				_Actions[m_nActionIndex]._GameObject.GetComponent<Animator>().Play( _Actions[m_nActionIndex]._AnimatorState );
			break;
		case FxSequencerActions.ParticleSystemStop:
			_Actions[m_nActionIndex]._ParticleSystem.Stop();
			break;
		case FxSequencerActions.SetRotation:
			_Actions[m_nActionIndex]._GameObject.transform.localRotation = Quaternion.Euler( _Actions[m_nActionIndex]._Rotation );
			break;
		case FxSequencerActions.EnableScript:
			_Actions[m_nActionIndex]._Script.enabled = _Actions[m_nActionIndex]._ActivationType == 0 ?  true : _Actions[m_nActionIndex]._ActivationType == 1 ? false : !_Actions[m_nActionIndex]._Script.enabled;
			break;
		}
		
		// reset sequence
		if( m_ResetSequence )
		{
			m_ResetSequence = false;
			m_nActionIndex = 0;
			// Drops any pending call so only the restarted chain remains. Returning here skips
			// loop counting, so the current entry's _Loops is not consumed.
			CancelInvoke();
			Invoke( "ExecuteAction", _Actions[m_nActionIndex]._Time );
			return;
		}
		
		// checking loops
		if( _Actions[m_nActionIndex]._Loops == 0 )
			m_nActionIndex++;
		else
			_Actions[m_nActionIndex]._Loops--;
		
		// Past the last entry the component disables itself, which lets a later ResetSequence
		// restart immediately.
		if( m_nActionIndex < _Actions.Length )
		{
			// Cancels any other pending call so that at most one ExecuteAction is scheduled at a
			// time.
			CancelInvoke();
			
			// A zero delay recurses immediately, so consecutive zero-time actions all execute in
			// the same frame.
			if( _Actions[m_nActionIndex]._Time == 0f )
				ExecuteAction();
			else
				Invoke( "ExecuteAction", _Actions[m_nActionIndex]._Time );
		}
		else
			enabled = false;
	}	
}
