using System;
using System.IO;
using UnityEngine;

// Starts each test afresh: a new persistentDataPath, an empty scene, quiet logs.
public abstract class GameTest : IDisposable
{
	protected readonly string m_sDataPath = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));

	protected GameTest()
	{
		Driver.EchoLog = false;
		Driver.Reset(m_sDataPath);
	}

	public void Dispose()
	{
		Driver.Reset(m_sDataPath);
	}
}
