/*
 * Declares two signals, one with a uint payload, each with its own Trigger.
 */
using Zenject;

namespace Common.User
{
   public class ContentUpdatedSignal : Signal<uint>
   {
      public class Trigger : TriggerBase { }
   }

   public class PlayerUpdatedSignal : Signal
   {
      public class Trigger : TriggerBase { }
   }
}
