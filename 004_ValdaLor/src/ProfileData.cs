/*
 * A serializable set of four lists for player names, scores, levels and difficulty levels. The
 * constructor creates them empty, while a default-constructed value leaves all four null.
 */
using System;
using System.Xml.Serialization;
using System.Collections.Generic;

namespace ValdaLor
{
    [Serializable()]
    public struct ProfileData
    {
        public List<string> PlayerName;
        public List<int> Score;
        public List<int> Level;
        public List<int> DifficultyLevel;

        //constructor
        public ProfileData(int count)
        {
            PlayerName = new List<string>();
            Score = new List<int>();
            Level = new List<int>();
            DifficultyLevel = new List<int>();

        }

    }
}
