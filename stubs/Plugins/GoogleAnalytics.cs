// Stand-in for the GoogleAnalytics plugin: LogScreen prints the screen name; nothing is sent.
using UnityEngine;

public class GoogleAnalytics
{
	static GoogleAnalytics m_coInstance;

	// The game reaches it through the instance without placing it in a scene, so it is made on first use.
	public static GoogleAnalytics instance
	{
		get
		{
			if (m_coInstance == null) m_coInstance = new GoogleAnalytics();
			return m_coInstance;
		}
	}

	public void LogScreen(string _Title)
	{
		Debug.Log("[GoogleAnalytics] Screen: " + _Title);
	}
}
