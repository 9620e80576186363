using UnityEngine;

/// <summary>
/// Billing manager WP.
/// </summary>
public class IDInAppManagerWP : IDInAppManager
{
	// Use this for initialization
	public IDInAppManagerWP()
	{
		
	}
}
