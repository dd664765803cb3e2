/*
 * Holds an authentication reply: a token string plus a list of events.
 */
using System.Collections.Generic;

namespace GalnoRex
{
    internal class AuthResponseVO
    {
        public string token { get; set; }
        public List<EventsResponseVO.Event> events { get; set; }
    }
}
