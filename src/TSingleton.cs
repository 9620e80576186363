using UnityEngine;

/// <summary>
/// Template for singleton objects.
/// </summary>
public class TSingleton<T> : MonoBehaviour where T: class
{
	// Instance.
	private static T ms_Singleton;
	public static T singleton
	{
		get
		{
			// Check if missing.
			if(ms_Singleton == null)
			{
				// Reading singleton when no instance exists creates a new GameObject holding T.
				// This includes reading it during or after destruction.
				InstantiateMissingSingleton(typeof(T));
			}
			
			return ms_Singleton;
		}
	}
	
	// Awake.
	protected virtual void Awake()
	{	
		// Check if it isn't created.
		if(ms_Singleton == null)
		{
			ms_Singleton = this as T;
		}
		// If it is.
		else
		{
			// A duplicate destroys its whole GameObject, including any other components on it.
			GameObject.Destroy(gameObject);
		}
	}
	
	// Destroy.
	protected virtual void OnDestroy()
	{
		// Only the current instance clears the reference, so a destroyed duplicate leaves it in
		// place.
		if(ms_Singleton == this as T)
		{
			ms_Singleton = null;
		}
	}
	
	// MISSING.
	private static void InstantiateMissingSingleton(System.Type myType)
	{
		// AddComponent runs Awake immediately, which assigns ms_Singleton before the getter
		// returns.
		new GameObject().AddComponent(typeof(T));
	}
	
	public static bool IsSingletonCreated { get { return ms_Singleton == null ? false : true; } }
}
