using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
	/// <summary>
	/// Base of the tests that run the game's objects: each test starts a new run of the engine, with its
	/// saved data in a fresh folder.
	/// </summary>
	public abstract class EngineTest : IDisposable
	{
		protected EngineTest()
		{
			Host.Reset();
			Host.PersistentDataPath = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
		}

		public virtual void Dispose()
		{
			Host.Reset();
		}
	}
}
