/*
 * Models one technology as a name, a type string and an integer cost. It provides copying, text
 * and log output, and saving to and loading from an XML file. Set is the one path by which the
 * fields change, used by both constructors that take values and by ReadFile. ToXML and FromXML
 * carry all three fields through their public properties, and WriteFile and ReadFile turn failures
 * into false. Tester exercises construction, logging and a write/read round trip using
 * BuildSample. TechToString maps the TECH_ constants to display names.
 */
using WpfGameLib;

namespace RefitLib
{
    [System.Serializable()]
    public class TechItem
    {
        public static string CLASS_NAME = typeof(TechItem).ToString();
        //==============
        //==== Logging Support
        //==============
        //  NLog.LogManager.GetCurrentClassLogger() causes LoggerName = namespace.class = same as this.CLASS_NAME
        private static NLog.Logger logger = NLog.LogManager.GetCurrentClassLogger();

        // Values to use for TECH_NAME
        public const string TECH_AIR = "techair";
        /// <summary>
        /// These exact lowercase strings are the only inputs TechToString recognises.
        /// </summary>
        public const string TECH_STEAM = "techsteam";
        public const string TECH_SUB = "techsub";
        public const string TECH_ZAPPER = "techzapper";

        // Values used for TT_TECH 'Avail' value
        public const int AVAIL_NONE = 0;
        public const int AVAIL_INTRO = 1;
        public const int AVAIL_PROD = 2;

        /// <summary>
        /// After Reset these are "unused", "unused" and -1, the same values BuildSample returns for
        /// an unknown sample number.
        /// </summary>
        private string mName;
        private string mType;
        private int mCost;

        //==============
        //==== Property Support
        //==============
        public string NameValue
        {
            get { return mName; }
            set { mName = value; }
        }

        public string TypeValue
        {
            get { return mType; }
            set { mType = value; }
        }

        public int CostValue
        {
            get { return mCost; }
            set { mCost = value; }
        }

        //---------------
        // Required by XmlSerializer (can't set private(accidently))
        //---------------
        public TechItem()
        { Reset(); }

        /// <summary>
        /// Assigns the three values through Set.
        /// </summary>
        public TechItem( string aName, string aType, int aCost )
        { Set( aName, aType, aCost ); }

        /// <summary>
        /// Copies all three fields; a null aItem throws NullReferenceException inside Set.
        /// </summary>
        public TechItem( TechItem aItem )
        { Set( aItem ); }

        public void Reset()
        {
            mName = "unused" ;
            mType = "unused" ;
            mCost = -1 ;
        }

        public void Set( string aName, string aType, int aCost )
        {
            mName = aName ;
            mType = aType ;
            mCost = aCost ;
        }

        /// <summary>
        /// Reads aFrom's private fields directly. ReadFile relies on this to load a deserialized
        /// item into this instance.
        /// </summary>
        public void Set( TechItem aFrom )
        {
            mName = aFrom.mName ;
            mType = aFrom.mType ;
            mCost = aFrom.mCost ;
        }

        //---------------
        // ToString Methods
        //---------------
        public static string ToStringP( TechItem aValue )
        {
            // Null-safe: gives "null" instead of throwing.
            if( aValue == null )
                return "null" ;
            return aValue.ToString() ;
        }

        public override string ToString()
        {
            // BuildSample(1) gives "mName='aaa', mType='aaa', mCost=1".
            return
            "mName='" + mName +
            "', mType='" + mType + "'" +
            ", mCost=" + mCost;
        }

        //---------------
        // Logit Methods
        //---------------
        public void Logit( NLog.LogLevel aLevel, string aIndent, string aHeader,
                           IdLibrary.LogDocDepth aDepth )
        {
            // Builds the text first and logs it in one call.
            string s = LogitDetailToString( aLevel, aIndent, aHeader, aDepth );
            logger.Log( aLevel, s );
        }

