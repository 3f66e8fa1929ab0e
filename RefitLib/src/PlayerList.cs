/*
 * Holds an ordered list of players together with the index of the current player and a header
 * string, and copies, finds, prints, logs and saves that state. The list and the index are shared
 * by every member: the finders and GetCurrentItem read them, and Set, Reset and the file readers
 * replace them. Set, the copy constructor and AddItem store copies of PlayerItem objects. ToXML
 * and FromXML turn the whole object to and from XML through its three public value properties.
 * WriteFile and ReadFile wrap those in file I/O and return false instead of throwing.
 */
using System.Collections.Generic;
using WpfGameLib;

namespace RefitLib
{
    [System.Serializable()]
    public class PlayerList
    {
        public static string CLASS_NAME = typeof(PlayerList).ToString();
        //==============
        //==== Logging Support
        //==============
        //  NLog.LogManager.GetCurrentClassLogger() causes LoggerName = namespace.class = same as this.CLASS_NAME
        private static NLog.Logger logger = NLog.LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Order matters: mCurIdx and FindSide refer to positions in this list.
        /// </summary>
        private List<PlayerItem> mTheList ;
        /// <summary>
        /// -1 after Reset means no current player; any value outside 0..Count-1 makes
        /// GetCurrentItem return null and GetCurrentSide return UNKNOWN.
        /// </summary>
        private int mCurIdx ;
        private string mHeader ;

        //==============
        //==== Property Support
        //==============
        public List<PlayerItem> TheListValue
        {
            get { return mTheList; }
            // Stores the caller's list itself, without copying, so later changes made through that
            // reference show up here.
            set { mTheList= value; }
        }
        public int CurIdxValue
        {
            get { return mCurIdx; }
            set { mCurIdx= value; }
        }
        public string HeaderValue
        {
            get { return mHeader; }
            set { mHeader= value; }
        }

        /// <summary>
        /// Kept out of XML so only TheListValue, CurIdxValue and HeaderValue are written. An
        /// out-of-range index gives null on get and is ignored on set; on a two-item list, this[2]
        /// returns null.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public PlayerItem this[ int index ]
        {
            get
            {
                if( index < 0 || index >= mTheList.Count )
                    return null ;
                return mTheList[ index ] ;
            }
            set
            {
                if( index < 0 || index >= mTheList.Count )
                    return ;
                mTheList[ index ] = value ;
            }
        }

        //---------------
        // Required by XmlSerializer (can't set private(accidently))
        //---------------
        public PlayerList()
        { Reset(); }

        /// <summary>
        /// Goes through Set, so the list passed in is not kept; its items are copied into a new
        /// list.
        /// </summary>
        public PlayerList( List<PlayerItem> aTheList, int aCurIdx,
                       string aHeader )
        { Set( aTheList, aCurIdx, aHeader ); }

        /// <summary>
        /// A null aItem throws NullReferenceException inside Set.
        /// </summary>
        public PlayerList( PlayerList aItem )
        { Set( aItem ); }

        /// <summary>
        /// Leaves an empty list with no current player; the parameterless constructor relies on
        /// this so XmlSerializer starts from a known state.
        /// </summary>
        public void Reset()
        {
            mTheList = new List<PlayerItem>();
            mCurIdx  = -1 ;
            mHeader  = "unused" ;
        }

        public void Set( List<PlayerItem> aTheList, int aCurIdx, string aHeader )
        {
            // mTheList is replaced before copying; a null aTheList throws when the foreach starts,
            // leaving an empty list.
            mTheList = new List<PlayerItem>();
            foreach( PlayerItem item in aTheList )
                mTheList.Add( new PlayerItem( item ) );

            mCurIdx  = aCurIdx ;
            mHeader  = aHeader ;
        }

        public void Set( PlayerList aFrom )
        {
            // The copies go into a separate list that is assigned only after the loop, so if a
            // PlayerItem copy throws, mTheList keeps its old contents.
            List<PlayerItem> lst = new List<PlayerItem>();
            foreach( PlayerItem item in aFrom.mTheList )
                lst.Add( new PlayerItem( item ) );
            mTheList = lst;

            mCurIdx  = aFrom.mCurIdx ;
            mHeader  = aFrom.mHeader ;
        }

