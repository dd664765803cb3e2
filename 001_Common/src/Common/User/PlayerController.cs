using GalnoRex;
using GalnoRex.Signals;
using RSG;
using Zenject;
using static GalnoRex.EventsResponseVO.Event;

namespace Common.User
{
   /// <summary>
   /// The logged-in player's backend state: rank, sword levels and unlocks. It loads the player from
   /// the backend, and applies the backend's unlock and credits events to the state as they arrive,
   /// so the state is up to date before the rewards are shown. Every change fires PlayerUpdatedSignal.
   /// </summary>
   public class PlayerController
   {
      private readonly Player _player;
      private readonly PlayerRank _playerRank;
      private readonly BackendService _backendService;
      private readonly PlayerUpdatedSignal.Trigger _playerUpdatedTrigger;

      [Inject]
      public PlayerController(Player player,
                              PlayerRank playerRank,
                              BackendService backendService,
                              PlayerUpdatedSignal.Trigger playerUpdatedTrigger,
                              SwordUnlockEventSignal swordUnlockEventSignal,
                              CreditsEventSignal creditsEventSignal,
                              ContentItemUnlockEventSignal contentItemUnlockEventSignal)
      {
         _player = player;
         _playerRank = playerRank;
         _backendService = backendService;
         _playerUpdatedTrigger = playerUpdatedTrigger;

         swordUnlockEventSignal.Event += HandleSwordUnlock;
         creditsEventSignal.Event += HandleCredits;
         contentItemUnlockEventSignal.Event += HandleContentItemUnlock;
      }

      /// <summary>
      /// Reads the logged-in player ("me") from the backend into the Player.
      /// </summary>
      public IPromise LoadPlayer()
      {
         return _backendService.GetMe().Then(me =>
         {
            _player.Name = me.name;
            _player.PlayerState = me.state ?? new MeResponseVO.State();
            _playerUpdatedTrigger.Fire();
            return Promise.Resolved();
         });
      }

      public PlayerRank.Info GetRankInfo()
      {
         return _playerRank.GetRankInfoFromXP(_player.PlayerState.xp);
      }

      /// <summary>
      /// 0 for a sword the player does not own.
      /// </summary>
      public int GetXpOfSword(uint swordId)
      {
         int xp;
         return _player.PlayerState.swords.TryGetValue(swordId, out xp) ? xp : 0;
      }

      /// <summary>
      /// The level with its progress as the fraction, e.g. 2.5 halfway to level 3.
      /// </summary>
      public float GetLevelOfSword(uint swordId)
      {
         return XpUtils.SwordLevelFromXp(GetXpOfSword(swordId));
      }

      public bool IsSwordUnlocked(uint swordId)
      {
         return _player.PlayerState.swords.ContainsKey(swordId);
      }

      public bool IsItemUnlocked(uint id)
      {
         return _player.PlayerState.unlocked_items.Contains(id);
      }

      /// <summary>
      /// The event's amount is the XP the sword gained; a sword not yet owned is unlocked with it.
      /// </summary>
      private void HandleSwordUnlock(SwordUnlockData data)
      {
         _player.PlayerState.swords[data.swordId] = GetXpOfSword(data.swordId) + data.amount;
         _playerUpdatedTrigger.Fire();
      }

      private void HandleCredits(CreditsData data)
      {
         _player.PlayerState.credits += data.amount;
         _playerUpdatedTrigger.Fire();
      }

      private void HandleContentItemUnlock(ContentItemUnlockData data)
      {
         if (!_player.PlayerState.unlocked_items.Contains(data.contentItemId))
         {
            _player.PlayerState.unlocked_items.Add(data.contentItemId);
         }
         _playerUpdatedTrigger.Fire();
      }
   }
}
