/*
 * Holds one faction's war outcome for a year as four values: year, campaign, result string, and an
 * integer tbd. Every constructor fills the fields through Reset or one of the Set overloads. For
 * saving, ToXML feeds WriteFile; for loading, ReadFile goes through FromXML and then Set, so
 * reading overwrites this instance in place rather than handing back a new one. For display,
 * FillHeader and FillLine build WPF Run elements that share the column layout in FormatLine, and
 * FillLine colours each line by its result. Logit and LogitDetailToString produce a one-line or
 * multi-line dump, built only when the logger level is enabled.
 */
using System;
using System.IO;
using System.Xml.Serialization;

using NLog;
using System.Windows.Documents;
using System.Windows.Media;

using WpfGameLib;

namespace RefitLib
{
    /// <summary>
    /// XmlSerializer writes the public read/write properties (YearValue, CampaignValue,
    /// ResultValue, TbdValue), not the private fields, and it needs the public parameterless
    /// constructor below.
    /// </summary>
    [Serializable]
    public class VictoryProgressItem
    {

        /// <summary>
        /// These strings are matched by exact, case-sensitive equality in IsWarOver and FillLine,
        /// so stored results must use these constants verbatim; IsWarOver treats five of them as
        /// final, and RESULT_VICTORY is not among those five.
        /// </summary>
        public const string RESULT_ARMISTICE = "Favorable Armistice";
        public const string RESULT_HARSH_ARMISTICE = "Harsh Armistice";

        public const string RESULT_INPROGRESS = "In Progress";
        public const string RESULT_VICTORY = "VICTORY";
        public const string RESULT_ADVANTAGE = "Advantage";
        public const string RESULT_WARWIN = "Won the War";

        public const string RESULT_INCONCLUSIVE = "Inconclusive";
        public const string RESULT_DEFEAT = "DEFEAT";
        public const string RESULT_WRECKAGE = "Wreckage";

