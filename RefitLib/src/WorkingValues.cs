/*
 * Holds one game's state: the board, player, tech, commodity, event and victory-progress lists,
 * plus turn, calendar, progress and game-over values. An instance starts from defaults, from
 * another instance through Set, or from explicit values. It is saved by serializing itself to XML
 * with XmlSerializer and writing that text to a file. Loading reads the text, deserializes it into
 * a temporary instance and copies that into this one with Set. ReadVictoryProgress loads a save
 * into a separate instance and keeps only its victory progress. GetGameEndTypes maps the scenario
 * name to the endings that scenario allows.
 */
using CommonLib;
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using WpfGameLib;
using static WpfGameLib.IdLibrary;
using System.Xml.Serialization;

namespace RefitLib
{
    /// <summary>
    ///  Store game state
    /// </summary>
    public class WorkingValues
    {
        ///<summary>
        /// This variable stores the log
        ///</summary>
        private static NLog.Logger logger =
        NLog.LogManager.GetCurrentClassLogger();

        // Persisted game state
        public GameBoard Board;
        public PlayerList Players;
        public TechList CurrentTechL;
        public CommodityList SupplyCl;
        public EventList Events;
        public VictoryProgressList VictoryProgressL;

        // Game over state
        public int mTurn;
        public int mEvacuated;
        public bool mGameOver;

        // Scenario info
        public string mScenarioName;

        // Turn state
        public int mYear;
        /// <summary>
        /// SetInitialValues starts the season at 1, and only Set copies mMonth, so other
        /// constructors leave it at 0.
        /// </summary>
        public int mSeason;
        public int mMonth;

        // progress tracking
        public int mFriendlyProgress;
        public int mAllyProgress;
        /// <summary>
        /// The defaults are a goal of 100 and three choices.
        /// </summary>
        public int mProgressGoal;
        public int mNumChoices;

        ///<summary>Constructor using initial values</summary>
        public WorkingValues()
        {
            // XmlSerializer builds objects through this parameterless constructor, so a
            // deserialized instance keeps these defaults for any element missing from the XML.
            SetInitialValues();
        }

        /// <summary>Constructor using a wvs (may be null)</summary>
        public WorkingValues(WorkingValues aWv)
        {
            // A null source is allowed and gives the same defaults as the parameterless
            // constructor.
            if (aWv == null) {
                SetInitialValues();
            }
            else {
                Set(aWv);
            }
        }

        /// <summary>Constructor using specific values</summary>
        public WorkingValues(int aTurn, PlayerList aPlayers, string aScenarioName, TechList aCurTechL,
            CommodityList aSupplyCl, EventList aEvents, VictoryProgressList aVpL, int aFriendlyProgress,
            int aSeason, int aYear, int aProgressGoal, int aNumChoices)
        {
            // The board always starts new here. mEvacuated and mMonth are not set, so they keep
            // their default of 0.
            Board = new GameBoard();

            mTurn = aTurn;
            // Players keeps the caller's PlayerList reference, so changes through either side
            // reach the same object. The other lists are built as new list objects from the given
            // ones.
            Players = aPlayers;
            // The game-over flag starts true here as in the defaults; other code has to clear it.
            mGameOver = true;
            mScenarioName = aScenarioName;
            CurrentTechL = new TechList(aCurTechL);
            SupplyCl = new CommodityList(aSupplyCl);
            Events = new EventList(aEvents);
            VictoryProgressL = new VictoryProgressList(aVpL);
            mNumChoices = aNumChoices;

            mSeason = aSeason;
            mYear = aYear;

            mFriendlyProgress = aFriendlyProgress;
            // Ally progress always restarts at 0, whatever the other progress values are.
            mAllyProgress = 0;

            mProgressGoal = aProgressGoal;
        }

        /// <summary>Internal setter</summary>
        private void SetInitialValues()
        {
            Board = new GameBoard();

            Players = new PlayerList();
            CurrentTechL = new TechList();
            SupplyCl = new CommodityList();
            Events = new EventList();
            VictoryProgressL = new VictoryProgressList();

            // A turn of -1 marks state before the first turn.
            mTurn = -1;
            mEvacuated = 0;
            mGameOver = true;
            mScenarioName = "";
            mNumChoices = 3;

            mFriendlyProgress = 0;
            mAllyProgress = 0;

            mSeason = 1;
            mYear = Utility.START_YEAR;

            mProgressGoal = 100;
        }

        /// <summary>Copy the values of another instance</summary>
        public void Set(WorkingValues aFrom)
        {
            // A null aFrom throws here before any field changes, and ReadFile relies on its catch
            // to turn that into false.
            Board = new GameBoard(aFrom.Board);
            CurrentTechL = new TechList(aFrom.CurrentTechL);
            SupplyCl = new CommodityList(aFrom.SupplyCl);
            Events = new EventList(aFrom.Events);
            VictoryProgressL = new VictoryProgressList(aFrom.VictoryProgressL);

            // Only Players is guarded against null. A null source list gives an empty PlayerList
            // instead of an exception.
            Players = (aFrom.Players != null) ? new PlayerList(aFrom.Players) : new PlayerList();
            mTurn = aFrom.mTurn;
            mEvacuated = aFrom.mEvacuated;
            mGameOver = aFrom.mGameOver;
            mScenarioName = aFrom.mScenarioName;
            mNumChoices = aFrom.mNumChoices;

            mFriendlyProgress = aFrom.mFriendlyProgress;
            mAllyProgress = aFrom.mAllyProgress;

            mSeason = aFrom.mSeason;
            mMonth = aFrom.mMonth;
            mYear = aFrom.mYear;
            mProgressGoal = aFrom.mProgressGoal;
        }

