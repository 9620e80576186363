/*
 * Plays this object's default animation when the main menu's start-stage button is pressed.
 */
using UnityEngine;

public class MenuTalerz : MonoBehaviour
{
	public Renderer _BandRenderer;
	public Texture _TextureToSwitch;

	void Awake ()
	{
		DialogMainMenu.EventBtnStartStagePressed += new System.Action<int, string> (EvBtnStartStagePressed);
	}
	
	void OnDestroy ()
	{
		DialogMainMenu.EventBtnStartStagePressed -= new System.Action<int, string> (EvBtnStartStagePressed);
	}
	
	/// <summary>
	/// Replaces the main texture on the band renderer's own material instance.
	/// </summary>
	public void SwitchTexture ()
	{
		_BandRenderer.material.mainTexture = _TextureToSwitch;
	}
	
	private void EvBtnStartStagePressed (int nStageIndex, string strStageName)
	{
		animation.Play ();
	}
}
