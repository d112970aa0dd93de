using System;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Serialization;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;

namespace ValdaLor
{
    /// <summary>
    /// Keeps the player profiles and loads and saves them
    /// </summary>
    public class ProfileScreen : Component, I2DComponent
    {
        #region Constructors
        /// <summary>
        /// Constructor 1
        /// </summary>
        public ProfileScreen()
        {
            SetUp(null);
        }

        /// <summary>
        /// Constructor 2
        /// </summary>
        /// <param name="parent">Parent screen</param>
        public ProfileScreen(GameScreen parent) : base(parent)
        {
            SetUp(null);
        }

        /// <summary>
        /// Constructor 3
        /// </summary>
        /// <param name="profileTexture">Texture of the profile screen</param>
        /// <param name="parent">Parent screen</param>
        public ProfileScreen(Texture2D profileTexture, GameScreen parent) : base(parent)
        {
            SetUp(profileTexture);
        }
        #endregion

        #region Methods
        /// <summary>
        /// Setup this component, creates the default profile when no profile file exists
        /// </summary>
        /// <param name="profileTexture">Texture of the profile screen</param>
        private void SetUp(Texture2D profileTexture)
        {
            texture = profileTexture;
            // The default profile is put in the pool only when no profile file exists. Otherwise
            // the pool entry must come from LoadProfile.
            if (!File.Exists(profileFileName))
            {
                ProfileData profileData = new ProfileData(1);
                // ProfileData keeps four parallel lists. Index i of PlayerName, Level, Score and
                // DifficultyLevel belongs to the same player, so every add or remove must touch
                // all four.
                profileData.PlayerName.Add("Player1");
                profileData.Level.Add(0);
                profileData.Score.Add(200);
                profileData.DifficultyLevel.Add(0);
                GlobalVariablePool.Add<ProfileData>("ProfileData", profileData);
            }
        }

        /// <summary>
        /// Renames a profile and its high score entries
        /// </summary>
        /// <param name="oldName">Current name of the player</param>
        /// <param name="newName">New name of the player</param>
        public static void EditProfile(string oldName, string newName)
        {
            if (oldName != "Player1" && newName != "Player1")
            {
                ProfileData profileData = (ProfileData)GlobalVariablePool.GetValue("ProfileData");
                HighScoreData highScoreData = (HighScoreData)GlobalVariablePool.GetValue("HighScoreData");

                // Only the first profile named oldName is renamed, while every matching high score
                // entry is renamed. An unknown oldName leaves the profiles unchanged.
                int index = profileData.PlayerName.IndexOf(oldName);
                if (index != -1)
                {
                    profileData.PlayerName[index] = newName;
                }

                for (int i = 0; i < highScoreData.PlayerName.Length; i++)
                {
                    if (highScoreData.PlayerName[i] == oldName)
                    {
                        highScoreData.PlayerName[i] = newName;
                    }
                }

                GlobalVariablePool.SetValue("HighScoreData", highScoreData);
                GlobalVariablePool.SetValue("ProfileData", profileData);
            }
            else
            {
                throw new Exception("You can not Edit the default player");
            }
        }

        /// <summary>
        /// Deletes a profile
        /// </summary>
        /// <param name="profileName">Name of the player</param>
        public static void DeleteProfile(string profileName)
        {
            // "Player1" is the default profile; asking to delete it throws instead.
            if (profileName != "Player1")
            {
                ProfileData profileData = (ProfileData)GlobalVariablePool.GetValue("ProfileData");
                int index = profileData.PlayerName.IndexOf(profileName);
                if (index != -1)
                {
                    // Removing at the same index from all four lists keeps them aligned. An
                    // unknown name removes nothing.
                    profileData.PlayerName.RemoveAt(index);
                    profileData.Score.RemoveAt(index);
                    profileData.Level.RemoveAt(index);
                    profileData.DifficultyLevel.RemoveAt(index);
                }
                GlobalVariablePool.SetValue("ProfileData", profileData);
            }
            else
            {
                throw new Exception("You can not delete the default player");
            }
        }

