/*
 * Pairs a language's display name with its code and is marked serializable.
 */
using System;

namespace GalnoRex
{
    [Serializable]
    public class LanguageOptionVO
    {
        public LanguageOptionVO()
        {
        }

        public string name { get; set; }
        public string code { get; set; }
    }
}
