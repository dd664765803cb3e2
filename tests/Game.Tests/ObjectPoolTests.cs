/*
 * Tests a prefab pool: MakePool builds a pool with one prefab entry and instantiates it, and the
 * instance preloads copies as its own children. The static Spawn and Despawn then move copies out
 * of the pool and back. The tests check that a preloaded copy is reused, that an empty pool makes
 * a new copy, that delayed despawns wait, and that objects no pool owns are destroyed.
 */
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class ObjectPoolTests : EngineTest
	{
		private static ObjectPool MakePool(GameObject prefab, int preload)
		{
			var pool = Host.CreatePrefab("Pool", typeof(ObjectPool)).GetComponent<ObjectPool>();
			pool.Pools.Add(new Pool { Prefab = prefab, PreloadAmount = preload });
			// The instance is the live pool, and its preloaded copies sit under its transform.
			return Object.Instantiate(pool);
		}

		[Fact]
		public void SpawnTakesTheLongestIdleCopyAndDespawnReturnsIt()
		{
			var prefab = Host.CreatePrefab("Coin");
			var pool = MakePool(prefab, 2);
			var first = pool.transform.GetChild(0).gameObject;

			var spawned = ObjectPool.Spawn("Coin", new Vector3(3, 4, 0));

			Assert.Same(first, spawned);
			Assert.True(spawned.activeSelf);
			Assert.Null(spawned.transform.parent);
			Assert.Equal(new Vector3(3, 4, 0), spawned.transform.position);

			ObjectPool.Despawn(spawned);

			Assert.False(spawned.activeSelf);
			Assert.Same(pool.transform, spawned.transform.parent);
		}

		[Fact]
		public void AnEmptyPoolMakesANewCopyAndATimedDespawnWaits()
		{
			var prefab = Host.CreatePrefab("Spark");
			MakePool(prefab, 0);

			var spawned = ObjectPool.Spawn(prefab);
			Assert.Equal("Spark", spawned.name);
			// So does one pooled at runtime.
			var ember = Host.CreatePrefab("Ember");
			ObjectPool.ObjectToPool(ember, 0);
			Assert.Equal("Ember", ObjectPool.Spawn("Ember").name);

			ObjectPool.Despawn(spawned, 0.5f);
			// A 0.5 s despawn at 0.02 s per frame: after 10 frames (0.2 s) the copy is still
			// active, and after 40 frames (0.8 s) it has returned.
			Host.RunFrames(10, 0.02f);
			Assert.True(spawned.activeSelf);
			Host.RunFrames(30, 0.02f);
			Assert.False(spawned.activeSelf);
		}

		[Fact]
		public void AnObjectThatBelongsToNoPoolIsDestroyed()
		{
			MakePool(Host.CreatePrefab("Coin"), 1);
			var stranger = new GameObject("Stranger");

			ObjectPool.Despawn(stranger);
			// Destroy takes effect at the end of a frame, so one frame runs first; the check
			// relies on Unity's overloaded == treating a destroyed object as null.
			Host.RunFrame();

			Assert.True(stranger == null);
		}
	}
}
