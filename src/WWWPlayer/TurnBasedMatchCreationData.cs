using System;
using System.Collections.Generic;

namespace WWWPlayer
{
	/// <summary>
	/// Data that is sent to the server when inviting someone to a turn based match.
	/// This data is saved on the server but not sent to the client when the client fetches the match
	/// </summary>
    public class TurnBasedMatchCreationData
    {
        public Int32 GameTypeId;
        public Boolean IsBetting;
        public Boolean IsRandomOpponent;

        public List<Int32> LevelsToPlay;

        // Determines the actual start position of the game. Choosing Random will decide in the beginnig of the game
        public LevelInfo.StartPosition TeeStartPosition;

        // Will determine the cup radius
        public LevelInfo.Size CupSize;

        public LevelInfo.HoleDifficulty PinPlacement;

        // not used by client, looks like backend feature was not implemented
        public Int32 PinPlacementIndex;

        public LevelInfo.WindSpeed WindSpeedRange;

        public TurnBasedMatchManager.PowerUpLimit LimitOnPowerups;
        public List<PowerUpType> AvailablePowerups;

        public WWWSerializable.Vector3 WindDirection;

        public Single WindForce;
        public DateTime CreationTimeStamp;

        /// <summary>
        /// The defaults describe a betting match against a random opponent, so an unfilled instance
        /// counts as ranked in TurnBasedMatch. LevelsToPlay starts empty, so GetLevelOrderInMatch
        /// returns 0 for every level until it is filled.
        /// </summary>
        public TurnBasedMatchCreationData()
        {
            GameTypeId = 100;
            IsBetting = true;
            IsRandomOpponent = true;

            LevelsToPlay = new List<Int32>();

            TeeStartPosition = LevelInfo.StartPosition.LongTee;

            CupSize = LevelInfo.Size.Medium;

            PinPlacement = LevelInfo.HoleDifficulty.Medium;

            PinPlacementIndex = 0;

            WindSpeedRange = LevelInfo.WindSpeed.Medium;

            LimitOnPowerups = TurnBasedMatchManager.PowerUpLimit.one;

            AvailablePowerups = new List<PowerUpType>();

            WindDirection = new WWWSerializable.Vector3();
            WindForce = -1f;

            CreationTimeStamp = new DateTime();
        }
    }
}
