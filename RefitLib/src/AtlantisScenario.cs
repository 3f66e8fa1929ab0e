/*
 * Stores a game scenario as an ordered list of stages plus a current setup that builds up as play
 * advances, and saves and loads it as XML. Each stage and the current setup is an
 * AtlantisScenarioItem that wraps a settings list. The copy constructors and both Set overloads
 * copy every stage, the current setup and the tech list, so two instances never share items. ToXML
 * and FromXML convert to and from a string with XmlSerializer, and WriteFile and ReadFile add file
 * I/O and turn exceptions into false. UpdateCurrentSetup applies the stage at CurIdxValue to
 * CurrentSetup and returns result lines, so callers must set a valid index first.
 */
namespace RefitLib
{
    using System;
    using System.Collections.Generic;
    using System.Collections; // IEnumerator
    using System.IO; // StreamReader
    using NLog;     // For logging
    using WpfGameLib;
    using CommonLib;
    using System.Windows.Forms;
    using System.Xml.Serialization;
    using System.Text;
    using System.Drawing;

    /// <summary>
    /// XmlSerializer writes the public read/write properties and public fields: the stages, index,
    /// description, island size, current setup and tech list.
    /// </summary>
    [Serializable]
    public class AtlantisScenarioList
    {
        public static string CLASS_NAME = typeof(AtlantisScenarioList).ToString();
        private static Logger logger = LogManager.GetCurrentClassLogger();
        /// <summary>
        /// Gives the live list, not a copy, so changes through it change this object. The setter
        /// stores whatever reference it is given, null included.
        /// </summary>
        public List<AtlantisScenarioItem> TheListValue { get => mTheList; set => mTheList = value; }
        /// <summary>
        /// The stage that UpdateCurrentSetup applies. Reset sets -1, and nothing here checks the
        /// range when it is assigned.
        /// </summary>
        public int CurIdxValue { get => mCurIdx; set => mCurIdx = value; }
        public string DescriptionValue { get => mDescription; set => mDescription = value; }
        /// <summary>
        /// Reset sets -1 and ResetSettings sets 0. UpdateCurrentSetup only ever raises it, to the
        /// largest aEvacuated value passed in.
        /// </summary>
        public int IslandSizeValue { get => mIslandSize; set => mIslandSize = value; }
        /// <summary>
        /// The running setup that stage commands are applied to. It is a public field, so
        /// XmlSerializer saves it next to the stages.
        /// </summary>
        public AtlantisScenarioItem CurrentSetup;

        public TechList TechL { get; set; }
        /// <summary>
        /// Out of range reads give null and out of range writes are dropped silently, so neither
        /// one throws. With two stages, this[2] and this[-1] both return null.
        /// </summary>
        [XmlIgnore]
        public AtlantisScenarioItem this[int index]
        {
            get
            {
                return (index < 0 || index >= mTheList.Count ? null : mTheList[index]);
            }
            set
            {
                if (index < 0 || index >= mTheList.Count) { return; }
                mTheList[index] = value;
            }
        }

        /// <summary>
        /// Reset and both Set overloads create this list, so every constructor leaves it non-null.
        /// </summary>
        private List<AtlantisScenarioItem> mTheList;
        private int mCurIdx;
        private string mDescription;
        private int mIslandSize;

