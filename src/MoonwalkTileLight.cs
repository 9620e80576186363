/*
 * Fades a tile's material alpha in or out each frame, on TurnOn and TurnOff or when a collider
 * enters or leaves its trigger, and hides the renderer once the tile has fully faded out.
 */
using UnityEngine;

public class MoonwalkTileLight : MonoBehaviour 
{
	public enum TileState
	{
		IDLE,
		TURNING_ON,
		TURNING_OFF
	}

	private TileState m_EState;

	public float _FadeInSpeed;
	public float _FadeOutSpeed;

	private Renderer m_CoRenderer;

	private void Awake()
	{
		m_CoRenderer = renderer;
	}

	/// <summary>
	/// Alpha is not clamped, so it can end slightly above 1 or below 0; at speed 2 and 0.02 s per
	/// frame it moves 0.04 each frame.
	/// </summary>
	private void Update()
	{
		switch (m_EState) 
		{
		case TileState.TURNING_ON:
			
			Color FadeInClr = m_CoRenderer.material.GetColor ("_Color");
			FadeInClr.a += Time.deltaTime * _FadeInSpeed;
			m_CoRenderer.material.SetColor ("_Color", FadeInClr);

			if (FadeInClr.a >= 1.0f)
			{
				m_EState = TileState.IDLE;
			}

			break;
			
		case TileState.TURNING_OFF:
			
			Color FadeOutClr = m_CoRenderer.material.GetColor ("_Color");
			FadeOutClr.a -= Time.deltaTime * _FadeOutSpeed;
			m_CoRenderer.material.SetColor ("_Color", FadeOutClr);

			if (FadeOutClr.a <= 0.0f)
			{
				m_EState = TileState.IDLE;
				m_CoRenderer.enabled = false;
			}

			break;
		}
	}

	public void TurnOn()
	{
		m_CoRenderer.enabled = true;
		m_EState = TileState.TURNING_ON;
	}

	public void TurnOff()
	{
		m_EState = TileState.TURNING_OFF;
	}

	private void OnTriggerEnter(Collider collider)
	{
		print ("HI");

		m_CoRenderer.enabled = true;
		m_EState = TileState.TURNING_ON;
	}

	private void OnTriggerExit(Collider collider)
	{
		print ("BYE");

		m_EState = TileState.TURNING_OFF;
	}
}
