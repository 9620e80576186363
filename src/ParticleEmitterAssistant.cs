/*
 * Emits particles along the path the object moved since the last frame, so fast motion leaves an
 * even trail rather than gaps.
 */
using UnityEngine;

[RequireComponent (typeof (ParticleEmitter))]

public class ParticleEmitterAssistant : MonoBehaviour
{	
	public int _EmitsPerWorldUnit;
	public float _DisableTime;
	
	private ParticleEmitter _Emitter;
	private Vector3 _CurrentPosition;
	private Vector3 _LastPosition;
	
	void Start ()
	{
		_Emitter = particleEmitter;
		_LastPosition = transform.position;
		
		if (_DisableTime != 0)
		{
			Invoke ("Disable", _DisableTime);
		}
	}
	
	void Update ()
	{
		if (_LastPosition == transform.position)
		{
			return;
		}
		
		_CurrentPosition = transform.position;
		
		float __TMP_Distance = (_CurrentPosition - _LastPosition).magnitude;
			
		// Example: moving 0.75 units at 4 emits per unit gives 3 bursts at t = 0, 1/3 and 2/3. A
		// move too short for one emit still advances _LastPosition, so its distance is dropped.
		int __TMP_NumEmits = (int) (__TMP_Distance * _EmitsPerWorldUnit);
		
		for (int i = 0; i < __TMP_NumEmits; i ++)
		{
			// The emitter sits on this GameObject, so this moves the object itself and the
			// position is restored afterwards.
			_Emitter.transform.position = Vector3.Lerp (_LastPosition, _CurrentPosition, (float) i / __TMP_NumEmits);
			_Emitter.Emit (Random.Range ((int) _Emitter.minEmission, (int) _Emitter.maxEmission));
		}
		
		transform.position = _CurrentPosition;
		_LastPosition = transform.position;
	}
	
	private void Disable ()
	{
		enabled = false;
	}
}
