/*
 * After loading ends, counts down _WaitTimeToEnable seconds, then shows the hand and plays the
 * _AnimPlace animation. Placing an item in a slot or starting a recorded song destroys the whole
 * GameObject, whether or not the hint has appeared yet.
 */
using UnityEngine;

public class Tutorial : MonoBehaviour {

	public Animation _AnimPlace;
	public GameObject _Hand;

	public float _WaitTimeToEnable = 5f;
	private float m_fTimer = 0f;

	private void Awake()
	{
		m_fTimer = _WaitTimeToEnable;

		Item.EventMonsterInTheSlot += EvMonsterPlaced;
		SongsManager.EventStartPlayingRecordedSong += EvStartPlayingRecordedSong;
		FadeScreen.EventEndHiding += EvEndLoading;
		
		// Kept off so the countdown starts only when EvEndLoading enables it.
		this.enabled = false;
	}

	void OnDestroy()
	{
		Item.EventMonsterInTheSlot -= EvMonsterPlaced;
		SongsManager.EventStartPlayingRecordedSong -= EvStartPlayingRecordedSong;
		FadeScreen.EventEndHiding -= EvEndLoading;
	}

	void Update () 
	{
		m_fTimer -= Time.deltaTime;

		if( m_fTimer <= 0f )
		{
			// play animation
			_AnimPlace.gameObject.SetActive( true );
			_Hand.SetActive(true);
			_AnimPlace.Play();
			// Turning the component off stops the countdown, so the hint is shown once.
			this.enabled = false;
		}
	}

	private void EvMonsterPlaced( Item coMonster )
	{
		Destroy( this.gameObject );
	}

	private void EvStartPlayingRecordedSong( bool bLoop )
	{
		Destroy( this.gameObject );
	}

	private void EvEndLoading()
	{
		this.enabled = true;
	}
}
