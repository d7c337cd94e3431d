using System;
//------ for report and ports
using System.Windows.Forms;

namespace PrinoVex.Recovery.Edb
{
    //--------Global Enum Declaration
    internal enum enmMessageRecoveryStatus
    {
        UNINTIALIZED,
        INITIALIZING,
        COMPLETE,
    }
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
        //--- 

        
    }
    //--------Global Enum Declaration
    
}
