using UnityEngine;
using Zenject;

namespace Common.User
{
   /// <summary>
   /// Calculates Online Player Rank from Online Player XP.
   /// The rank of an XP amount is a float, where the integer value is the rank,
   /// and the fractional part is progress towards the next rank.
   /// </summary>
   public class PlayerRank
   {
      private readonly Settings _settings;

      [System.Serializable]
      public class Settings
      {
         public AnimationCurve LevelToRankCurve;
      }

      public struct Info
      {
         public float Rank;
         public string RankNameKey;
         /// <summary>
         /// Only the fractional part is kept, so a rank of 3.25 gives 0.25 progress; a negative
         /// rank gives a negative remainder.
         /// </summary>
         public float Progress { get { return Rank % 1; } }
      }

      [Inject]
      public PlayerRank(Settings settings)
      {
         _settings = settings;
      }

      public Info GetRankInfoFromXP(int xp)
      {
         float rank = GetRankFromLevel(xp);
         // Flooring keeps the name on the rank already reached, so 3.9 still reads
         // "player_rank_3".
         string rankName = GetRankName(Mathf.FloorToInt(rank));
         return new Info { Rank = rank, RankNameKey = rankName };
      }

      /// <summary>
      /// The argument is passed straight to the curve; GetRankInfoFromXP hands it raw XP.
      /// </summary>
      public float GetRankFromLevel(int level)
      {
         return _settings.LevelToRankCurve.Evaluate(level);
      }

      private string GetRankName(int rank)
      {
         return "player_rank_" + rank;
      }
   }
}