        /// <summary>Read the victory progress from the file</summary>
        public void ReadVictoryProgress()
        {
            // Reading into a separate instance leaves this instance's board, players and counters
            // untouched, since only the victory progress is copied back.
            WorkingValues wv = new WorkingValues();
            if (File.Exists(Utility.SaveFileName)) {
                if (wv.ReadFile(Utility.SaveFileName, false)) {
                    VictoryProgressL = new VictoryProgressList(wv.VictoryProgressL);
                }
                else {
                    // A missing, unreadable or unparsable save file gives an empty progress list.
                    VictoryProgressL = new VictoryProgressList();
                }
            }
            else {
                VictoryProgressL = new VictoryProgressList();
            }
        }

        /// <summary>Return the commodities of the first player, or null if there are no players</summary>
        public CommodityList GetHqList()
        {
            // With no players the result is null, so callers must check it before use. Otherwise
            // the first player's commodities are returned.
            if (Players.GetCount() < 1) {
                return null;
            }
            return Players[0].CommoditiesValue;
        }

        ///<summary>Convert this class to an XML string</summary>
        public String ToXML()
        {
            try {
                // XmlSerializer writes the public fields, so each field above is part of the saved
                // format.
                XmlSerializer Serializer = new XmlSerializer(typeof(WorkingValues));
                using (StringWriter sw = new Utf8StringWriter()) {
                    Serializer.Serialize(sw, this);
                    return sw.ToString();
                }
            } catch (Exception Exception) {
                logger.Error("ToXML: Exception '" + Exception + "'");
                // The error is logged, then wrapped and rethrown, so callers see an exception
                // whose message is the method name.
                throw new Exception("ToXML", Exception);
            }
        }

        ///<summary>Convert an XML string to a WorkingValues object</summary>
        public WorkingValues FromXML(String xml)
        {
            WorkingValues wv = null;

            // A null or empty string returns null without logging. Only deserialization failures
            // throw.
            if (xml != null && xml.Length > 0) {
                try {
                    XmlSerializer serializer = new XmlSerializer(typeof(WorkingValues));
                    StringReader sr = new StringReader(xml);
                    wv = (WorkingValues)serializer.Deserialize(sr);
                } catch (Exception Exception) {
                    logger.Error("FromXML: Got exception '" + Exception + "'");
                    throw new Exception("FromXML", Exception);
                }
            }

            return wv;
        }

        /// <summary>Write the game info to a file</summary>
        public bool WriteFile(String fileName)
        {
            // Any failure, such as an unwritable path or a ToXML exception, is logged at Info
            // level and returns false.
            try {
                // The writer is closed after an exception too. The file is opened before ToXML
                // runs, so a serialization failure leaves it empty.
                using (StreamWriter fileStream = new StreamWriter(fileName)) {
                    fileStream.Write(ToXML());
                    fileStream.Close();
                }
            } catch (Exception Exception) {
                logger.Info("WriteFile: Got exception '" + Exception + "'");
                return false;
            }

            return true;
        }

        /// <summary>Read the game info from a file</summary>
        public bool ReadFile(String fileName, bool aRandomizeGame)
        {
            WorkingValues wv;
            try {
                String xml;
                // The reader is disposed when the using block ends, even if reading fails.
                using (StreamReader sr = new StreamReader(fileName)) {
                    xml = sr.ReadToEnd();
                    sr.Close();
                }
                // An empty file makes FromXML return null, and Set then throws, so this method
                // returns false and keeps the current state.
                wv = FromXML(xml);
                Set(wv);
            } catch (Exception Exception) {
                logger.Info("ReadFile: Got exception '" + Exception + "'");
                return false;
            }

            return true;
        }

        /// <summary>Get end types</summary>
        public List<Utility.GameEndType> GetGameEndTypes()
        {
            // A null or unknown scenario name matches no case and gives the empty list at the end.
            switch (mScenarioName) {
                // The three scenarios in this group share one list: war lost, campaign won and
                // campaign inconclusive.
                case Utility.SCEN_ADVANCE:
                case Utility.SCEN_BLITZ:
                case Utility.SCEN_SIEGE:
                    return new List<Utility.GameEndType> {
                        Utility.GameEndType.WAR_LOST,
                        Utility.GameEndType.CAMPAIGN_WON,
                        Utility.GameEndType.CAMPAIGN_INCONCLUSIVE
                    };
                case Utility.SCEN_CAMP1938:
                    return new List<Utility.GameEndType> {
                        Utility.GameEndType.WAR_LOST,
                        Utility.GameEndType.CAMPAIGN_WON,
                        Utility.GameEndType.CAMPAIGN_INCONCLUSIVE
                    };
                case Utility.SCEN_CAMP1941:
                    return new List<Utility.GameEndType> {
                        Utility.GameEndType.WAR_LOST,
                        Utility.GameEndType.CAMPAIGN_WON,
                        Utility.GameEndType.CAMPAIGN_INCONCLUSIVE
                    };
                // This scenario has no inconclusive ending, only war lost or campaign won.
                case Utility.SCEN_ANVIL:
                    return new List<Utility.GameEndType> {
                        Utility.GameEndType.WAR_LOST,
                        Utility.GameEndType.CAMPAIGN_WON
                    };
            }
            return new List<Utility.GameEndType> { };
        }
    }
}
