using System;
//------ for report and ports
using System.Windows.Forms;

namespace PrinoVex.Recovery.Edb
{
    //--------Global Enum Declaration
    internal enum enmMessageRecoveryStatus
    {
        UNINITIALIZED,
        INITIALIZING,
        COMPLETE,
    }
    /// <summary>
    /// Values are page sizes in bytes, compared with EdbFileHeader.m_intPageSize. The 16K and 32K
    /// sizes share one page tag and record layout; 4K and 8K share the other.
    /// </summary>
    enum PageSize
    {
        EXCHANGE2003  = 4096,
        EXCHANGE2007  = 8192,
        EXCHANGE2010_16K = 16384,
        EXCHANGE2010_32K = 32768,
    }
    internal enum enmMessageRecoveryAs
    {
        RECOVER_AS_EML,
        RECOVER_AS_EDB_MESSAGE_OBJ
    }
    public struct SearchCriteria
    {
        public Int16[] i16charsTosearch;
        public bool[] bsearchDir;
        public bool[] bIsUnicodeChar;
        public bool[] bResetPos;
        public Int64[] lPosfound;
    } 

    /// <summary>
    /// Based on uint because every value has the top bit set and would not fit in int. The values
    /// are not contiguous.
    /// </summary>
    enum EdbErrorCodes:uint
    {
        FILE_COULD_NOT_OPEN = 0xE0000001,
        COPY_OF_HEAD_NOT_FOUND = 0xE0000002,
        ERROR_READING_FILE_HEAD = 0xE0000003,  
        INVALID_KEYSIZE_IN_REC = 0xE0000004,
        BRANCH_RECORD_READ_ERROR = 0xE0000005,  
        ERROR_READING_COMMON_PAGE = 0xE0000006,
        ERROR_COMPARING_KEYS = 0xE0000007,       
        TABLE_NOT_FOUND = 0xE0000008,       
        SEARCH_KEY_RECORD_NOT_FOUND = 0xE0000009,       
        UNKNOWN_FORMAT = 0xE000000A,

        MAILBOX_TABLE_NOT_FOUND = 0xE0000033,

        //--- For public recovery
        FOLDER_TABLE_NOT_FOUND = 0xE0000065,
        FOLDER_ID_NOT_FOUND = 0xE0000066,
        PARENT_FOLDER_ID_NOT_FOUND = 0xE0000067,
        FOLDER_ID_SIZE_NOT_16 = 0xE0000068,
        FOLDER_VIEW_TABLE_NOT_FOUND = 0xE0000069,
        MESSAGE_TABLE_NOT_FOUND = 0xE0000097,
        EDB_E_NOT_FOUND = 0xE000000B,
        JET_errRecordNotFound = 0xE000000C,
        //--- 

        
    }
    //--------Global Enum Declaration
    /// <summary>
    /// ESE page flags (EdbPage.Header.Flags)
    /// </summary>
    enum EdbPageFlgs
    {
        /// <summary>
        /// Bit flags: one page header may carry several at once, so test them with a mask.
        /// </summary>
        Root = 0x0001,
        Leaf = 0x0002,
        SpaceTree = 0x0020,
        LongValue = 0x0080,
        New = 0x2000,
    }

    /// <summary>
    /// ESE page tag flags: a common key prefix size precedes the key size
    /// </summary>
    enum EdbTagFlags
    {
        /// <summary>
        /// Compared with the 3-bit tag flag value. On 4K and 8K pages that value comes from the
        /// page tag; on 16K and 32K pages it comes from the top bits of the record's first word.
        /// </summary>
        CommonKeyPrefix = 0x4,
    }

    /// <summary>
    /// Error codes of the folder and item reading
    /// </summary>
    static class EdbError
    {
        /// <summary>
        /// The same codes as uint constants, so they compare with EdbException error codes without
        /// a cast.
        /// </summary>
        internal const uint MAIL_BOX_NOT_FOUND = (uint)EdbErrorCodes.MAILBOX_TABLE_NOT_FOUND;
        internal const uint FOLDER_ID_NOT_FOUND = (uint)EdbErrorCodes.FOLDER_ID_NOT_FOUND;
        internal const uint FOLDER_ID_INVALID = (uint)EdbErrorCodes.FOLDER_ID_SIZE_NOT_16;
        internal const uint FOLDER_VIEW_TABLE_NOT_FOUND = (uint)EdbErrorCodes.FOLDER_VIEW_TABLE_NOT_FOUND;
    }

    /// <summary>
    /// Recurrence types of an appointment (PidLidRecurrenceType); ONEPARTONLY for a single occurrence
    /// </summary>
    enum EnumRecurrences
    {
        /// <summary>
        /// -1 keeps a single occurrence apart from every stored recurrence type 1 to 4.
        /// </summary>
        ONEPARTONLY = -1,
        DAILY = 1,
        WEEKLY = 2,
        MONTHLY = 3,
        YEARLY = 4,
    }

    /// <summary>
    /// Message importance (PR_IMPORTANCE)
    /// </summary>
    enum EnumMsgImportance
    {
        IMPORTANCE_LOW = 0,
        IMPORTANCE_NORMAL = 1,
        IMPORTANCE_HIGH = 2,
    }

    
}
