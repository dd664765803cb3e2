/*
 * Holds the current player's name and state, starting from an empty name, an Id of 0 and a new
 * MeResponseVO.State.
 */
using System;
using UnityEngine;
using Zenject;
using Common.Content;
using GalnoRex;

namespace Common.User
{
    public class Player 
    {
        /// <summary>
        /// Readonly and set only in the constructor, so it stays 0 on every instance.
        /// </summary>
        public readonly uint Id;
        
        [Inject]
        public Player()
        {
            Name = String.Empty;
            Id = default(uint);
            PlayerState = new MeResponseVO.State();
        }
        
        public string Name { get; set; }
        public MeResponseVO.State PlayerState { get; set; }
    }
}
