/*
 * An exception type for this code's own errors, with the three usual constructors passing message
 * and inner exception to Exception.
 */
using System;

namespace GalnoRex
{
    public class GalnoRexException : Exception
    {
        public GalnoRexException()
        {
        }

        public GalnoRexException(string message)
            : base(message)
        {
        }

        public GalnoRexException(string message, Exception inner)
            : base(message, inner)
        {
        }
    }
}
