using System;
using System.IO;
using UnityEngine;
using Xunit;

// The stand-in is one static world: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts from a fresh world and a fresh data folder.</summary>
public abstract class GameTest : IDisposable {
	protected readonly string dataPath = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));

	protected GameTest() {
		Host.Echo = false;
		Host.Reset(dataPath);
		SQLInterface.Close();
	}

	public virtual void Dispose() {
		Host.Reset();
		SQLInterface.Close();
		Directory.Delete(dataPath, true);
	}
}
