/*
 * Fades the main-menu music in on load and out when a stage is started. Awake takes the inspector
 * volume as the maximum, mutes the source and starts FadeIn. DialogMainMenu's start-stage event
 * stops FadeIn and starts FadeOut. Both share m_fTimer, so a fade-out begun mid fade-in starts
 * from the current level.
 */
using System;
using System.Collections;
using UnityEngine;

public class MainMenuMusicManager : MonoBehaviour
{
	public AnimationCurve _MusicFade;

	public AudioSource _AudioSource;

	public float _FadeTime = 0.5f;

	private float m_fTimer;

	private float m_fMaxVolume = 1f;

	private void Awake()
	{
		this.m_fMaxVolume = this._AudioSource.volume;
		this._AudioSource.volume = 0f;
		DialogMainMenu.EventBtnStartStagePressed += new Action<int, string>(this.EvStagePressed);
		base.StartCoroutine(this.FadeIn());
	}

	private void OnDestroy()
	{
		DialogMainMenu.EventBtnStartStagePressed -= new Action<int, string>(this.EvStagePressed);
	}

	private void EvStagePressed(int nStageIndex, string strStage)
	{
		base.StopAllCoroutines();
		base.StartCoroutine(this.FadeOut());
	}

	private IEnumerator FadeIn()
	{
		while (this.m_fTimer < this._FadeTime)
		{
			this.m_fTimer += Time.deltaTime;
			if (this.m_fTimer > this._FadeTime)
			{
				this.m_fTimer = this._FadeTime;
			}
			// Volume is the curve at timer/_FadeTime times the maximum. With a 0.5 s fade, 0.25 s
			// in, the curve is read at 0.5.
			this._AudioSource.volume = this._MusicFade.Evaluate(this.m_fTimer / this._FadeTime) * this.m_fMaxVolume;
			yield return null;
		}
		yield break;
	}

	private IEnumerator FadeOut()
	{
		while (this.m_fTimer > 0f)
		{
			this.m_fTimer -= Time.deltaTime;
			if (this.m_fTimer < 0f)
			{
				this.m_fTimer = 0f;
			}
			this._AudioSource.volume = this._MusicFade.Evaluate(this.m_fTimer / this._FadeTime) * this.m_fMaxVolume;
			yield return null;
		}
		yield break;
	}
}