        //---------------
        // Other Methods
        //---------------
        public void AddItem( PlayerItem item )
        {
            // Stores a copy, so later changes to the argument do not reach the list.
            PlayerItem newItem = new PlayerItem( item );
            mTheList.Add( newItem );
        }

        public int GetCount()
        {
            return mTheList.Count ;
        }

        public PlayerItem GetItem( int idx )
        {
            if( idx < 0 || idx >= mTheList.Count )
                return null ;

            return mTheList[ idx ] ;
        }

        /// <summary>
        /// Later items shift down one place, and mCurIdx is left as it is. With mCurIdx=1, removing
        /// index 0 makes the old item 2 current. On a two-item list, the index then falls past the
        /// end and GetCurrentItem returns null.
        /// </summary>
        public bool RemoveAt( int aIdx )
        {
            if( aIdx < 0 || aIdx >= mTheList.Count )
                return false ;

            mTheList.RemoveAt( aIdx );
            return true ;
        }

        //---------------
        // Enumerators
        //---------------
        public System.Collections.IEnumerator GetEnumerator()
        {
            // Lets foreach run over a PlayerList directly. It yields the stored items, not copies.
            // Adding or removing items during the loop makes List's enumerator throw
            // InvalidOperationException.
            foreach( PlayerItem obj in mTheList )
                yield return obj ;
        }

        //---------------
        // Finders
        //---------------
        public int FindSide( Utility.Side aValue )
        {
            // Returns the index of the first item with a matching side, or -1. On the
            // CreatePlayers list, FindSide(BLACK) returns 1.
            int s ;
            for( s = 0 ; s < mTheList.Count ; ++s )
            {
                if( mTheList[ s ].SideValue == aValue )
                    return s ;
            }

            return -1 ;
        }

        public PlayerItem GetSide( Utility.Side aValue )
        {
            // Same search as FindSide, but it returns the stored item itself, or null when no side
            // matches.
            foreach( PlayerItem item in mTheList )
            {
                if( item.SideValue == aValue )
                    return item ;
            }

            return null ;
        }

        public PlayerItem GetCurrentItem()
        {
            // Uses the same range check as GetCurrentSide, so the two agree on when there is no
            // current player.
            if( mCurIdx < 0 || mCurIdx >= mTheList.Count )
                return null ;
            return mTheList[ mCurIdx ] ;
        }

        //---------------
        // ToString Methods
        //---------------
        public static string ToStringP( PlayerList aValue )
        {
            if( aValue == null )
                return "null" ;
            return aValue.ToString() ;
        }

        public override string ToString()
        {
            // Shows only the item count. The CreatePlayers list gives "mTheList= (Cnt=2),
            // mCurIdx=-1, mHeader='unused'".
            return
            "mTheList= " + ((mTheList==null) ? "null" : "(Cnt="+mTheList.Count+")" ) +
            ", mCurIdx=" + mCurIdx +
            ", mHeader='" + mHeader + "'" ;
        }