        public string LogitDetailToString( NLog.LogLevel aLevel, string aIndent, string aHeader,
                                           IdLibrary.LogDocDepth aDepth )
        {
            // Logging is NOT configured if Logger is NOT LogLevel.  Save Time
            if( ! IdLibrary.WithinLoggerLevel( logger,aLevel ) )
                return "" ;

            // Create complete logging text, and log it at one time.
            // If log output is a problem, we only lose a line
            System.Text.StringBuilder strBuilder = new System.Text.StringBuilder();

            // ONELINER gives a single line with no newline. Every other depth gives the
            // multi-line block.
            if( aDepth == IdLibrary.LogDocDepth.ONELINER )
            {
                // With indent "   " and header "H", gives "   H mName='aaa', mType='aaa', mCost=1"
                // for sample 1.
                strBuilder.Append( aIndent+aHeader+" "+ToString() );
                return strBuilder.ToString() ;
            }

            // Unlike PlayerList, there is no leading blank line, and the block ends with a newline
            // because the last line uses AppendLine.
            strBuilder.AppendLine( aIndent+aHeader+" TechItem (" + aDepth + "):" );

            strBuilder.AppendLine( aIndent +"    "+
                                   "mName='"+ mName +
                                   "', mType='"+ mType +
                                   "', mCost=" + mCost ) ;

            strBuilder.AppendLine( aIndent+"    End of TechItem" );

            return strBuilder.ToString() ;
        }

        //--------------------
        // XML Serializer Methods - Put in Comment if Class is not-serializable
        //--------------------

        // Disadvantage to using ToXML().
        // 1.We can't see the full class name when debugging unless we print it out - ok, 1st time only.
        public string ToXML()    // make sure you delete bin and re-build
        {
            try
            {
                // Serializes the three public properties. Any failure is logged and rethrown
                // wrapped, with the cause as InnerException.
                System.Xml.Serialization.XmlSerializer xmlSerializer =
                    new System.Xml.Serialization.XmlSerializer( typeof(TechItem) );
                using( System.IO.StringWriter textWriter = new IdLibrary.Utf8StringWriter() )
                {
                    xmlSerializer.Serialize( textWriter, this );
                    return textWriter.ToString();
                }
            }
            catch( System.Exception ex )
            {
                logger.Error( "ToXML: Exception '" + ex + "'" );
                throw new System.Exception( "ToXML", ex );
            }
        }

        /// <summary>
        /// Returns a new TechItem and does not change this one. A null or empty string returns null
        /// without throwing.
        /// </summary>
        public TechItem FromXML( string xml )
        {
            TechItem result = null;

            if( xml != null && xml.Length > 0 )
            {
                try
                {
                    System.Xml.Serialization.XmlSerializer ser =
                        new System.Xml.Serialization.XmlSerializer( typeof(TechItem) );
                    System.IO.StringReader strReader = new System.IO.StringReader( xml );
                    result = (TechItem)ser.Deserialize( strReader );
                    strReader.Dispose();
                }
                catch( System.Exception ex )
                {
                    logger.Error( "FromXML: Got exception '" + ex + "'" );
                    throw new System.Exception( "FromXML", ex );
                }
            }
            return result ;
        }

        public bool WriteFile( string fileName )
        {
            string xml ;

            try
            {
                // The file is created or truncated before ToXML runs, so a serialization failure
                // leaves an empty file and returns false.
                using( System.IO.StreamWriter writer = new System.IO.StreamWriter( fileName ) )
                {
                    xml = ToXML();
                    writer.Write( xml );
                    writer.Close();
                }
            }
            catch( System.Exception ex )
            {
                logger.Info( "WriteFile: Got exception '" + ex + "'" );
                return false ;
            }
            return true ;
        }

        /// <summary>
        /// Overwrites this instance's fields with the loaded values. An empty file makes FromXML
        /// return null and Set throw. That error is caught and logged at Info, and the method
        /// returns false.
        /// </summary>
        public bool ReadFile( string fileName )
        {
            string xml ;
            TechItem loaded ;

            try
            {
                using( System.IO.StreamReader reader = new System.IO.StreamReader( fileName ) )
                {
                    xml = reader.ReadToEnd();
                    reader.Close();
                    loaded = FromXML( xml );
                    Set( loaded ) ;
                }
            }
            catch( System.Exception ex )
            {
                logger.Info( "ReadFile: Got exception '" + ex + "'" );
                return false ;
            }
            return true ;
        }

