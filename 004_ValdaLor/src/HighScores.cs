/*
 * Keeps the high score table as a HighScoreData value in GlobalVariablePool under the key
 * "HighScoreData", which every static method here reads or writes. Constructing HighScores puts
 * that value in place: it loads the XML file from the storage container, or seeds the table from
 * any stored ProfileData when the file is missing or the device can't be used. SaveHighScore
 * merges the current game's score into the pooled table, and SaveHighScores writes the pooled
 * table back to disk. LoadHighScores and SaveHighScores both resolve the file inside the same
 * named container and share the static fullpath.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Storage;

namespace ValdaLor
{
    /// <summary>
    /// Plain name, score and level holder, used only by SaveHighScore so one slot's values can be
    /// sorted together.
    /// </summary>
    public class Record
    {
        public string name;
        public int score;
        public int level;

        public Record(string name, int score, int level)
        {
            this.score = score;
            this.name = name;
            this.level = level;
        }

    }

    /// <summary>
    /// an actual instance of high score data.
    /// </summary>
    [Serializable()]
    public struct HighScoreData
    {
        /// <summary>
        /// Parallel arrays, one entry per slot, so PlayerName[i], Score[i], Level[i] and
        /// Difficulty[i] describe the same player; a null name marks an empty slot.
        /// </summary>
        public string[] PlayerName;
        public int[] Score;
        public int[] Level;
        public int[] Difficulty;
        /// <summary>
        /// Number of slots; the constructor makes every array this long.
        /// </summary>
        public int Count;
        /// <summary>
        /// Scratch list rebuilt by each ToArray call; being private, XmlSerializer leaves it out of
        /// the saved file.
        /// </summary>
        List<string> data;

        public HighScoreData(int count)
        {
            PlayerName = new string[count];
            Score = new int[count];
            this.Level = new int[count];
            Difficulty = new int[count];
            data = null;
            this.Count = count;
        }

        /// <summary>
        /// Skips empty slots, so the result can be shorter than Count; each entry reads as "name
        /// score level".
        /// </summary>
        public string[] ToArray()
        {
            data = new List<string>();
            for (int i = 0; i < Count; i++)
            {
                if (PlayerName[i] != null)
                {
                    data.Add(PlayerName[i] + " " + Score[i] + " " + Level[i]);
                }
            }

            return data.ToArray();
        }

        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < Count; i++)
            {
                if (PlayerName[i] != null)
                {
                    // Difficulty is cast to DifficultyLevel, so the line shows that enum's name
                    // for the stored number rather than the raw integer.
                    sb.AppendLine(PlayerName[i] + " " + Score[i] + " Level" + Level[i] + " " + (DifficultyLevel)Difficulty[i]);
                }
            }

            return sb.ToString();
        }
    }

    public class HighScores : IDisposable
    {
        private readonly string HighScoresFilename = "highscores.lst";
        private static Dictionary<int, string> lstNames = new Dictionary<int, string>();
        private static List<Record> lstRecords = new List<Record>();
        private static string fullpath;
        private static FileStream stream;
        private static bool playerExists;

        /// <summary>
        /// Opens the container only when a device is present and connected; otherwise, or if
        /// anything inside the try throws, the default table is built from ProfileData instead.
        /// </summary>
        public HighScores(int count,StorageDevice device)
        {
            if (device != null && device.IsConnected)
            {
                try
                {
                    StorageContainer container = device.OpenContainer("Crazy Ride With Zombies");
                    fullpath = Path.Combine(container.Path, HighScoresFilename); // set where to save/load high scores from.

                    // With no saved file, slot i copies profile entry i while one exists; later
                    // slots are left empty. With no ProfileData at all, every slot stays at its
                    // default of a null name and zeros.
                    if (!File.Exists(fullpath))//file doesn't exist ?initialize one
                    {
                        HighScoreData data = new HighScoreData(count);

                        if (GlobalVariablePool.KeyExists("ProfileData"))
                        {
                            ProfileData pdata = (ProfileData)GlobalVariablePool.GetValue("ProfileData");
                            for (int i = 0; i < data.Count; i++)
                            {
                                if (pdata.PlayerName.Count >= i + 1)
                                {
                                    data.PlayerName[i] = pdata.PlayerName[i];
                                    data.Score[i] = pdata.Score[i];
                                    // Level is seeded with the same 111 that GetCurrentMedal
                                    // returns for an unknown name.
                                    data.Level[i] = 111;
                                    data.Difficulty[i] = pdata.DifficultyLevel[i];
                                }
                                else
                                {
                                    data.PlayerName[i] = null;
                                    data.Score[i] = 0;
                                    data.Level[i] = 0;
                                    data.Difficulty[i] = 0;
                                }

                            }

                        }
                        GlobalVariablePool.Add<HighScoreData>("HighScoreData", data);

                        container.Dispose();
                    }
                    else//file exists, load data
                    {
                        // The container is disposed before LoadHighScores opens it again itself.
                        container.Dispose();
                        // If reading or deserialising the file throws, LoadHighScores closes its
                        // stream and container in its finally block, and the exception lands in
                        // the catch below, which falls back to default data.
                        LoadHighScores(device);
                    }
                }
                catch (Exception)
                {
                    LoadDeafultPlayerData(count);
                }

            }
            else
            {
                LoadDeafultPlayerData(count);
            }
        }

        /// <summary>
        /// Performs the same seeding as the constructor's missing-file branch, but never touches
        /// storage.
        /// </summary>
        public static void LoadDeafultPlayerData(int count)
        {
            HighScoreData data = new HighScoreData(count);

            if (GlobalVariablePool.KeyExists("ProfileData"))
            {
                ProfileData pdata = (ProfileData)GlobalVariablePool.GetValue("ProfileData");
                for (int i = 0; i < data.Count; i++)
                {
                    if (pdata.PlayerName.Count >= i + 1)
                    {
                        data.PlayerName[i] = pdata.PlayerName[i];
                        data.Score[i] = pdata.Score[i];
                        data.Level[i] = 111;
                        data.Difficulty[i] = pdata.DifficultyLevel[i];
                    }
                    else
                    {
                        data.PlayerName[i] = null;
                        data.Score[i] = 0;
                        data.Level[i] = 0;
                        data.Difficulty[i] = 0;
                    }

                }

            }
            GlobalVariablePool.Add<HighScoreData>("HighScoreData", data);
        }

        /// <summary>
        /// get's the medal assigned to particlar player based on the level he/she completed
        /// </summary>
        /// <param name="Playername"></param>
        /// <returns></returns>
        public static int GetCurrentMedal(string Playername)
        {
            // Returns the level stored in the first slot whose name matches exactly, or 111 when
            // no slot has that name.
            HighScoreData data = (HighScoreData)GlobalVariablePool.GetValue("HighScoreData");
            if (data.PlayerName.ToList().IndexOf(Playername) == -1)
                return 111;
            else
                return data.Level[data.PlayerName.ToList().IndexOf(Playername)];

        }

        /// <summary>
        /// Save High Scores into an XML file located in Storage Container folder
        /// </summary>
        /// <param name="device"></param>
        public static void SaveHighScores(StorageDevice device)
        {
            try
            {
                StorageContainer container = device.OpenContainer("Crazy Ride With Zombies");
                fullpath = Path.Combine(container.Path, "highscores.lst");

                FileStream fs = null;
                try
                {
                    // FileMode.Create replaces any existing file, so the saved table is always the
                    // whole current pooled value.
                    fs = File.Open(fullpath, FileMode.Create);
                    XmlSerializer xmldata = new XmlSerializer(typeof(HighScoreData));

                    xmldata.Serialize(fs, (HighScoreData)GlobalVariablePool.GetValue("HighScoreData"));
                }
                finally
                {
                    if (fs != null)
                        fs.Close();
                    container.Dispose();
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// load high scores from an XML file within storage container path
        /// </summary>
        /// <param name="device"></param>
        private static void LoadHighScores(StorageDevice device)
        {
            HighScoreData data;
            StorageContainer container = device.OpenContainer("Crazy Ride With Zombies");
            fullpath = Path.Combine(container.Path, "highscores.lst"); // set where to save/load high scores from.
            if (File.Exists(fullpath))
            {
                FileStream fs = null;
                try
                {
                    // Open the file.
                    fs = File.Open(fullpath, FileMode.Open);
                    XmlSerializer xmldata = new XmlSerializer(typeof(HighScoreData));

                    XmlReaderSettings settings = new XmlReaderSettings();
                    // The reader rejects DTDs and has no resolver, so the file can't pull in
                    // external entities during deserialisation.
                    settings.ProhibitDtd = true;
                    settings.XmlResolver = null;

                    data = (HighScoreData)xmldata.Deserialize(XmlReader.Create(fs, settings));

                    GlobalVariablePool.Add<HighScoreData>("HighScoreData", data);
                }
                finally
                {
                    if (fs != null)
                        fs.Close();
                    container.Dispose();
                }
            }
            else
            {
                container.Dispose();
            }
        }

        /// <summary>
        /// Save high score data
        /// </summary>
        /// <param name="playerName">player name of HUMAN player</param>
        public static void SaveHighScore(string playerName,int currentlevel)
        {
            HighScoreData data;
            string[] lstHighSoreData = null;

            data = (HighScoreData)GlobalVariablePool.GetValue("HighScoreData");
            // lstRecords is static and shared, so it is cleared before each merge.
            lstRecords.Clear();
            for (int i = 0; i < data.Count; i++)
            {
                Record recordTmp = new Record(data.PlayerName[i], data.Score[i], data.Level[i]);
                // Only slots whose name matches exactly are changed: the pooled "score" is added
                // to the stored score, and the level is replaced rather than compared. For
                // example, stored 10 and game score 5 give 15.
                if (recordTmp.name == playerName)
                {
                    recordTmp.score += (int)GlobalVariablePool.GetValue("score");
                    recordTmp.level = currentlevel;
                }
                lstRecords.Add(recordTmp);
            }

            //if there is an exceptional new high score record, add that too.
            if (!lstRecords.Exists(r1 => r1.name == playerName))
            {
                Record recordTmp = new Record(playerName, (int)GlobalVariablePool.GetValue("score"), currentlevel);
                lstRecords.Add(recordTmp);
            }

            // Ascending sort by level followed by Reverse puts the highest level first; score
            // plays no part in the order.
            lstRecords.Sort((r1, r2) => r1.level.CompareTo(r2.level));
            lstRecords.Reverse();
            for (int i = 0; i < lstRecords.Count; i++)
            {
                // Only the first five sorted records are written back, into slots 0 to 4, and
                // Difficulty is reset to 0 there. Slots past the fifth keep their old values.
                if (i < 5)
                {
                    data.PlayerName[i] = lstRecords[i].name;
                    data.Score[i] = lstRecords[i].score;
                    data.Level[i] = lstRecords[i].level;
                    data.Difficulty[i] = 0;
                }
            }

            GlobalVariablePool.SetValue("HighScoreData", data);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            lock (this)
            {
                if (disposing)
                {
                    // stream is static, so disposing any instance disposes the one stream shared
                    // by all of them.
                    if (stream != null)
                        stream.Dispose();
                }
            }
        }

    }
}