        //---------------
        // Logit Methods
        //---------------
        public void Logit( NLog.LogLevel aLevel, string aIndent, string aHeader,
                           IdLibrary.LogDocDepth aDepth )
        {
            // Builds the whole text first and sends it as one log entry.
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

            // ONELINER gives a single line with no trailing newline and lists no items.
            if( aDepth == IdLibrary.LogDocDepth.ONELINER )
            {
                // With an empty indent and header "P", the CreatePlayers list gives "P PlayerList.
                // CurIdx=-1, item count=2:".
                strBuilder.Append( aIndent + aHeader + " PlayerList. CurIdx=" +
                                   +mCurIdx +
                                   ", item count=" +
                                   mTheList.Count + ":" );
                return strBuilder.ToString() ;
            }

            // The leading newline puts the block's first line at the start of a log line, not
            // after the logger's prefix.
            strBuilder.AppendLine();
            strBuilder.AppendLine( aIndent + aHeader + " PlayerList. CurIdx="+
                                   mCurIdx +
                                   ", item count="+
                                   mTheList.Count +
                                   " (" + aDepth + "):" );

            int i ;
            for( i = 0 ; i < mTheList.Count ; ++i )
            {
                string strItem ;
                // Each item is logged one level shallower than the list: DETAIL becomes
                // SUMMARY, which becomes ONELINER. FULL is passed on
                // unchanged.
                switch( aDepth )
                {
                    case IdLibrary.LogDocDepth.FULL :
                        // Each item is indented four more spaces and labelled with its index, such
                        // as "[0]:".
                        strItem = mTheList[i].LogitDetailToString( aLevel, aIndent+"    ", "["+i+"]:",
                                                                   aDepth );
                        break ;

                    case IdLibrary.LogDocDepth.SUMMARY :
                        strItem = mTheList[i].LogitDetailToString( aLevel, aIndent+"    ", "["+i+"]:",
                                                                   IdLibrary.LogDocDepth.ONELINER );
                        break ;

                    case IdLibrary.LogDocDepth.DETAIL :
                        strItem = mTheList[i].LogitDetailToString( aLevel, aIndent+"    ", "["+i+"]:",
                                                                   IdLibrary.LogDocDepth.SUMMARY );
                        break ;

                    // ONELINER has already returned above, so this branch only catches depth
                    // values not named here.
                    default :
                    case IdLibrary.LogDocDepth.ONELINER :
                        strItem = "unknown" ;
                        break ;
                }
                // Uses AppendLine, so an item that returns "" still leaves an empty line.
                strBuilder.AppendLine( strItem );
            }

            // The header is written after the items, with eight spaces of extra indent.
            strBuilder.AppendLine( aIndent+"        mHeader='"+mHeader+"'" );

            // Append, not AppendLine, so the block ends without a trailing newline.
            strBuilder.Append( aIndent+"    End of PlayerList" );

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
                // XmlSerializer writes the public read/write properties. Any failure is logged and
                // rethrown wrapped in a new Exception, with the cause as InnerException.
                System.Xml.Serialization.XmlSerializer xmlSerializer =
                    new System.Xml.Serialization.XmlSerializer( typeof(PlayerList) );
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
        /// Does not read or change this object; it returns a new PlayerList. A null or empty string
        /// returns null without throwing.
        /// </summary>
        public PlayerList FromXML( string xml )
        {
            PlayerList result = null;

            if( xml != null && xml.Length > 0 )
            {
                try
                {
                    System.Xml.Serialization.XmlSerializer ser =
                        new System.Xml.Serialization.XmlSerializer
                            ( typeof(PlayerList) );
                    result = (PlayerList)ser.Deserialize( new System.IO.StringReader( xml ) );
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
                // The file is created or truncated before ToXML runs. If serialization throws, the
                // file is left empty and the method returns false.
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
        /// Loads into this object through Set, so the instance is updated in place. An empty file
        /// makes FromXML return null and Set throw. That exception, like any I/O or XML error, is
        /// logged at Info and turned into false. This object is unchanged if the failure happens
        /// before Set.
        /// </summary>
        public bool ReadFile( string fileName )
        {
            string xml ;
            PlayerList loaded ;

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

        //========================
        // Non-Standard Routines
        //========================
        public static PlayerList CreatePlayers()
        {
            // Two players, WHITE at index 0 and BLACK at index 1, each with an empty
            // CommodityList. mCurIdx stays -1, so GetCurrentSide returns UNKNOWN until CurIdxValue
            // is set.
            PlayerList list = new PlayerList() ;

            list.AddItem( new PlayerItem( Utility.Side.WHITE, "Player 1",
                                           new CommodityList() ) );
            list.AddItem( new PlayerItem( Utility.Side.BLACK, "Player 2",
                                           new CommodityList() ) );
            return list ;
        }

        public Utility.Side GetCurrentSide()
        {
            // Checks the range itself so that GetCurrentItem cannot return null here before
            // .SideValue is read.
            if( mCurIdx < 0 || mCurIdx >= mTheList.Count )
                return Utility.Side.UNKNOWN ;

            return GetCurrentItem().SideValue ;
        }
    } //end class PlayerList
} //end namespace
