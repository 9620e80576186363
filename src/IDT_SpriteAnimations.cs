using UnityEngine;

/// <summary>
/// Steps _CurrentFrame through a _FramesX by _FramesY sprite sheet at _FramesPerSecond and moves the
/// texture to each new frame; subclasses choose how the frame is shown.
/// </summary>
public class IDT_SpriteAnimations : MonoBehaviour
{
	public int _FramesX = 1;
	public int _FramesY = 1;
	public float _FramesPerSecond = 10.0f;
	public int _CurrentFrame = 0;
	public float _ScaleX = 1.0f;
	public float _ScaleY = 1.0f;

	private float m_fTimer = 0.0f;

	protected virtual void Start()
	{
		_ScaleX = 1.0f / _FramesX;
		_ScaleY = 1.0f / _FramesY;
		MoveTexture();
	}

	void Update()
	{
		m_fTimer += Time.deltaTime;
		if( m_fTimer < 1.0f / _FramesPerSecond )
			return;

		m_fTimer = 0.0f;
		_CurrentFrame = (_CurrentFrame + 1) % (_FramesX * _FramesY);
		MoveTexture();
	}

	// Shows the current frame as the main texture's offset.
	protected virtual void MoveTexture()
	{
		renderer.material.SetTextureOffset("_MainTex", new Vector2((_CurrentFrame % _FramesX) * _ScaleX, (_CurrentFrame / _FramesX) * _ScaleY));
	}
}