        /// <summary>
        /// XmlSerializer needs a public parameterless constructor to build the object during
        /// FromXML.
        /// </summary>
        public AtlantisScenarioList()
        {
            Reset();
        }
        public AtlantisScenarioList(
                AtlantisScenarioItem aCurrentSetup,
                List<AtlantisScenarioItem> aTheList, int aCurIdx, string aDescription, int aIslandSize, TechList aTechL)
        {
            Set(aCurrentSetup, aTheList, aCurIdx, aDescription, aIslandSize, aTechL);
        }
        public AtlantisScenarioList(AtlantisScenarioList aItem)
        {
            Set(aItem);
        }
        /// <summary>
        /// Puts the object in its empty state: no stages, index -1, island size -1, and a new empty
        /// setup and tech list.
        /// </summary>
        public void Reset()
        {
            CurrentSetup = new AtlantisScenarioItem();
            mTheList = new List<AtlantisScenarioItem>();
            mCurIdx = -1;
            mDescription = "unused";
            mIslandSize = -1;
            TechL = new TechList();
        }
        /// <summary>
        /// Copies each incoming stage and the setup through the item copy constructor, so later
        /// edits to the caller's objects do not reach this list. A null aTheList or aCurrentSetup
        /// throws NullReferenceException before any stage is stored.
        /// </summary>
        public void Set(
            AtlantisScenarioItem aCurrentSetup,
            List<AtlantisScenarioItem> aTheList, int aCurIdx, string aDescription, int aIslandSize, TechList aTechL)
        {
            CurrentSetup = new AtlantisScenarioItem(aCurrentSetup);
            mTheList = new List<AtlantisScenarioItem>();
            foreach (AtlantisScenarioItem item in aTheList)
                mTheList.Add(new AtlantisScenarioItem(item));
            mCurIdx = aCurIdx;
            mDescription = aDescription;
            mIslandSize = aIslandSize;
            TechL = new TechList(aTechL);
        }
        /// <summary>
        /// Copies from another list by reading its private fields. ReadFile uses this overload, and
        /// a null aFrom throws on the first line before any field changes.
        /// </summary>
        public void Set(AtlantisScenarioList aFrom)
        {
            CurrentSetup = new AtlantisScenarioItem(aFrom.CurrentSetup);
            mTheList = new List<AtlantisScenarioItem>();
            foreach (AtlantisScenarioItem item in aFrom.mTheList)
                mTheList.Add(new AtlantisScenarioItem(item));
            mCurIdx = aFrom.mCurIdx;
            mDescription = aFrom.mDescription;
            mIslandSize = aFrom.mIslandSize;
            TechL = new TechList(aFrom.TechL);
        }
        /// <summary>
        /// Appends a copy at the end, so the caller can go on using its own item without changing
        /// the list.
        /// </summary>
        public void AddItem(AtlantisScenarioItem item)
        {
            AtlantisScenarioItem newItem = new AtlantisScenarioItem(item);
            mTheList.Add(newItem);
        }
        public int GetCount()
        {
            return mTheList.Count;
        }
        /// <summary>
        /// Returns the same null for a bad index as the indexer. A valid index gives the stored
        /// object itself, so edits to it change the list.
        /// </summary>
        public AtlantisScenarioItem GetItem(int idx)
        {
            if (idx < 0 || idx >= mTheList.Count)
                return null;
            return mTheList[idx];
        }
        /// <summary>
        /// Returns false and changes nothing when the index is out of range. Later stages move down
        /// one place, and CurIdxValue is not changed to match.
        /// </summary>
        public bool RemoveAt(int aIdx)
        {
            if (aIdx < 0 || aIdx >= mTheList.Count)
                return false;
            mTheList.RemoveAt(aIdx);
            return true;
        }
        /// <summary>
        /// Yields the stored stages as object in list order, so foreach loops over the list need
        /// the item type or a cast.
        /// </summary>
        public IEnumerator GetEnumerator()
        {
            foreach (var item in mTheList)
            {
                yield return item;
            }
        }

        /// <summary>
        /// Handles null, for log lines where the list may not exist.
        /// </summary>
        public static string ToStringP(AtlantisScenarioList aValue)
        {
            return (aValue == null ? "null" : aValue.ToString());
        }
        /// <summary>
        /// Gives counts only, for example "mTheList= (Cnt=2), mCurIdx=0, mDescription='desc',
        /// mIslandSize=11, TechL=0", and never the contents of a stage.
        /// </summary>
        public override string ToString()
        {
            string tmp = (TechL != null ? TechL.GetCount().ToString() : "null");
            return "mTheList= " + (mTheList == null ? "null" : "(Cnt=" + mTheList.Count + ")")
                + ", mCurIdx=" + mCurIdx
                + ", mDescription='" + mDescription +"'"
                + ", mIslandSize=" + mIslandSize
                + ", TechL=" + tmp;
        }
        /// <summary>
        /// Builds the text and sends it to this class's logger at the same level in one call.
        /// </summary>
        public void Logit(LogLevel aLevel,
                string aIndent, string aHeader, IdLibrary.LogDocDepth aDepth)
        {
            string line = LogitDetailToString(aLevel, aIndent, aHeader, aDepth);
            logger.Log(aLevel, line);
        }
        /// <summary>
        /// Returns an empty string when aLevel is below the logger's level, so disabled levels cost
        /// no string building. Each nested stage is written one depth lower: FULL stays FULL,
        /// DETAIL becomes SUMMARY, and SUMMARY becomes ONELINER.
        /// </summary>
        public string LogitDetailToString(LogLevel aLevel,
                string aIndent, string aHeader, IdLibrary.LogDocDepth aDepth)
        {
            if (!IdLibrary.WithinLoggerLevel(logger, aLevel))
                return "";
            StringBuilder ts = new StringBuilder();
            // ONELINER gives only the one-line header, without stages, description or the
            // end marker.
            if (aDepth == IdLibrary.LogDocDepth.ONELINER)
            {
                ts.Append(aIndent + aHeader + " AtlantisLScenarioList. CurIdx=" + mCurIdx
                            + ", item count=" + mTheList.Count + ":");
                return ts.ToString();
            }
            // The block starts with an empty line, so the header begins on a fresh line after
            // whatever the logger writes before the message.
            ts.AppendLine();
            ts.AppendLine(aIndent + aHeader + " AtlantisLScenarioList. CurIdx=" + mCurIdx
                        + ", item count=" + mTheList.Count
                        + " (" + aDepth + "):");
            for (int ii = 0; ii < mTheList.Count; ii++)
            {
                string tmp = "";
                // ONELINER has already returned by this point. Each stage is indented one
                // CONST_LOGDOC_LEVEL_INDENT further and labelled with its index, such as "[0]:".
                switch (aDepth)
                {
                    case IdLibrary.LogDocDepth.FULL:
                        tmp = mTheList[ii].LogitDetailToString(
                                    aLevel,
                                    aIndent + IdLibrary.CONST_LOGDOC_LEVEL_INDENT,
                                    "[" + ii + "]:", aDepth);
                        break;
                    case IdLibrary.LogDocDepth.DETAIL:
                        tmp = mTheList[ii].LogitDetailToString(
                                    aLevel,
                                    aIndent + IdLibrary.CONST_LOGDOC_LEVEL_INDENT,
                                    "[" + ii + "]:",
                                    IdLibrary.LogDocDepth.SUMMARY);
                        break;
                    case IdLibrary.LogDocDepth.SUMMARY:
                        tmp = mTheList[ii].LogitDetailToString(
                                    aLevel,
                                    aIndent + IdLibrary.CONST_LOGDOC_LEVEL_INDENT,
                                    "[" + ii + "]:",
                                    IdLibrary.LogDocDepth.ONELINER);
                        break;
                    // Any other depth value prints "unknown" in place of each stage.
                    default:
                        tmp = "unknown";
                        break;
                }
                ts.AppendLine(tmp);
            }
            // Description and island size come after all stages, so they stay visible however long
            // the stage output is.
            ts.AppendLine(aIndent + "        mDescription='" + mDescription + "', mIslandSize=" + mIslandSize);
            ts.Append(aIndent + "    End of AtlantisScenarioList");
            return ts.ToString();
        }