        /// <summary>
        /// Returns the level of the given player
        /// </summary>
        /// <param name="Playername">Name of the player</param>
        /// <returns>Level of the player, 1 if the player is unknown</returns>
        public static int GetCurrentLevel(string Playername)
        {
            ProfileData profileData = (ProfileData)GlobalVariablePool.GetValue("ProfileData");
            if (profileData.PlayerName.IndexOf(Playername) == -1)
            {
                // An unknown player reports level 1, while the default profile starts at level 0.
                return 1;
            }
            else return profileData.Level[profileData.PlayerName.IndexOf(Playername)];
        }

        /// <summary>
        /// Returns the difficulty level of the given player
        /// </summary>
        /// <param name="Playername">Name of the player</param>
        /// <returns>Difficulty level of the player, easy if the player is unknown</returns>
        public static DifficultyLevel GetCurrentDifficultyLevel(string Playername)
        {
            ProfileData profileData = (ProfileData)GlobalVariablePool.GetValue("ProfileData");
            if (profileData.PlayerName.IndexOf(Playername) == -1)
            {
                // The stored int is cast straight to DifficultyLevel with no range check.
                return DifficultyLevel.Easy;
            }
            else return (DifficultyLevel)profileData.DifficultyLevel[profileData.PlayerName.IndexOf(Playername)];
        }

        /// <summary>
        /// Returns the score of the given player
        /// </summary>
        /// <param name="Playername">Name of the player</param>
        /// <returns>Score of the player, 0 if the player is unknown</returns>
        public static int GetCurrentLevelScore(string Playername)
        {
            ProfileData profileData = (ProfileData)GlobalVariablePool.GetValue("ProfileData");
            if (profileData.PlayerName.IndexOf(Playername) == -1)
            {
                return 0;
            }
            else return profileData.Score[profileData.PlayerName.IndexOf(Playername)];
        }

        /// <summary>
        /// Saves the profiles to the profile file
        /// </summary>
        public static void SaveProfile()
        {
            // FileMode.Create truncates an existing file. The static stream is also the one
            // Dispose closes.
            stream = File.Open(profileFileName, FileMode.Create, FileAccess.Write);
            try
            {
                ProfileData profileData;
                XmlSerializer serializer = new XmlSerializer(typeof(ProfileData));
                profileData = (ProfileData)GlobalVariablePool.GetValue("ProfileData");
                serializer.Serialize(stream, profileData);
            }
            finally
            {
                stream.Close();
            }
        }

        /// <summary>
        /// Stores the progress of a player, adds the player when unknown
        /// </summary>
        /// <param name="playerName">Name of the player</param>
        /// <param name="levelIndex">Reached level</param>
        /// <param name="difficulty">Difficulty level</param>
        public static void UpdateProfileData(string playerName, int levelIndex, DifficultyLevel difficulty)
        {
            ProfileData profileData = (ProfileData)GlobalVariablePool.GetValue("ProfileData");
            // Names match exactly and case-sensitively.
            if (!profileData.PlayerName.Contains(playerName))
            {
                profileData.PlayerName.Add(playerName);
                profileData.Level.Add(levelIndex);
                // The pool's "score" entry must hold a boxed int. The unboxing cast throws on null
                // or on any other type.
                profileData.Score.Add((int)GlobalVariablePool.GetValue("score"));
                profileData.DifficultyLevel.Add((int)difficulty);
            }
            else
            {
                int index = profileData.PlayerName.IndexOf(playerName);
                profileData.Level[index] = levelIndex;
                profileData.Score[index] = (int)GlobalVariablePool.GetValue("score");
                profileData.DifficultyLevel[index] = (int)difficulty;
            }
            GlobalVariablePool.SetValue("ProfileData", profileData);
        }

        /// <summary>
        /// Saves the profiles to the storage device
        /// </summary>
        /// <param name="device">Storage device</param>
        public static void SaveProfile(StorageDevice device)
        {
            try
            {
                // The container name and file name must match those used in LoadProfile.
                StorageContainer container = device.OpenContainer("Crazy Ride With Zombies");
                fullpath = Path.Combine(container.Path, "Profiles.lst");
                FileStream file = null;
                try
                {
                    file = File.Open(fullpath, FileMode.Create);
                    new XmlSerializer(typeof(ProfileData)).Serialize(file, (ProfileData)GlobalVariablePool.GetValue("ProfileData"));
                }
                finally
                {
                    // The file is closed before the container is disposed, since the file lives in
                    // the container's path.
                    if (file != null)
                    {
                        file.Close();
                    }
                    container.Dispose();
                }
            }
            catch (Exception)
            {
            }
            // The request flag is cleared even when the save failed, because every exception above
            // is swallowed.
            LevelManager.saveProfileRequest = false;
        }

