/*
 * Exception type for this service that offers the standard constructors and passes the message and
 * inner exception to Exception.
 */
using System;

namespace Melvevia
{
   public class MelveviaException : Exception
   {
      public MelveviaException()
      {
      }

      public MelveviaException(string message)
         : base(message)
      {
      }

      public MelveviaException(string message, Exception innerException)
         : base(message, innerException)
      {
      }
   }
}