        /// <summary>
        /// Serializes the whole object, current setup and tech list included. Any failure is logged
        /// and thrown again wrapped in an Exception with the message "ToXML".
        /// </summary>
        public string ToXML()
        {
            try
            {
                XmlSerializer ser = new XmlSerializer(typeof(AtlantisScenarioList));
                using (StringWriter o = new IdLibrary.Utf8StringWriter())
                {
                    ser.Serialize(o, this);
                    return o.ToString();
                }
            }
            catch (Exception ex)
            {
                logger.Error("ToXML: Exception '" + ex + "'");
                throw new Exception("ToXML", ex);
            }
        }
        /// <summary>
        /// Does not use or change this instance; it returns a new object. Null or empty input gives
        /// null without an exception, and a parse failure is logged and thrown again wrapped as
        /// "FromXML".
        /// </summary>
        public AtlantisScenarioList FromXML(string xml)
        {
            AtlantisScenarioList i = null;
            if (xml != null && xml.Length > 0)
            {
                try
                {
                    XmlSerializer ser = new XmlSerializer(typeof(AtlantisScenarioList));
                    StringReader stringReader = new StringReader(xml);
                    i = (AtlantisScenarioList)ser.Deserialize(stringReader);
                }
                catch (Exception ex)
                {
                    logger.Error("FromXML: Got exception '" + ex + "'");
                    throw new Exception("FromXML", ex);
                }
            }
            return i;
        }
        /// <summary>
        /// StreamWriter creates the file or overwrites it. Any exception, including one from ToXML,
        /// is logged at Info and returned as false.
        /// </summary>
        public bool WriteFile(string fileName)
        {
            try
            {
                using (StreamWriter objReader = new StreamWriter(fileName))
                {
                    // The full XML string is built before anything is written, so a serialization
                    // failure leaves the existing file unopened.
                    objReader.Write(ToXML());
                    objReader.Close();
                }
            }
            catch (Exception ex)
            {
                logger.Info("WriteFile: Got exception '" + ex + "'");
                return false;
            }
            return true;
        }
        /// <summary>
        /// Reads the whole file, parses it and copies the result into this object. An empty file
        /// makes FromXML return null, so Set throws, and that is reported as false.
        /// </summary>
        public bool ReadFile(string fileName)
        {
            string xml = null;
            try
            {
                using (StreamReader objReader = new StreamReader(fileName))
                {
                    xml = objReader.ReadToEnd();
                    objReader.Close();
                }
                AtlantisScenarioList obj = FromXML(xml);
                // Copying into this instance, and not replacing it, means references other code
                // already holds see the loaded data. A failure before this line leaves the object
                // unchanged.
                Set(obj);
            }
            catch (Exception ex)
            {
                logger.Info("ReadFile: Got exception '" + ex + "'");
                return false;
            }
            return true;
        }
        /// <summary>
        /// Self-test that builds a one-stage list, copies it, adds two stages to the copy, logs it,
        /// writes it to testAtlantisScenario.xml in the working directory and reads it back into
        /// the first list. It returns false at the first failed step.
        /// </summary>
        public static bool Tester()
        {
            string testFile = "testAtlantisScenario.xml";
            AtlantisScenarioList AtlantisScenarioListTestItem, AtlantisScenarioListTestNew2;
            AtlantisScenarioItem AtlantisScenarioItem1, bb1, t1;
            try
            {
                logger.Info("");
                AtlantisScenarioListTestItem = new AtlantisScenarioList(
                            new AtlantisScenarioItem(), new List<AtlantisScenarioItem>(), 2, "bbb", 2, new TechList());
                AtlantisScenarioItem1 = AtlantisScenarioItem.BuildSample(1);
                AtlantisScenarioListTestItem.AddItem(AtlantisScenarioItem1);
                logger.Info("Tester:2: 1 item list string=[" + AtlantisScenarioListTestItem.ToString() + "]");
                // The copy constructor keeps the lists separate: after the next adds the copy
                // holds three stages and the first list still holds one.
                AtlantisScenarioListTestNew2 = new AtlantisScenarioList(AtlantisScenarioListTestItem);
                bb1 = AtlantisScenarioItem.BuildSample(2);
                AtlantisScenarioListTestNew2.AddItem(bb1);
                t1 = AtlantisScenarioItem.BuildSample(3);
                AtlantisScenarioListTestNew2.AddItem(t1);
                AtlantisScenarioListTestNew2.Logit(LogLevel.Info, "", "Tester:3: List2:",
                                                    IdLibrary.LogDocDepth.FULL);
            }
            catch (Exception ex)
            {
                logger.Error("Tester: Build list section got ex: " + ex);
                return false;
            }
            try
            {
                AtlantisScenarioListTestNew2.Logit(NLog.LogLevel.Info, "", "Tester:4: created list:",
                                                    IdLibrary.LogDocDepth.FULL);
            }
            catch (Exception ex)
            {
                logger.Error("Tester: Build list section got ex: " + ex);
                return false;
            }
            try
            {
                if (!AtlantisScenarioListTestNew2.WriteFile(testFile))
                {
                    logger.Info("Tester:7: list2 WriteFile(" + testFile + ") failed, returning false");
                    return false;
                }
                // Reading into the first list replaces its single stage with the three written
                // from the copy, so the log that follows should show three stages.
                if (!AtlantisScenarioListTestItem.ReadFile(testFile))
                {
                    logger.Info("Tester:8: ReadFile(" + testFile + ") failed, returning false");
                    return false;
                }
                AtlantisScenarioListTestItem.Logit(NLog.LogLevel.Info, "", "Tester:9: Read " +testFile+":",
                                                    IdLibrary.LogDocDepth.FULL);
            }
            catch (Exception ex)
            {
                logger.Error("Tester: Read/Write list section got ex: " + ex);
                return false;
            }
            return true;
        }
        /// <summary>
        /// For 1, 2 or 3 the list gets three stages, each built from that same sample number. Any
        /// other value gives three stages from BuildSample(-1), which have default settings. Index
        /// and island size are 1 and the description is "aaa".
        /// </summary>
        public static AtlantisScenarioList BuildSample(int aValue)
        {
            AtlantisScenarioItem i;
            AtlantisScenarioList list = new AtlantisScenarioList(new AtlantisScenarioItem(), new List<AtlantisScenarioItem>(), 1, "aaa", 1, new TechList());
            if (aValue == 1 || aValue == 2 || aValue == 3)
            {
                i = AtlantisScenarioItem.BuildSample(aValue);
                list.AddItem(i);
                i = AtlantisScenarioItem.BuildSample(aValue);
                list.AddItem(i);
                i = AtlantisScenarioItem.BuildSample(aValue);
                list.AddItem(i);
                return list;
            }
            i = AtlantisScenarioItem.BuildSample(-1);
            list.AddItem(i);
            i = AtlantisScenarioItem.BuildSample(-1);
            list.AddItem(i);
            i = AtlantisScenarioItem.BuildSample(-1);
            list.AddItem(i);
            return list;
        }
        /// <summary>
        /// Stops at the first stage that fails and returns false. Stages before it keep their
        /// updates, and an empty list returns true.
        /// </summary>
        public bool UpdateSample()
        {
            logger.Trace("UpdateSample:1:");
            foreach (AtlantisScenarioItem item in mTheList)
            {
                if (!item.UpdateSample())
                    return false;
            }
            return true;
        }
        /// <summary>
        /// Two sample stages, an empty current setup, index 0 and island size 11.
        /// </summary>
        public static AtlantisScenarioList CreateSample()
        {
            AtlantisScenarioItem current = new AtlantisScenarioItem();
            List<AtlantisScenarioItem> stages = new List<AtlantisScenarioItem>();
            stages.Add(AtlantisScenarioItem.CreateSample());
            stages.Add(AtlantisScenarioItem.CreateSample());
            return new AtlantisScenarioList(current, stages, 0, "desc", 11, new TechList());
        }
        /// <summary>
        /// Rewinds a saved scenario file to its first stage: stage index 0, evacuated high mark 0,
        /// and setup equal to stage 0. Returns false with aErrmsg set if reading or writing fails
        /// or the file holds no stage, and the file is left as it was when the read fails.
        /// </summary>
        public static bool ResetSettings(string aSettingsFile, out string aErrmsg)
        {
            // An out parameter must be assigned on every path; it stays null when the method
            // succeeds.
            aErrmsg = null;
            // A new list, so the file's contents are the only data that gets written back.
            AtlantisScenarioList curSettings = new AtlantisScenarioList();
            if (!curSettings.ReadFile(aSettingsFile))
            {
                aErrmsg = "ResetSettings: Unable to read '" +
                aSettingsFile + "' settings file.";
                return false;
            }

            // The indexer gives null for an empty list, so a file with no stages reaches this
            // check without throwing.
            if (curSettings[0] == null)
            {
                aErrmsg = "ResetSettings: '" + aSettingsFile + "' settings file holds no stage.";
                return false;
            }

            curSettings.CurIdxValue = 0;
            curSettings.IslandSizeValue = 0;
            // Copying stage 0, and not referencing it, means later UpdateCurrentSetup changes to
            // the setup leave the stored stage 0 unchanged.
            curSettings.CurrentSetup = new AtlantisScenarioItem(curSettings[0]);

            // Writes back to the same path, overwriting the file that was just read.
            if (!curSettings.WriteFile(aSettingsFile))
            {
                aErrmsg = "ResetSettings: Write '" + aSettingsFile + "' settings failed";
                return false;
            }
            return true;
        }
        /// <summary>
        /// Runs the commands of stage CurIdxValue against CurrentSetup's settings, in list order.
        /// Each ADD and successful UPGRADE adds a message line and a blank line, and DELETE adds
        /// none. CurIdxValue must be in the range 0 to Count-1, or the list indexer throws
        /// ArgumentOutOfRangeException. The index is not advanced here.
        /// </summary>
        public List<ResultLine> UpdateCurrentSetup(int aEvacuated)
        {
            List<ResultLine> lines = new List<ResultLine>();
            // This is an alias, not a copy: every change below goes straight into CurrentSetup.
            AtlantisScenarioItem setup = this.CurrentSetup;
            AtlantisScenarioItem curUpdate = this.mTheList[this.CurIdxValue];
            foreach(AtlantisLocSettingItem item in curUpdate.SettingsValue)
            {
                AtlantisLocSettingItem.CommandType command = item.Command;
                string industry;
                int pos;
                AtlantisLocSettingItem newItem;
                // The switch has no default, so any other command value is skipped without effect
                // or message.
                switch (command)
                {
                    case AtlantisLocSettingItem.CommandType.ADD:
                        industry = item.IndustryValue;
                        // The setup gets its own copy, so later upgrades in the setup do not
                        // change the stage's command item.
                        newItem = new AtlantisLocSettingItem(item);
                        newItem.IndustryValue = industry;
                        // Tech settings are reported without a quadrant. All other settings name
                        // the quadrant they were added to.
                        if (newItem.Setting == AtlantisLocSettingItem.SettingType.TECH)
                            lines.Add(new ResultLine("New " + newItem.ToDescString(), Brushes.Black,
                                        ResultBox.CenterState.LEFT));
                        else
                            lines.Add(new ResultLine("New " + newItem.ToDescString()+" in "+item.QuadrantValue+" quadrant", Brushes.Black,
                                        ResultBox.CenterState.LEFT));
                        // An empty ResultLine follows each reported change as a spacer.
                        lines.Add(new ResultLine());
                        setup.SettingsValue.AddItem(newItem);
                        break;
                    case AtlantisLocSettingItem.CommandType.DELETE:
                        // The match uses industry, quadrant and level together. When nothing
                        // matches, only an error is logged and no result line is added.
                        pos = setup.SettingsValue.FindIndustryQuad(item.IndustryValue, item.QuadrantValue, item.LevelValue);
                        if(pos>=0)
                            setup.SettingsValue.RemoveAt(pos);
                        else
                            logger.Error("UpdateCurrentSetup: Can't find Ind=" + item.IndustryValue + ", Quad=" + item.QuadrantValue + ", Level=" + item.LevelValue);
                        break;
                    case AtlantisLocSettingItem.CommandType.UPGRADE:
                        // Looks up the setting by the stage item's level, which is the level it
                        // has before the upgrade. If none is found, an error box is shown at once
                        // and the loop carries on.
                        pos = setup.SettingsValue.FindIndustryQuad(item.IndustryValue, item.QuadrantValue, item.LevelValue);
                        if(pos<0)
                        {
                            ResultBox.ShowError("Could not upgrade " + item.ToDescString() + " in Quadrant " + item.QuadrantValue,
                                        null, ResultBox.CenterState.LEFT, MessageBoxButtons.OK);
                        }
                        else
                        {
                            // Raises the stored level by exactly one in place. If the matched
                            // setting was at level 2, it becomes 3, and the copy used for the
                            // message carries level 3.
                            setup.SettingsValue[pos].LevelValue++;
                            newItem = new AtlantisLocSettingItem(item);
                            newItem.LevelValue = setup.SettingsValue[pos].LevelValue;
                            lines.Add(new ResultLine("Upgraded " + newItem.ToDescString(), Brushes.Black,
                                        ResultBox.CenterState.LEFT));
                            lines.Add(new ResultLine());
                        }
                        break;
                }
            }
            // The sizes are compared before the overwrite, so "Larger Island" appears only when
            // the stage increases the size. The next line copies the stage's size even when it is
            // smaller.
            if (curUpdate.SettingsValue.IslandSizeValue > setup.SettingsValue.IslandSizeValue)
            {
                lines.Add(new ResultLine("Larger Island", Brushes.DarkGreen, ResultBox.CenterState.LEFT));
                lines.Add(new ResultLine());
            }
            setup.SettingsValue.IslandSizeValue = curUpdate.SettingsValue.IslandSizeValue;
            // Only a larger value is stored, so the field keeps the highest aEvacuated passed in.
            if (aEvacuated > this.IslandSizeValue)
                this.IslandSizeValue = aEvacuated;
            // A stage with only deletes or failed upgrades and no size increase still returns this
            // single message, so callers never get an empty list.
            if (lines.Count < 1)
            {
                lines.Add(new ResultLine("No further advances", Brushes.DarkGreen, ResultBox.CenterState.LEFT));
                lines.Add(new ResultLine());
            }
            return lines;
        }
    }
    /// <summary>
    /// One scenario stage, or the running setup: a settings list plus a game number and two more
    /// values. It is copied the same way the list class copies it.
    /// </summary>
    [Serializable]
    public class AtlantisScenarioItem
    {
        public static string CLASS_NAME = typeof(AtlantisScenarioItem).ToString();
        private static Logger logger = LogManager.GetCurrentClassLogger();
        /// <summary>
        /// Unlike the constructors and Set, the setter stores the given list without copying it, so
        /// the caller and this item then share it.
        /// </summary>
        public AtlantisLocSettingList SettingsValue { get => mSettings; set => mSettings = value; }
        public int GameNumberValue { get => mGameNumber; set => mGameNumber = value; }
        public int TbdValue { get => mTbd; set => mTbd = value; }
        public string Tbd2Value { get => mTbd2; set => mTbd2 = value; }