        /// <summary>
        /// Loads the profiles from the storage device, creates the file when it does not exist
        /// </summary>
        /// <param name="device">Storage device</param>
        /// <returns>Loaded profiles</returns>
        public static ProfileData LoadProfile(StorageDevice device)
        {
            // A failure opening the container propagates and leaves loadProfileRequest set.
            StorageContainer container = device.OpenContainer("Crazy Ride With Zombies");
            fullpath = Path.Combine(container.Path, "Profiles.lst");
            if (File.Exists(fullpath))
            {
                FileStream file = null;
                try
                {
                    file = File.Open(fullpath, FileMode.Open);
                    XmlSerializer serializer = new XmlSerializer(typeof(ProfileData));
                    XmlReaderSettings settings = new XmlReaderSettings();
                    // DTDs are refused and no external resource is resolved, so the file is read
                    // as plain XML only.
                    settings.ProhibitDtd = true;
                    settings.XmlResolver = null;
                    using (XmlReader reader = XmlReader.Create(file, settings))
                    {
                        data = (ProfileData)serializer.Deserialize(reader);
                    }
                    // The pool is updated only after a successful deserialize. A failure still
                    // closes the file and container, then propagates.
                    GlobalVariablePool.SetValue("ProfileData", data);
                }
                finally
                {
                    if (file != null)
                    {
                        file.Close();
                    }
                    container.Dispose();
                }
            }
            else
            {
                // The container is disposed before SaveProfile, which opens the same container
                // again.
                container.Dispose();
                SaveProfile(device);
                data = (ProfileData)GlobalVariablePool.GetValue("ProfileData");
            }
            LevelManager.loadProfileRequest = false;
            // When the file was missing, this returns the profiles just saved.
            return data;
        }

        /// <summary>
        /// Updates the keyboard states
        /// </summary>
        public override void Update()
        {
            currentKeyboardState = Keyboard.GetState();
            keyboardState = Keyboard.GetState();
            prevKeyBoardState = currentKeyboardState;
        }

        public override void Draw()
        {
        }
        #endregion

        #region Component Method Operation
        /// <summary>
        /// Dispose this object
        /// </summary>
        public override void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Dispose this object
        /// </summary>
        /// <param name="disposing">If true then clean the resources</param>
        protected override void Dispose(bool disposing)
        {
            lock (this)
            {
                if (disposing)
                {
                    if (texture != null)
                    {
                        // This component disposes its texture, so a texture handed in is owned by
                        // it from then on.
                        texture.Dispose();
                    }
                    if (stream != null)
                    {
                        // stream is static, so disposing any instance disposes the stream shared
                        // with SaveProfile.
                        stream.Dispose();
                    }
                }
            }
        }
        #endregion

        #region Fields
        Texture2D texture;
        KeyboardState currentKeyboardState;
        KeyboardState keyboardState;
        KeyboardState prevKeyBoardState;
        static FileStream stream;
        static ProfileData data;
        static string fullpath;

        string text = string.Empty;
        string displayedText = string.Empty;

        static string profileFileName = Path.Combine(StorageContainer.TitleLocation, "Profiles.lst");
        #endregion

        #region Properties
        /// <summary>
        /// Rectangle
        /// </summary>
        public virtual Rectangle Rectangle
        {
            get;
            set;
        }

        /// <summary>
        /// Text
        /// </summary>
        public string Text
        {
            get { return text; }
            set { text = value; }
        }

        /// <summary>
        /// Texture of the profile screen
        /// </summary>
        public Texture2D Texture
        {
            get { return texture; }
            set { texture = value; }
        }

        /// <summary>
        /// Displayed text
        /// </summary>
        public string DisplayedText
        {
            get { return displayedText; }
            set { displayedText = value; }
        }
        #endregion
    }
}
