/*
 * Drives one AudioSource through stop, pause, play and timed fades, scaling its volume by an
 * animation curve. Update runs only while fading: any other state disables the component, and
 * FadeIn or FadeOut enable it again. Fades sample the curve at timer/duration times the volume
 * read in Start, and reversing mid-fade rescales the timer so the volume does not jump.
 */
using UnityEngine;
/// <summary>
/// Audio fade in out.
/// </summary>
public class AudioFadeInOut : MonoBehaviour
{
	/// <summary>
	/// Sampled on 0 to 1 for both fades; fade-out walks it backwards from 1 to 0.
	/// </summary>
	public AnimationCurve	_FadeInOutCurve;
	public bool				_FadeInOnAwake  = false;
	public float			_TimeFadeIn     = 1.0f;
	public float			_TimeFadeOut    = 1.0f;
	public AudioSource   	_AudioSource;

	/// <summary>
	/// Base volume taken from the source in Start; every play and fade scales from it.
	/// </summary>
	private float			m_fCurrentVolume = 1;
	private float			m_fVolume        = 1;

	private EState			m_eState = EState.STOP;
	/// <summary>
	/// Counts up from 0 to _TimeFadeIn while fading in and down from _TimeFadeOut to 0 while fading
	/// out.
	/// </summary>
	private float			m_fFadeInOutTimer = 0;
	
	public int TimeSamples
	{
		get{return _AudioSource.timeSamples;}
		set{_AudioSource.timeSamples = value;}
	}
	
	#region MonoBehaviour

	private void Start()
	{
		m_fVolume        = _AudioSource.volume;
		m_fCurrentVolume = m_fVolume;
		
		if ( _FadeInOnAwake )
		{
			FadeIn();
		}
	}
	
	private void Update()
	{
		switch ( m_eState )
		{
			case EState.FADE_IN:	UpdateFadeIn();		break;
			case EState.FADE_OUT:	UpdateFadeOut();	break;

			case EState.PAUSE: this.enabled = false;	break;
			case EState.PLAY: this.enabled = false;		break;
			case EState.STOP: this.enabled = false;		break;
		}
	}

	#endregion

	#region Public functions
	
	public void Stop()
	{
		_AudioSource.Stop ();
		m_eState = EState.STOP;
	}

	public void Pause()
	{
		_AudioSource.Pause ();
		m_eState = EState.PAUSE;
	}

	public void Resume()
	{
		if ( m_eState == EState.PAUSE || m_eState == EState.STOP )
		{
			_AudioSource.volume = m_fCurrentVolume;
			_AudioSource.Play ();
			m_eState = EState.PLAY;
		}
	}

	public void Play()
	{
		_AudioSource.volume = m_fCurrentVolume;
		_AudioSource.Play ();
		m_eState = EState.PLAY;
	}
	
	public void Play(ulong delay)
	{
		_AudioSource.volume = m_fCurrentVolume;
		_AudioSource.Play (delay);
		m_eState = EState.PLAY;
	}
	
	public void FadeOut()
	{
		if ( m_eState == EState.PLAY )
		{
			m_eState = EState.FADE_OUT;
			m_fFadeInOutTimer = _TimeFadeOut;
			this.enabled = true;
		}
		else if ( m_eState == EState.FADE_IN )
		{
			m_eState = EState.FADE_OUT;
			// Keeps the same curve point: 0.4 s into a 1 s fade-in with a 2 s fade-out gives 0.8,
			// and 0.8/2 = 0.4 again.
			m_fFadeInOutTimer = (m_fFadeInOutTimer / _TimeFadeIn) * _TimeFadeOut;
		}
	}
	
	public void FadeIn()
	{
		if ( m_eState == EState.STOP || m_eState == EState.PAUSE )
		{
			m_eState = EState.FADE_IN;
			m_fFadeInOutTimer = 0;
			
			// Setting the volume before Play keeps the start from sounding at full volume.
			_AudioSource.volume	= (_FadeInOutCurve.Evaluate( 0 )) * m_fCurrentVolume;
			_AudioSource.Play ();
			
			this.enabled = true;
		}
		else if ( m_eState == EState.FADE_OUT )
		{
			m_eState = EState.FADE_IN;
			m_fFadeInOutTimer = (m_fFadeInOutTimer / _TimeFadeOut) * _TimeFadeIn;
		}
	}
	
	public bool IsPlaying()
	{
		return _AudioSource.isPlaying;
	}

	#endregion

	#region Private functions
	
	private void UpdateFadeIn()
	{
		m_fFadeInOutTimer += Time.deltaTime;
		
		if ( m_fFadeInOutTimer >= _TimeFadeIn )
		{
			m_fFadeInOutTimer = _TimeFadeIn;
			m_eState          = EState.PLAY;
		}
		
		_AudioSource.volume	= _FadeInOutCurve.Evaluate( m_fFadeInOutTimer/_TimeFadeIn ) * m_fCurrentVolume;
	}
	
	private void UpdateFadeOut()
	{
		m_fFadeInOutTimer -= Time.deltaTime;
		
		// Stop sets STOP, and the source is left at curve(0) times the base volume until a play
		// call resets it.
		if ( m_fFadeInOutTimer <= 0.0f )
		{
			m_fFadeInOutTimer = 0.0f;
			this.enabled = false;
			
			Stop();
		}
		
		_AudioSource.volume	= _FadeInOutCurve.Evaluate( m_fFadeInOutTimer/_TimeFadeOut ) * m_fCurrentVolume;
	}
	
	private void UpdatePlay()
	{
		this.enabled = false;
	}

	#endregion

	#region Private definitions
	
	private enum EState
	{
		STOP,
		PAUSE,
		PLAY,
		FADE_IN,
		FADE_OUT
	}

	#endregion
}