        private AtlantisLocSettingList mSettings;
        private int mGameNumber;
        private int mTbd;
        private string mTbd2;
        /// <summary>
        /// The public parameterless constructor lets XmlSerializer build an item while
        /// deserializing.
        /// </summary>
        public AtlantisScenarioItem()
        {
            Reset();
        }
        public AtlantisScenarioItem(AtlantisLocSettingList aSettings, int aGameNumber, int aTbd, string aTbd2)
        {
            Set(aSettings, aGameNumber, aTbd, aTbd2);
        }
        public AtlantisScenarioItem(AtlantisScenarioItem aItem)
        {
            Set(aItem);
        }
        /// <summary>
        /// The default state: an empty settings list, -1 for both numbers and "unused" for the
        /// string.
        /// </summary>
        public void Reset()
        {
            mSettings = new AtlantisLocSettingList();
            mGameNumber = -1;
            mTbd = -1;
            mTbd2 = "unused";
        }
        /// <summary>
        /// Copies the settings list through its copy constructor, so the item does not share the
        /// caller's list.
        /// </summary>
        public void Set(AtlantisLocSettingList aSettings, int aGameNumber, int aTbd, string aTbd2)
        {
            mSettings = new AtlantisLocSettingList(aSettings);
            mGameNumber = aGameNumber;
            mTbd = aTbd;
            mTbd2 = aTbd2;
        }
        /// <summary>
        /// Copy constructor path. A null aFrom throws NullReferenceException before any field is
        /// set.
        /// </summary>
        public void Set(AtlantisScenarioItem aFrom)
        {
            mSettings = new AtlantisLocSettingList(aFrom.mSettings);
            mGameNumber = aFrom.mGameNumber;
            mTbd = aFrom.mTbd;
            mTbd2 = aFrom.mTbd2;
        }