        /**
         * Represent a Faction's war progress.
         * We track the year the faction's effort ended, 
         * what it was (Victory, Defeat), and a value to be determined.
         */
        public static string CLASS_NAME = (typeof(VictoryProgressItem)).ToString();
        /// <summary>
        /// Shared by every instance and static method here, including the static Tester and
        /// BuildSample helpers.
        /// </summary>
        private static Logger logger = LogManager.GetCurrentClassLogger();
        //
        private Int32 mYear;
        private string mCampaign;
        /// <summary>
        /// Free text; nothing restricts it to the RESULT_ constants, and any other value simply
        /// reads as not over and is drawn in black.
        /// </summary>
        private string mResult;
        private Int32 mTbd;
        //
        public Int32 YearValue
        {
            get { return mYear; }
            set { mYear = value; }
        }
        public string CampaignValue
        {
            get { return mCampaign; }
            set { mCampaign = value; }
        }
        public string ResultValue
        {
            get { return mResult; }
            set { mResult = value; }
        }
        public Int32 TbdValue
        {
            get { return mTbd; }
            set { mTbd = value; }
        }
        //
        //--------------- Implementation -------------------
        //
        public VictoryProgressItem()
        {
            // Starts from the same -1 / "unused" sentinel values that BuildSample returns for an
            // unknown sample number.
            Reset();
        }
        public VictoryProgressItem(
            Int32 aYear,
            string aCampaign,
            string aResult, 
            Int32 aTbd
            )
        {
            Set(
                aYear, aCampaign, aResult,
                aTbd
                );
        }
        public VictoryProgressItem(VictoryProgressItem aItem)
        {
            // Copies field by field; a null aItem throws NullReferenceException inside Set.
            Set(aItem);
        }
        public void Reset()
        {
            // The -1 and "unused" sentinels mark an item that has not been filled yet.
            mYear = (-1);
            mCampaign = "unused";
            mResult = "unused";
            mTbd = (-1);
        }
        public void Set(
            Int32 aYear,
            string aCampaign,
            string aResult, 
            Int32 aTbd
            )
        {
            mYear = aYear;
            mCampaign = aCampaign;
            mResult = aResult;
            mTbd = aTbd;
        }
        public void Set(VictoryProgressItem aFrom)
        {
            // C# allows reading another instance's private fields of the same class; strings are
            // immutable, so sharing their references between the two items is harmless.
            mYear = aFrom.mYear;
            mCampaign = aFrom.mCampaign;
            mResult = aFrom.mResult;
            mTbd = aFrom.mTbd;
        }
        public static string ToStringP(VictoryProgressItem aValue)
        {
            // Lets callers log an item that may be missing without a null check of their own.
            if (aValue == null)
            {
                return "null";
            }

            return aValue.ToString();
        }
        public override string ToString()
        {
            return
                "mYear=" + mYear +
                ", mCampaign='" + mCampaign + "'" +
                ", mResult='" + mResult + "'" +
                ", mTbd=" + mTbd
                ;
        }
        //---------------------
        public void Logit(
            LogLevel aLevel,
            string aIndent,
            string aHeader,
            IdLibrary.LogDocDepth aDepth
            )
        {
            string s = LogitDetailToString(
                aLevel,
                aIndent,
                aHeader,
                aDepth
                );

            logger.Log(aLevel, s);
        }
        /**
         * Return result in the string and stop, if logger is not within aLevel.
         * aDepth==3: 1 liner, only what's in ToString() method by itself
         * aDepth==0: full detailed of everything
         */
        public string LogitDetailToString(
            LogLevel aLevel,
            string aIndent,
            string aHeader,
            IdLibrary.LogDocDepth aDepth
            )
        {
            // Returns an empty string when the level is disabled, so no text is built for a
            // message that would not be written.
            if (!IdLibrary.WithinLoggerLevel(logger, aLevel))
            {
                return "";
            }

            System.Text.StringBuilder s = new System.Text.StringBuilder();
            // ONELINER reuses ToString on one line; every other depth produces the header, two
            // field lines and an end marker, with the depth printed by its enum name.
            if (aDepth == IdLibrary.LogDocDepth.ONELINER)
            {
                s.Append(aIndent + aHeader + " " + ToString());
                return s.ToString();
            }
            else
            {
                s.AppendLine(
                    aIndent + aHeader + " VictoryProgressItem (" +
                    aDepth + "):"
                    );

                s.AppendLine(
                    aIndent + "    " +
                    "mYear=" + mYear + 
                    ", mCampaign='" + mCampaign + "'" +
                    ", mResult='" + mResult + "'"
                    );

                s.AppendLine(aIndent + "    " +
                    "mTbd=" + mTbd
                    );

                s.AppendLine(aIndent + "    End of VictoryProgressItem");
                return s.ToString();
            }
        }
        //------------------
        // The serialized stuff
        /**
         * Return an XML document representing me
         * I.e. just user data (anything) not helper stuff (what helps doing stuff)
         */
        public string ToXML()
        {
            XmlSerializer xs;
            try
            {
                // A new serializer is built on each call; its root element and child elements take
                // the class and property names.
                xs = new XmlSerializer(typeof(VictoryProgressItem));

                using (var sw = new IdLibrary.Utf8StringWriter())
                {
                    xs.Serialize(sw, this);
                    return sw.ToString();
                }

            }
            catch (Exception ex)
            {
                logger.Error("ToXML: Exception '" + ex + "'");
                // Wraps and rethrows after logging, so WriteFile receives the failure and turns it
                // into a false result.
                throw new Exception("ToXML", ex);
            }
        }
        /**
         * Return a new instance with values from xml
         */
        public VictoryProgressItem FromXML(string xml)
        {
            VictoryProgressItem d = null;

            // Null or empty input skips parsing and returns null without an exception; ReadFile
            // then passes that null to Set, which throws, and the catch there reports false.
            if (xml != null && xml.Length > 0)
            {
                try
                {
                    // Builds a separate instance and leaves this one unchanged; the result must be
                    // copied with Set to take effect.
                    XmlSerializer xs = new XmlSerializer(typeof(VictoryProgressItem));
                    using (var stringReader = new StringReader(xml))
                    {
                        d = (VictoryProgressItem)xs.Deserialize(stringReader);
                    }

                }
                catch (Exception ex)
                {
                    logger.Error("FromXML: Got exception '" + ex + "'");
                    throw new Exception("FromXML", ex);
                }
            }
            return d;
        }
        /**
         * Write my xml to fileName
         */
        public bool WriteFile(string fileName)
        {
            try
            {
                // Opening by name creates the file, or replaces the contents of an existing one.
                using (StreamWriter sw = new StreamWriter(fileName))
                {
                    sw.Write(ToXML());
                    sw.Close();
                }
            }
            catch (Exception ex)
            {
                // Failures are logged at Info and reported only through the return value; no
                // exception reaches the caller.
                logger.Info("WriteFile: Got exception '" + ex + "'");
                return false;
            }
            return true;
        }
        /**
         * Read my xml from fileName
         */
        public bool ReadFile(string fileName)
        {
            try
            {
                string sa;
                using (StreamReader sr = new StreamReader(fileName))
                {
                    sa = sr.ReadToEnd();
                    sr.Close();
                }
                // Copies the parsed values into this instance, so a failed read leaves the
                // previous field values untouched.
                VictoryProgressItem d = FromXML(sa);
                Set(d);
            }
            catch (Exception ex)
            {
                logger.Info("ReadFile: Got exception '" + ex + "'");
                return false;
            }
            return true;
        }
        public static bool Tester()
        {
            // Relative name, so the round-trip file lands in the process's current directory and
            // is overwritten on each run.
            string fileName = "testVictoryProgress.xml";

            logger.Info("");
            logger.Info("Tester:1:");
            // Test constructors
            VictoryProgressItem fi, fi2, fi3;
            try
            {
                fi = new VictoryProgressItem();
                // Each stage below returns false at its first failure, so a true result means
                // constructing, logging, writing and reading all completed.
                fi2 = BuildSample(1);
                fi3 = new VictoryProgressItem(fi2);
                // Changing only the copy shows that fi2 keeps year 1, because the copy constructor
                // duplicated the values.
                fi3.YearValue = 2;
            }
            catch (Exception ex)
            {
                logger.Error("Tester: Constructor test got ex: " + ex);
                return false;
            }
            try
            {
                logger.Info("Tester: ToStringP(fi2)=[" + ToStringP(fi2) + "]");
                logger.Info("");

                fi2.Logit(
                    LogLevel.Info,
                    "",
                    "Tester: Logit without indent:", IdLibrary.LogDocDepth.FULL
                    );
                fi3.Logit(
                    LogLevel.Info,
                    "   ",
                    "Tester: Logit with indent:", IdLibrary.LogDocDepth.ONELINER
                    );
            }
            catch (Exception ex)
            {
                logger.Error("Tester: Logit test got ex: " + ex);
                return false;
            }
            try
            {
                logger.Info("");
                if (!fi2.WriteFile(fileName))
                {
                    logger.Info("Tester: WriteFile(" + fileName + ") failed, returning false");
                    return false;
                }
                // fi starts at the -1 / "unused" sentinels, so its logged values after reading
                // show what came back from the file; they are logged, not compared with fi2.
                if (!fi.ReadFile(fileName))
                {
                    logger.Info("Tester: Read " + fileName + " failed, returning false");
                    return false;
                }
                fi.Logit(
                    LogLevel.Info,
                    "",
                    "Tester: Read " + fileName + ":", IdLibrary.LogDocDepth.FULL
                    );
            }
            catch (Exception ex)
            {
                logger.Error("Tester: Read/Write test got ex: " + ex);
                return false;
            }

            logger.Info("Tester: tests completed successfully");
            return true;
        }
        /**
         * Test Utility that returns 1 of 3 instances.
         * aValue=1, 2, 3 returns one of 3 samples
         */
        public static VictoryProgressItem BuildSample(int aValue)
        {
            logger.Info("BuildSample: aValue='" + aValue + "'");
            // Samples 1 to 3 carry the sample number as year and tbd plus "aaa", "bbb" or "ccc" as
            // text; any other number gives the reset-equivalent item.
            if (aValue == 1)
            {
                Int32 yr = 1;
                string campaign = "aaa";
                string result = "aaa";
                Int32 tbd1 = 1;
                var fi = new VictoryProgressItem(
                    yr,	campaign,result,tbd1      
                );
                return fi;
            }
            else if (aValue == 2)
            {
                Int32 yr = 2;
                string campaign = "bbb";
                string result = "bbb";
                Int32 tbd1 = 2;
                var fi = new VictoryProgressItem(
                    yr, campaign, result, tbd1
                );
                return fi;
            }
            else if (aValue == 3)
            {
                Int32 yr = 3;
                string campaign = "ccc";
                string result = "ccc";
                Int32 tbd1 = 3;
                var fi = new VictoryProgressItem(
                    yr, campaign, result, tbd1
                );
                return fi;
            }
            else
            {
                var fi = new VictoryProgressItem(
                    -1,
                    "unused",
                    "unused",
                    -1
                    );
                return fi;
            }
        }
        public bool UpdateSample()
        {
            logger.Info("UpdateSample:1: mYear = 2");
            // Always sets year 2 and reports true.
            mYear = 2;
            return true;
        }
        /**
         * Return true if it means the Faction's war is over, either winning, losing, or 
         * extinct
         */
        public bool IsWarOver()
        {
            // For example, "Won the War" or "Wreckage" returns true, while "VICTORY", "Advantage",
            // "In Progress", "Inconclusive" and "unused" return false.
            return
                ResultValue == RESULT_DEFEAT ||
                ResultValue == RESULT_WRECKAGE ||
                ResultValue == RESULT_WARWIN ||
                ResultValue == RESULT_ARMISTICE ||
                ResultValue == RESULT_HARSH_ARMISTICE;
        }

