using System;
using UnityEngine;

namespace Common
{
   public static class XpUtils
   {
      /// <summary>
      /// XP is defined by (Level ^ 3) / 2, so Level ^ 2.24 ~= (Level ^ 3) / 2
      /// </summary>
      [Obsolete("This does not match the design in the economy doc")]
      public static int XpFromPlayerLevel(float level)
      {
         // The cast truncates toward zero, so level 2 gives 2^2.24 ≈ 4.72, which becomes 4.
         return (int)(Mathf.Pow(level, 2.24f));
      }

      /// <summary>
      /// Level ^ 2.24 ~= (Level ^ 3) / 2, so (1 / 2.24f) ~= (3 / 2f) * (1 / 3f )
      /// </summary>
      [Obsolete("User PlayerRank instead")]
      public static float PlayerLevelFromXp(int xp)
      {
         // 0.44642857 is 1 / 2.24, the inverse of the exponent above.
         return Mathf.Pow(xp, 0.44642857f);
      }

      [Obsolete("User PlayerRank instead")]
      public static float PlayerProgressFromXp(int xp)
      {
         return PlayerLevelFromXp(xp) % 1;
      }

      /// <summary>
      /// XP equals 5 ^ (Level - 1)
      /// </summary>
      public static int XpFromSwordLevel(float level)
      {
         // Level 1 gives 5^0 = 1 and level 3 gives 25; fractional levels also truncate.
         return (int)(Mathf.Pow(5, (level - 1)));
      }

      /// <summary>
      /// XP equals 5 ^ (Level - 1)
      /// </summary>
      public static float SwordLevelFromXp(int xp)
      {
         // Inverse of XpFromSwordLevel: 25 XP gives log5(25) + 1 = 3; zero XP yields negative
         // infinity.
         return Mathf.Log(xp, 5) + 1;
      }

      public static float SwordProgressFromXp(int xp)
      {
         return SwordLevelFromXp(xp) % 1;
      }
   }
}