        public static string ToStringP(AtlantisScenarioItem aValue)
        {
            return (aValue == null ? "null" : aValue.ToString());
        }
        /// <summary>
        /// Shows only the number of settings. ONELINER log output uses this text.
        /// </summary>
        public override string ToString()
        {
            return "mSettings= " + (mSettings == null ? "null" : "(Cnt=" + mSettings.GetCount() + ")")
                + ", mGameNumber=" + mGameNumber
                + ", mTbd=" + mTbd
                + ", mTbd2='" + mTbd2 + "'";
        }
        public void Logit(LogLevel aLevel,
                string aIndent, string aHeader, IdLibrary.LogDocDepth aDepth)
        {
            string line = LogitDetailToString(aLevel, aIndent, aHeader, aDepth);
            logger.Log(aLevel, line);
        }
        /// <summary>
        /// Follows the list's pattern: returns an empty string when aLevel is not enabled. ONELINER
        /// gives the header plus ToString on one line. Otherwise it writes the scalar fields, a
        /// blank line, and then each setting one level deeper in indent.
        /// </summary>
        public string LogitDetailToString(LogLevel aLevel,
                string aIndent, string aHeader, IdLibrary.LogDocDepth aDepth)
        {
            if (!IdLibrary.WithinLoggerLevel(logger, aLevel))
                return "";
            StringBuilder ts = new StringBuilder();
            if (aDepth == IdLibrary.LogDocDepth.ONELINER)
            {
                ts.Append(aIndent + aHeader + " " + ToString());
                return ts.ToString();
            }
            ts.AppendLine(aIndent + aHeader + " AtlantisScenarioItem (" + aDepth + "):");
            ts.AppendLine(aIndent + "    mGameNumber=" + mGameNumber
                        + ", mTbd=" + mTbd
                        + ", mTbd2='" + mTbd2 + "'");
            ts.AppendLine();
            // A null or empty settings list prints a single notice in place of the settings loop.
            if (mSettings == null || mSettings.GetCount() < 1)
            {
                ts.Append(aIndent + "    mSettings is null or empty");
            }
            else
            {
                ts.AppendLine(aIndent + "    mSettings (Count=" + mSettings.GetCount() + "):");
                for (int y = 0; y < mSettings.GetCount(); y++)
                {
                    string tmp = "";
                    // As in the list, each setting is written one depth below the stage: FULL
                    // stays FULL, DETAIL becomes SUMMARY, and SUMMARY becomes ONELINER.
                    switch (aDepth)
                    {
                        case IdLibrary.LogDocDepth.FULL:
                            tmp = mSettings[y].LogitDetailToString(aLevel,
                                        aIndent + IdLibrary.CONST_LOGDOC_LEVEL_INDENT, "[" + y + "]:",
                                        aDepth);
                            break;
                        case IdLibrary.LogDocDepth.DETAIL:
                            tmp = mSettings[y].LogitDetailToString(aLevel,
                                        aIndent + IdLibrary.CONST_LOGDOC_LEVEL_INDENT, "[" + y + "]:",
                                        IdLibrary.LogDocDepth.SUMMARY);
                            break;
                        case IdLibrary.LogDocDepth.SUMMARY:
                            tmp = mSettings[y].LogitDetailToString(aLevel,
                                        aIndent + IdLibrary.CONST_LOGDOC_LEVEL_INDENT, "[" + y + "]:",
                                        IdLibrary.LogDocDepth.ONELINER);
                            break;
                        // Any other depth value prints "unknown" for each setting.
                        default:
                            tmp = "unknown";
                            break;
                    }
                    ts.AppendLine(tmp);
                }
            }
            ts.AppendLine(aIndent + "    End of AtlantisScenarioItem");
            return ts.ToString();
        }

