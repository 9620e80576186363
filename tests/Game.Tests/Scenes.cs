using System;
using System.IO;
using UnityEngine;

// Starts each test afresh: a new persistentDataPath, an empty scene, quiet logs, a store and sign-in service that hold nothing.
public abstract class GameTest : IDisposable
{
	protected readonly string m_sDataPath = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));

	protected GameTest()
	{
		Driver.EchoLog = false;
		Driver.Reset(m_sDataPath);
		GoogleIABStandIn.Reset();
		Prime31.PlayGameServicesStandIn.Reset();
	}

	public void Dispose()
	{
		Driver.Reset(m_sDataPath);
		GoogleIABStandIn.Reset();
		Prime31.PlayGameServicesStandIn.Reset();
	}
}
