using UnityEngine;

/// <summary>
/// Billing manager iOS.
/// </summary>
public class IDInAppManageriOS : IDInAppManager
{
	// Use this for initialization
	public IDInAppManageriOS()
	{
		
	}
}