        /// <summary>
        /// Serializes this item alone, settings included. Failures are logged and thrown again
        /// wrapped as "ToXML".
        /// </summary>
        public string ToXML()
        {
            try
            {
                XmlSerializer ser = new XmlSerializer(typeof(AtlantisScenarioItem));
                using (StringWriter o = new IdLibrary.Utf8StringWriter())
                {
                    ser.Serialize(o, this);
                    return o.ToString();
                }
            }
            catch (Exception ex)
            {
                logger.Error("ToXML: Exception '" + ex + "'");
                throw new Exception("ToXML", ex);
            }
        }
        /// <summary>
        /// Returns a new item and leaves this one untouched. Null or empty input gives null, and a
        /// parse failure is thrown again wrapped as "FromXML".
        /// </summary>
        public AtlantisScenarioItem FromXML(string xml)
        {
            AtlantisScenarioItem i = null;
            if (xml != null && xml.Length > 0)
            {
                try
                {
                    XmlSerializer ser = new XmlSerializer(typeof(AtlantisScenarioItem));
                    StringReader stringReader = new StringReader(xml);
                    i = (AtlantisScenarioItem)ser.Deserialize(stringReader);
                }
                catch (Exception ex)
                {
                    logger.Error("FromXML: Got exception '" + ex + "'");
                    throw new Exception("FromXML", ex);
                }
            }
            return i;
        }
        /// <summary>
        /// Creates or overwrites the file. Any exception, including one from ToXML, is logged at
        /// Info and returned as false.
        /// </summary>
        public bool WriteFile(string fileName)
        {
            try
            {
                using (StreamWriter objReader = new StreamWriter(fileName))
                {
                    objReader.Write(ToXML());
                    objReader.Close();
                }
            }
            catch (Exception ex)
            {
                logger.Info("WriteFile: Got exception '" + ex + "'");
                return false;
            }
            return true;
        }
        /// <summary>
        /// Loads by copying the parsed item into this one. An empty file parses to null, Set then
        /// throws, and the result is false.
        /// </summary>
        public bool ReadFile(string fileName)
        {
            string xml = null;
            try
            {
                using (StreamReader objReader = new StreamReader(fileName))
                {
                    xml = objReader.ReadToEnd();
                    objReader.Close();
                }
                AtlantisScenarioItem obj = FromXML(xml);
                Set(obj);
            }
            catch (Exception ex)
            {
                logger.Info("ReadFile: Got exception '" + ex + "'");
                return false;
            }
            return true;
        }
        /// <summary>
        /// Self-test that logs samples at FULL and ONELINER, writes sample 1 and reads it back into
        /// a default item. It uses the same file name as the list's Tester, so each run overwrites
        /// the other's file.
        /// </summary>
        public static bool Tester()
        {
            string testFile = "testAtlantisScenario.xml";
            logger.Info("");
            logger.Info("Tester:1:");
            AtlantisScenarioItem t1, t2, t2a;
            try
            {
                t1 = new AtlantisScenarioItem();
                t2 = BuildSample(1);
                t2a = new AtlantisScenarioItem(t2);
                // The copy constructor already copied t2's settings, so replacing them here
                // changes only t2a.
                t2a.SettingsValue = AtlantisLocSettingList.BuildSample(2);
            }
            catch (Exception ex)
            {
                logger.Error("Tester: Constructor test got ex: " + ex);
                return false;
            }
            try
            {
                logger.Info("Tester: ToStringP(fi2)=[" + ToStringP(t2) + "]");
                logger.Info("");
                t2.Logit(LogLevel.Info, "", 
                            "Tester: Logit without indent:", IdLibrary.LogDocDepth.FULL);
                t2a.Logit(LogLevel.Info, "   ", 
                            "Tester: Logit with indent:", IdLibrary.LogDocDepth.ONELINER);
            }
            catch (Exception ex)
            {
                logger.Error("Tester: Logit test got ex: " + ex);
                return false;
            }
            try
            {
                logger.Info("");
                if (!t2.WriteFile(testFile))
                {
                    logger.Info("Tester: WriteFile(" + testFile + ") failed, returning false");
                    return false;
                }
                if (!t1.ReadFile(testFile))
                {
                    logger.Info("Tester: Read " + testFile + " failed, returning false");
                    return false;
                }
                t1.Logit(LogLevel.Info, "", "Tester: Read " + testFile + ":",
                            IdLibrary.LogDocDepth.FULL);
            }
            catch (Exception ex)
            {
                logger.Error("Tester: Read/Write test got ex: " + ex);
                return false;
            }
            logger.Info("Tester: tests completed successfully");
            return true;
        }
        /// <summary>
        /// Values 1, 2 and 3 give game number and second value equal to the argument, with the
        /// string "aaa", "bbb" or "ccc", and a copy of the settings sample with the same number.
        /// Any other value gives an item with the same values Reset sets.
        /// </summary>
        public static AtlantisScenarioItem BuildSample(int aValue)
        {
            logger.Info("BuildSample: aValue='" + aValue + "'");
            if (aValue == 1)
            {
                AtlantisLocSettingList settings = new AtlantisLocSettingList(AtlantisLocSettingList.BuildSample(aValue));
                int gameNumber = 1;
                int tbd = 1;
                String tbd2 = "aaa";
                return new AtlantisScenarioItem(settings,gameNumber,tbd,tbd2);
            }
            if (aValue == 2)
            {
                AtlantisLocSettingList settings = new AtlantisLocSettingList(AtlantisLocSettingList.BuildSample(aValue));
                int gameNumber = 2;
                int tbd = 2;
                String tbd2 = "bbb";
                return new AtlantisScenarioItem(settings,gameNumber,tbd,tbd2);
            }
            if (aValue == 3)
            {
                AtlantisLocSettingList settings = new AtlantisLocSettingList(AtlantisLocSettingList.BuildSample(aValue));
                int gameNumber = 3;
                int tbd = 3;
                String tbd2 = "ccc";
                return new AtlantisScenarioItem(settings, gameNumber, tbd, tbd2);
            }
            return new AtlantisScenarioItem(new AtlantisLocSettingList(), -1, -1, "unused");
        }
        /// <summary>
        /// Hands the work to the settings list and returns its result. A null settings list throws
        /// here.
        /// </summary>
        public bool UpdateSample()
        {
            return mSettings.UpdateSample();
        }
        /// <summary>
        /// A stage for game 1 with an empty settings list that carries the text "First Game", -1
        /// for the second value and an empty string.
        /// </summary>
        public static AtlantisScenarioItem CreateSample()
        {
            AtlantisLocSettingList setting = new AtlantisLocSettingList(new List<AtlantisLocSettingItem>(), 0, "First Game", -1);
            return new AtlantisScenarioItem(setting, 1, -1, "");
        }
    }

}  // namespace RefitLib
