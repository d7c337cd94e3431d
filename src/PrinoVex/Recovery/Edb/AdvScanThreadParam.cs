using System.IO;
using System.Threading;


namespace PrinoVex.Recovery.Edb
{
    /// <summary>
    /// Parameter structure for the thread values that needs to be passed.
    /// </summary>
    public class AdvScanThreadParam
    {
        #region members
        /// <summary>
        /// Fields are public as well, so the read-only properties below do not stop them being
        /// reassigned.
        /// </summary>
        public long m_lngStartOffset;
        public long m_lngEndOffset;
        public System.IO.FileStream m_fileStream;
        public System.Threading.ManualResetEvent m_objDoneEvent;

        #endregion

        #region Properties
        /// <summary>
        /// Starting offset to be used to scan
        /// </summary>
        public long StartOffset
        {
            get { return m_lngStartOffset; }
        }
        /// <summary>
        /// Ending offset to be used to scan
        /// </summary>
        public long EndOffset
        {
            get { return m_lngEndOffset; }
        }
        /// <summary>
        /// File stream to read data
        /// </summary>
        public System.IO.FileStream FileStream
        {
            get { return m_fileStream; }
        }
        /// <summary> 
        /// Thread done Event
        /// </summary>
        public System.Threading.ManualResetEvent DoneEvent
        {
            get { return m_objDoneEvent; }
        }
        #endregion

        #region Constructor
        /// <summary>
        /// Default constructor
        /// </summary>
        /// <param name="p_lngStartOffset">long - Starting offset to be used to scan</param>
        /// <param name="p_lngEndOffset">long - Ending offset to be used to scan</param>
        /// <param name="p_fileStream">File file stream to read data</param>
        /// <param name="p_objDoneEvent">ManualResetEvent - Thread done Event</param>
        public AdvScanThreadParam(long p_lngStartOffset, long p_lngEndOffset, System.IO.FileStream p_fileStream, ManualResetEvent p_objDoneEvent)
        {

            // Values are stored as given, with no check that StartOffset <= EndOffset. This class
            // never closes the stream or the event.
            m_lngStartOffset = p_lngStartOffset;
            m_lngEndOffset = p_lngEndOffset;
            m_fileStream = p_fileStream;
            m_objDoneEvent = p_objDoneEvent;
        }
        #endregion
    }
}
