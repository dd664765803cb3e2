/*
 * Checks what login stores under DataPath/content, what a later sync or a new run downloads again,
 * what serves offline, and how content items and the filter read backend JSON.
 * ContentRequestsSince reduces the backend's request log to the names of the content endpoints
 * asked after a given count.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Common.Content;
using Common.Json;
using Common.Repositories;
using GalnoRex;
using GalnoRex.Content;
using RSG;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>The backend's content: synced at login, stored on the device, read into content items.</summary>
	public class ContentTests : GameTest
	{
		private string[] ContentRequestsSince(int count)
		{
			// Skips the first count requests, keeps those under /content-api/ and takes the text
			// after the last slash, so ".../content-api/sword_sync" gives "sword_sync".
			return Run.Backend.Requests.Skip(count).Where(r => r.Contains("/content-api/")).Select(r => r.Substring(r.LastIndexOf('/') + 1)).ToArray();
		}

		[Fact]
		public void LoginStoresEachContentTypeAndASyncOrANewRunDownloadsOnlyWhatChangedSince()
		{
			var stored = Directory.GetFiles(Path.Combine(DataPath, "content")).Select(Path.GetFileName);
			// Subset only asks that these six names be among the stored files.
			Assert.Subset(stored.ToHashSet(), new HashSet<string> { "sword", "sword_sync", "reward_collection", "reward_collection_sync", "reward_collection_skin", "reward_collection_skin_sync" });
			Assert.Equal(9, Run.Container.Resolve<SwordRepository>().GetAllSwords().Count());
			Assert.Equal(1u, Run.Container.Resolve<RewardCollectionRepository>().GetRewardCollectionWithId(8).SkinId);
			Assert.EndsWith("uploads/chests/harbour/lock_2.png", Run.Container.Resolve<RewardCollectionSkinRepository>().GetSkinWithId(1).GetSkinWithLevel(2).lock_image);

			Run.Backend.SetContent("reward_collection", "[{\"id\":8,\"skin_id\":null}]");
			// A download that breaks off after its sync time came is made again at the next sync.
			Run.Backend.BrokenOff.Add("reward_collection");
			Wait(Run.Container.Resolve<ContentManager>().SyncAllContent());
			Run.Backend.BrokenOff.Clear();
			int count = Run.Backend.Requests.Count;
			Wait(Run.Container.Resolve<ContentManager>().SyncAllContent());

			// The second sync asks every _sync endpoint but downloads again only
			// reward_collection, the one type that changed, and the new data drops the skin id of
			// collection 8.
			var asked = ContentRequestsSince(count);
			Assert.Subset(asked.ToHashSet(), new HashSet<string> { "sword_sync", "reward_collection_sync", "reward_collection_skin_sync", "reward_collection" });
			Assert.DoesNotContain("sword", asked);
			Assert.DoesNotContain("reward_collection_skin", asked);
			Assert.Null(Run.Container.Resolve<RewardCollectionRepository>().GetRewardCollectionWithId(8).SkinId);

			// The backend of a new run holds its shipped files again.
			NewRun();
			ToStartScreen();
			// Counting from 0 covers the whole new run: its stored reward_collection now differs
			// from the shipped one, so that type is downloaded again while sword is not.
			asked = ContentRequestsSince(0);
			Assert.Contains("reward_collection", asked);
			Assert.DoesNotContain("sword", asked);
		}

		[Fact]
		public void OfflineTheStoredCopyServesAndAFirstRunHasTheShippedCopy()
		{
			NewRun();
			// Offline, the copy stored by the earlier login supplies the 9 swords.
			Run.Backend.ContentReachable = false;
			ToStartScreen();
			Assert.Equal(9, Run.Container.Resolve<SwordRepository>().GetAllSwords().Count());
			Assert.Equal(1u, Run.Container.Resolve<RewardCollectionRepository>().GetRewardCollectionWithId(8).SkinId);

			// With no stored copy and no connection, the run still reaches Main on the shipped
			// content: five swords in this order and no collection 8.
			Directory.Delete(Path.Combine(DataPath, "content"), true);
			NewRun();
			Run.Backend.ContentReachable = false;
			ToStartScreen();
			Assert.True(RunUntilScene("Main"));
			Assert.Equal(new[] { "anchor", "dolphin", "cactus", "rocket", "teapot" }, Run.Container.Resolve<SwordRepository>().GetAllSwords().Select(s => s.Slug));
			Assert.Null(Run.Container.Resolve<RewardCollectionRepository>().GetRewardCollectionWithId(8));
		}

		[Fact]
		public void ContentItemsReadTheirFilesAndTheFilterKeepsPublishedOnesOfThePlayerOrTheCountry()
		{
			var json = Run.Container.Resolve<IJsonDeserializer>();
			var achievements = json.Deserialize<List<AchievementVO>>(@"[
				{ ""id"": 1, ""published"": true, ""sword_id"": 3, ""earn_method"": ""command"" },
				{ ""id"": 2, ""published"": false },
				{ ""id"": 3, ""published"": true, ""country_filter_type"": ""whitelist"", ""countries"": [""us""] },
				{ ""id"": 4, ""published"": true, ""country_filter_type"": ""blacklist"", ""countries"": [""US""] },
				{ ""id"": 31, ""published"": true, ""country_filter_type"": ""whitelist"", ""countries"": [""FR""] },
				{ ""id"": 32, ""published"": true, ""country_filter_type"": ""whitelist"", ""countries"": [""FR""] } ]");
			var job = new AdventureJob(json.Deserialize<TimeGameVO>(@"{ ""id"": 7, ""duration"": 60, ""rewards"": [ { ""type"": ""credit"", ""amount"": 20 } ] }"), 0);
			var game = new CommunityGame(json.Deserialize<CommunityGameVO>(@"{ ""id"": 9, ""startDate"": ""2026-01-01T00:00:00+00:00"" }"));
			Assert.Equal(3u, new Achievement(achievements[0]).SwordId);
			Assert.Equal(AchievementVO.EarnMethod.command, new Achievement(achievements[0]).EarnMethod);
			Assert.Equal(20, job.Rewards.Single().amount);
			Assert.Equal(2026, game.StartDate.Value.Year);

			var filter = Run.Container.Resolve<IContentItemFilter>();
			// Before DetectCountry runs, the filter keeps 1, which has no country filter, and 4,
			// which is blacklisted only for US; the unpublished 2 never passes.
			Assert.Equal(new uint[] { 1, 4 }, achievements.Where(filter.Filter).Select(a => a.id));
			Wait(Run.Container.Resolve<ICountryDetector>().DetectCountry());
			Wait(Run.Container.Resolve<BackendService>().EpisodeIdentify(104));
			// After detection, 3 passes, so its lower-case "us" matches, and 4 is dropped, so the
			// country is US. 31 and 32 share the same FR whitelist, yet only 31 passes after
			// EpisodeIdentify(104), so what lets 31 through is tied to the player.
			Assert.Equal(new uint[] { 1, 3, 31 }, achievements.Where(filter.Filter).Select(a => a.id));
		}
	}
}