        // Routines to Test This Class
        public static bool Tester()
        {
            // The relative name resolves against the process's current directory, and each run
            // overwrites the file.
            string fileName = "testTech.xml" ;
            logger.Info( "" );
            logger.Info( "Tester:1:" );

            // Test Constructors
            TechItem to1, to2, to3 ;
            try
            {
                // to1 holds Reset values, to2 is sample 1, and to3 is a copy of to2. Renaming to3
                // checks that the copy does not share state with to2.
                to1 = new TechItem();
                to2 = BuildSample( 1 );
                to3 = new TechItem( to2 );
                to3.NameValue = "bbb" ;
            }
            catch( System.Exception ex )
            {
                logger.Error( "Tester: Constructor test got ex: " + ex );
                return false ;
            }

            // Test text-output methods.
            try
            {
                logger.Info( "Tester: ToStringP(fi2)=[" + ToStringP(to2) + "]" );

                logger.Info( "" );
                // Logs the multi-line FULL form for to2 and the ONELINER form for to3.
                to2.Logit( NLog.LogLevel.Info, "", "Tester: Logit without indent:",
                              IdLibrary.LogDocDepth.FULL );
                to3.Logit( NLog.LogLevel.Info, "   ", "Tester: Logit with indent:",
                              IdLibrary.LogDocDepth.ONELINER );
            }
            catch( System.Exception ex )
            {
                logger.Error( "Tester: Logit test got ex: " + ex );
                return false ;
            }

            // Test XML write/read
            try
            {
                logger.Info( "" );
                // Writes sample 1, then reads it into to1, which started with the Reset values. On
                // success to1 holds "aaa", "aaa", 1.
                if( ! to2.WriteFile( fileName ) )
                {
                    logger.Info( "Tester: WriteFile("+fileName+") failed, returning false" );
                    return false ;
                }

                if( ! to1.ReadFile( fileName ) )
                {
                    logger.Info( "Tester: Read "+fileName+" failed, returning false" );
                    return false ;
                }

                to1.Logit( NLog.LogLevel.Info, "",  "Tester: Read "+fileName+":",
                        IdLibrary.LogDocDepth.FULL ) ;
            }
            catch( System.Exception ex )
            {
                logger.Error( "Tester: Read/Write test got ex: " + ex );
                return false ;
            }

            logger.Info( "Tester: tests completed successfully" );
            return true ;
        } // end of Tester()

    //========================
    // Non-Standard Routines
    //========================

    // This isn't very good.  It is always static.
    // We can make it non-static by not having to pass 'this'
    // so Foo f1,f2 ; f1 = f2.BuildSample(1) looks different
        public static TechItem BuildSample( int aValue )
        {
            // Sample 1 gives "aaa"/"aaa"/1, 2 gives "bbb"/"bbb"/2, and 3 gives "ccc"/"ccc"/3. Any
            // other value gives the Reset values.
            logger.Info( "BuildSample: aValue='" + aValue + "'" );
            TechItem retVal ;

            // Create a default item
            if( aValue == 1 )
            {
                string name = "aaa";
                string type = "aaa";
                int cost = 1;
                retVal = new TechItem(name, type, cost);
            }
            else if( aValue == 2 )
            {
                string  name = "bbb";
                string type = "bbb";
                int cost = 2 ;
                retVal = new TechItem(name, type, cost);
            }
            else if( aValue == 3 )
            {
                string name = "ccc";
                string type = "ccc";
                int cost = 3;
                retVal = new TechItem(name, type, cost);
            }
            else
                retVal = new TechItem( "unused", "unused", -1 );

            return retVal ;
        }

        // Test routine
        public bool UpdateSample()
        {
            // Changes only the name and returns true in every case.
            logger.Info( "UpdateSample:1: mName = bbb" );
            mName = "bbb" ;

            return true ;
        }

        public static string TechToString( string industry )
        {
            // The match is exact and case-sensitive, so "TechAir", or null, falls to "Unknown
            // Technology".
            switch (industry)
            {
                case TECH_STEAM:
                    return "Steamship Technology";
                case TECH_SUB:
                    return "Submarine Technology";
                case TECH_AIR:
                    return "Airship Technology";
                case TECH_ZAPPER:
                    return "Zapper Technology";
                default:
                    return "Unknown Technology";
            }
        }

        public bool IsIntroOrProd()
        {
            return (this.CostValue >= AVAIL_INTRO );    // Also may be AVAIL_PROD
        }
    } // end class TechItem
} // end namespace
