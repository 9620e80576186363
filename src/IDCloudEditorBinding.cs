/*
 * Simulates cloud loading and saving. Each static entry point creates a fresh GameObject with this
 * component, which runs a coroutine. The coroutine waits a random delay, succeeds or fails with
 * roughly even odds, raises the matching static event and then destroys its own object. A
 * successful save writes the data to a local text file under the project's data folder. A
 * successful load reads that file back.
 */
using UnityEngine;
using System.Collections;
using System.IO;
using System;

public class IDCloudEditorBinding : MonoBehaviour
{
	/// <summary>
	/// Upper bound of the random delay in seconds; Random.value lies in [0, 1], so each wait falls
	/// between 0 and 3 seconds.
	/// </summary>
	private	const	float	MAX_WAIT_TIME = 3f;

	public static event System.Action				EventSendingToCloudSuccess;
	public static event System.Action<string>		EventSendingToCloudFailed;
	public static event System.Action<string>		EventLoadingFromCloudSuccess;
	public static event System.Action<string>		EventLoadingFromCloudFailed;	

	void	Awake()
	{
		// Keeps the temporary object alive across scene loads, so a pending coroutine still
		// finishes and raises its event.
		DontDestroyOnLoad(gameObject);
	}

	public static	void	LoadFromCloud()
	{
		// Every call builds its own object, so overlapping calls run independent coroutines and
		// each destroys only itself.
		GameObject go = new GameObject("IDCloudEditorBinding");
		IDCloudEditorBinding edBinding = go.AddComponent<IDCloudEditorBinding>();
		edBinding.ObjLoadFromCloud();
	}

	private	void	ObjLoadFromCloud()
	{
		StartCoroutine(LoadFromCloudCoroutine());
	}

	private IEnumerator LoadFromCloudCoroutine()
	{
		yield return new WaitForSeconds(UnityEngine.Random.value * MAX_WAIT_TIME);

		if (UnityEngine.Random.value >= 0.5f)	// Loading SUCCESS
		{
			if (EventLoadingFromCloudSuccess != null)
			{
				// LoadDataFromFile yields an empty string when the file is absent or unreadable,
				// so subscribers get "" rather than null.
				EventLoadingFromCloudSuccess.Invoke(LoadDataFromFile());
			}
		}
		else	// Loading FAILED
		{
			if (EventLoadingFromCloudFailed != null)
			{
				EventLoadingFromCloudFailed.Invoke("LoadingFromCloudFailed");
			}
		}

		// Runs after the events, whose handlers execute synchronously, so listeners finish before
		// the object goes away.
		Destroy(gameObject);
	}

	public static	void	SendToCloud(string strJSon)
	{
		GameObject go = new GameObject("IDCloudEditorBinding");
		IDCloudEditorBinding edBinding = go.AddComponent<IDCloudEditorBinding>();
		edBinding.ObjSendToCloud(strJSon);
	}

	private void	ObjSendToCloud(string strJSon)
	{
		StartCoroutine(SendToCloudCoroutine(strJSon));
	}

	private IEnumerator SendToCloudCoroutine(string strData)
	{
		yield return new WaitForSeconds(UnityEngine.Random.value * MAX_WAIT_TIME);

		if (UnityEngine.Random.value >= 0.5f)	// Sending SUCCESS
		{
			// The file is written before the success event, so a load started from a handler
			// already sees the new data.
			SaveDataToFile(strData);

			if (EventSendingToCloudSuccess != null)
			{
				EventSendingToCloudSuccess.Invoke();
			}
		}
		else	// Sending FAILED
		{
			if (EventSendingToCloudFailed != null)
			{
				EventSendingToCloudFailed.Invoke("EventSendingToCloudFailed");
			}
		}

		Destroy(gameObject);
	}

	private string	LoadDataFromFile()
	{
		try
		{
			if (File.Exists(Application.dataPath + "/#DebugStuff/CloudData.txt"))
			{
				return File.ReadAllText(Application.dataPath + "/#DebugStuff/CloudData.txt");
			}
		}
		catch (System.Exception ex)
		{
			Debug.LogError("LoadDataFromFile FAILED! -> " + ex.Message);
		}

		return string.Empty;
	}

	private void	SaveDataToFile(string strData)
	{
		try
		{
			File.WriteAllText(Application.dataPath + "/#DebugStuff/CloudData.txt", strData);
		}
		catch (System.Exception ex)
		{
			Debug.LogError("SaveDataToFile FAILED! -> " + ex.Message);
		}
	}
}