        /// <summary>
        /// Uses the same FormatLine widths as FillLine so the titles sit over the data columns.
        /// </summary>
        public static Run FillHeader()
        {
            Run r = new Run(
                FormatLine(
                    "YEAR",
                    "CAMPAIGN",
                    "RESULT"
                    ));
            r.Foreground = Brushes.Blue;
            return r;
        }
        public Run FillLine()
        {
            Run r = new Run(
                FormatLine(
                    mYear.ToString(),
                    mCampaign,
                    mResult
                    ));
            // Only VICTORY turns green and only DEFEAT turns red; the other results, including the
            // armistice and war-won strings, stay black.
            if (mResult == RESULT_VICTORY)
            {
                r.Foreground = Brushes.Green;
            }
            else if (mResult == RESULT_DEFEAT)
            {
                r.Foreground = Brushes.Red;
            }
            else
            {
                r.Foreground = Brushes.Black;
            }
            return r;
        }

        private static string FormatLine(
            string aYear,
            string aCampaign,
            string aResult
            )
        {
            // Left-aligns each value in fields of 6, 10 and 20 characters separated by two spaces,
            // e.g. ("12","aaa","VICTORY") gives "12" plus 4 spaces, 2 spaces, "aaa" plus 7 spaces,
            // 2 spaces, then "VICTORY" plus 13 spaces; longer values are not cut and push the
            // later columns right.
            return string.Format("{0,-6}  {1,-10}  {2,-20}", aYear, aCampaign, aResult);
        }

    }
}
