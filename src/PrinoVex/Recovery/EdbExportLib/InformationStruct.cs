/*
 * Defines data shapes and numeric codes for reading PST-style stores and exporting their items. It
 * has small entry structs for name-to-ID and subnode records, export settings, and enums for
 * property IDs, property value types, node ID types, block markers and B-tree node kinds. No
 * methods are declared, so these types carry no behavior of their own. A second namespace block at
 * the end adds attendee and compressed-RTF header types under PrinoVex.Recovery.Edb. Every enum
 * here assigns explicit values except RgibSize, so reordering members changes nothing in any of
 * the others.
 */
using System;
using System.Security.Principal;
using System.Runtime.InteropServices;
using System.Collections;

namespace PrinoVex.Recovery.EdbExportLib
{
    /// <summary>
    /// In a default instance all four ints are 0 and data is null.
    /// </summary>
    internal struct NameToIDEntry
    {
        internal int iExtended;
        internal int iType;
        internal int iMap;
        internal int iValue;
        internal string data;
    }
    /// <summary>
    /// All fields are long, so a 32-bit or 64-bit value from either FileFormat layout fits without
    /// overflow.
    /// </summary>
    internal struct SubnodeLeafEntry
    {
        internal long FileOffset;
        internal long Id;
        internal long Unknown1;
        internal long DescID;
        internal long ListID;
    }
    /// <summary>
    /// Intermediate-level counterpart that keeps only the offset, ID and descriptor ID; it has no
    /// Unknown1 or ListID, unlike SubnodeLeafEntry.
    /// </summary>
    internal struct SubnodeIntermediateEntry
    {
        internal long FileOffset;
        internal long Id;
        internal long DescID;
    }
    /// <summary>
    /// Both strings are null in a default instance, not empty.
    /// </summary>
    public struct UDefProp
    {
      public string name;  //--Name of register
      public string value;   //--Value of the register      
    }
    /// <summary>
    /// Members are numbered from 1, so default(SaveAs) is 0, which matches no member; a
    /// zero-initialized setting equals none of the named targets.
    /// </summary>
    public enum SaveAs
    {
        PST = 1,
        CSV = 2,
        VCard = 3
    }
    /// <summary>
    /// Every int field defaults to 0 and strTempDirPath defaults to null, so any setting a caller
    /// relies on has to be set explicitly.
    /// </summary>
    public struct AdvSettings
    {
        public int iPSTFormat;
        public int iInstalledOutlookVersion;
        public int iScanType;
        public int iEncryptionType;
        public int iBufferSize;
        public int iSplitSize;
        public string strTempDirPath;
    }

    /// <summary>
    /// Categories are numbered 0 through 13 with no gaps; Invalid is 0, so an unset MailItemType
    /// field reads as Invalid.
    /// </summary>
    public enum MailItemType
    {
        Invalid = 0,
        Contact = 1,
        Appointment = 2,
        DistList = 3,
        Note = 4,
        StickyNote = 5,
        Task = 6,
        MessageManager = 7,
        MicrosoftMigrationStatus = 8,
        RuleOrganizer = 9,
        RuleMessage = 10,
        ExtendedRuleMessage = 11,
        ConfigurationRssRule = 12,
        Journal = 13
    }

    /// <summary>
    /// These are property identifiers. In a MAPI-style property tag the ID occupies the high 16
    /// bits and a ReferenceType the low 16 bits, so EmailSubject (0x37) with TypeString16 (0x1F)
    /// forms 0x0037001F.
    /// </summary>
    internal enum ItemType
    {
        ExtendedAttributeTable = 0x3,
        ImportanceLevel = 0x17,
        IPMContext = 0x1A,
        GlobalDeliveryReport = 0x23,
        Priority = 0x26,
        ReadReceipt = 0x29,
        ReassignmentProhibited = 0x2B,
        OriginalSensitivity = 0x2E,
        ReportTime = 0x32,
        Sensitivity = 0x36,
        EmailSubject = 0x37,
        ClientSubmitTime = 0x39,
        SenderOutlookAddress = 0x3B,
        OutlookRecipientStructure = 0x3F,
        OutlookRecipientStructureName = 0x40,
        SenderStructure = 0x41,
        SenderStructureName = 0x42,
        SecondOutlookRecipientStructure = 0x43,
        SecondOutlookRecipientStructureName = 0x44,
        ReplyToStructure = 0x4F,
        ReplyToStructureName = 0x50,
        OutlookNameRecipient = 0x51,
        SecondOutlookNameRecipient = 0x52,
        MyAddressInTOField = 0x57,
        MyAddressInCCField = 0x58,
        MessageAddressedToMe = 0x59,
        ResponseRequested = 0x63,
        SenderAccessMethod = 0x64,
        SenderAddress = 0x65,
        ConversationTopic = 0x70,
        ConversationIndex = 0x71,
        OriginalDisplayBCC = 0x72,
        OriginalDisplayCC = 0x73,
        OriginalDisplayTO = 0x74,
        RecipientAccessMethod = 0x75,
        RecipientAddress = 0x76,
        SecondRecipientAccessMethod = 0x77,
        SecondRecipientAddress = 0x78,
        EmailHeader = 0x7D,
        NDRReasonCode = 0xC04,
        NDRDiagCode = 0xC05,
        NonReceiptNotificationRequested = 0xC06,
        ReplyRequested = 0xC17,        
        SecondSenderStructure = 0xC19,
        SecondSenderStructureName = 0xC1A,
        SecondSenderName = 0xC1D,
        SecondSenderAccessMethod = 0xC1E,
        SecondSenderAddress = 0xC1F,
        NDRStatusCode = 0xC20,
        DeleteAfterSubmit = 0xE01,
        BCCAddresses = 0xE02,
        CCAddresses = 0xE03,
        SentToAddress = 0xE04,
        Date = 0xE06,
        FlagBits = 0xE07,
        MessageSize = 0xE08,
        SentMailEntryID = 0xE0A,
        CompressedRTFInSync = 0xE1F,
        AttachmentSize = 0xE20,
        BinaryRecordHeader = 0xFF9,
        PlainTextEmailBody = 0x1000,
        ReportText = 0x1001,
        RTFSyncBodyCRC = 0x1006,
        RTFSyncBodyCharacterCount = 0x1007,
        RTFSyncBodyTag = 0x1008,
        RTFCompressedBody = 0x1009,
        RTFwhitespacePrefixCount = 0x1010,
        RTFwhitespaceTailingCount = 0x1011,
        HTMLEmailBody = 0x1013,
        MessageID = 0x1035,
        InReplyToOrParentMessageID = 0x1042,
        ReturnPath = 0x1046,
        FolderNameOrFullName = 0x3001,
        AddressType = 0x3002,
        ContactAddressOrEmailAddress = 0x3003,
        Comment = 0x3004,
        ItemCreationDate = 0x3007,
        ItemModificationDate = 0x3008,
        ValidFolderMask = 0x35DF,
        RefToTopOfPersonalFolder = 0x35E0,
        RefToDefaultOutbox = 0x35E2,
        RefToDeletedItems = 0x35E3,
        RefToSentItems = 0x35E4,
        RefToUserViews = 0x35E5,
        RefToCommonViews = 0x35E6,
        RefToSearchRoot = 0x35E7,
        NoOfItemsInFolder = 0x3602,
        NoOfUnreadItemsInFolder = 0x3603,
        HasSubfolders = 0x360A,
        FolderContentDescription = 0x3613,
        AssociateContentCount = 0x3617,
        BinaryDataAttachment = 0x3701,
        AttachmentFilename = 0x3704,
        AttachmentMethod = 0x3705,
        AttachmentFilenameLong = 0x3707,
        AttachmentPosition = 0x370B,
        AttachmentMIMEEncoding = 0x370E,
        AttachmentMIMESequence = 0x3710,
        ContactAccountName = 0x3A00,
        ContactAlternateRecipient = 0x3A01,
        CallbackTelephone = 0x3A02,
        MessageConversionProhibited = 0x3A03,
        Suffix = 0x3A05,
        FirstName = 0x3A06,
        GovernmentIDNumber = 0x3A07,
        BusinessTelephone = 0x3A08,
        HomeTelephone = 0x3A09,
        Initials = 0x3A0A,
        ContactKeywords = 0x3A0B,
        ContactLanguage = 0x3A0C,
        ContactLocation = 0x3A0D,
        Permission = 0x3A0E,
        MHSCommonName = 0x3A0F,
        OrganizationalID = 0x3A10,
        Surname = 0x3A11,
        EntryId = 0x3A12,
        DisplayName = 0x3A13,
        SearchKey = 0x3A14,
        PostalAddress = 0x3A15,
        CompanyName = 0x3A16,
        JobTitle = 0x3A17,
        Department = 0x3A18,
        OfficeLocation = 0x3A19,
        PrimaryTelephone = 0x3A1A,
        BusinessPhone2 = 0x3A1B,
        MobilePhone = 0x3A1C,
        RadioPhone = 0x3A1D,
        CarPhone = 0x3A1E,
        OtherPhone = 0x3A1F,
        TransmittableDisplayName = 0x3A20,
        PagerPhone = 0x3A21,
        UserCertificate = 0x3A22,
        PrimaryFax = 0x3A23,
        BusinessFax = 0x3A24,
        HomeFax = 0x3A25,
        BusinessCountry = 0x3A26,
        BusinessCity = 0x3A27,
        BusinessState = 0x3A28,
        BusinessStreet = 0x3A29,
        BusinessPostalCode = 0x3A2A,
        BusinessPOBox = 0x3A2B,
        TelexNumber = 0x3A2C,
        ISDNNumber = 0x3A2D,
        AssistantPhone = 0x3A2E,
        HomePhone2 = 0x3A2F,
        AssistantName = 0x3A30,
        CanReceiveRichText = 0x3A40,
        Anniversary = 0x3A41,
        Birthday = 0x3A42,
        Hobbies = 0x3A43,
        MiddleName = 0x3A44,
        Title = 0x3A45,
        Profession = 0x3A46,
        PreferredByName = 0x3A47,
        SpouseName = 0x3A48,
        ComputerNetworkName = 0x3A49,
        CustomerID = 0x3A4A,
        TTY_TDDPhone = 0x3A4B,
        FtpSite = 0x3A4C,
        Gender = 0x3A4D,
        ManagerName = 0x3A4E,
        Nickname = 0x3A4F,
        PersonalHomePage = 0x3A50,
        BusinessHomePage = 0x3A51,
        CompanyMainPhone = 0x3A57,
        childrensNames = 0x3A58,
        HomeCity = 0x3A59,
        HomeCountry = 0x3A5A,
        HomePostalCode = 0x3A5B,
        HomeState = 0x3A5C,
        HomeStreet = 0x3A5D,
        HomePostOfficeBox = 0x3A5E,
        OtherCity = 0x3A5F,
        OtherCountry = 0x3A60,
        OtherPostalCode = 0x3A61,
        OtherState = 0x3A62,
        OtherStreet = 0x3A63,
        OtherPostOfficeBox = 0x3A64,
        PrSendInternetEncoding = 0x3A71,
        InternetCodePage = 0x3FDE,
        MessageCodePage = 0x3FFD,
        /// <summary>
        /// Differs from EntryId (0x3A12) only in letter case; C# treats them as two separate
        /// members with different values.
        /// </summary>
        EntryID = 0x65E3,
        AttachmentID2Value = 0x67F2,
        PasswordChecksum = 0x67FF,
        SecureHTMLBody = 0x6F02,
        SecureTextBody = 0x6F04,
        TopOfFoldersRecID = 0x7C07,
        /// <summary>
        /// From here on, the values lie at or above 0x8000, the MAPI named-property range, which a
        /// store maps to names through its name-to-ID data (see NID_NAME_TO_ID_MAP).
        /// </summary>
        Fullname = 0x8005,
        ContactItemData = 0x8007,
        HomeAddress = 0x801A,
        BusinessAddress = 0x801B,
        OtherAddress = 0x801C,
        WorkStreet = 0x8045,
        WorkCity = 0x8046,
        WorkState = 0x8047,
        WorkPostalCode = 0x8048,
        WorkCountry = 0x8049,
        WorkPostOfficeBox = 0x804A,
        Email1Transport = 0x8082,
        Email1Address = 0x8083,
        Email1Description = 0x8084,
        Email1Record = 0x8085,
        Email2Transport = 0x8092,
        Email2Address = 0x8093,
        Email2Description = 0x8094,
        Email2Record = 0x8095,
        Email3Transport = 0x80A2,
        Email3Address = 0x80A3,
        Email3Description = 0x80A4,
        Email3Record = 0x80A5,
        InternetFree = 0x80D8,
        AppointmentShowsAs = 0x8205,
        AppointmentLocation = 0x8208,
        AppointmentStart = 0x820D,
        AppointmentEnd = 0x820E,
        LabelForAppointment = 0x8214,
        AllDayAppointment = 0x8215,
        AppointmentRecurrence = 0x8216,
        AppointmentIsRecurring = 0x8223,
        AppointmentRecurrencetype = 0x8231,
        AppointmentRecurrencedescription = 0x8232,
        TimeZone = 0x8234,
        RecurrenceStartTime = 0x8235,
        RecurrenceEndTime = 0x8236,
        ReminderMinBeforeAppointmentStart = 0x8501,
        ReminderAlarm = 0x8503,
        /// <summary>
        /// Declared before CommonTimeStart (0x8516) although its value is higher; the order of
        /// members does not matter because every value is explicit.
        /// </summary>
        Contacts = 0x853A,
        CommonTimeStart = 0x8516,
        CommonTimeEnd = 0x8517,
        PlayReminderSoundFilename = 0x851F,
        FollowupString = 0x8530,
        Mileage = 0x8534,
        BillingInformation = 0x8535,
        OutlookVersion = 0x8554,
        AppointmentReminderTime = 0x8560,
        JournalEntryType = 0x8700,
        StartTimestamp = 0x8706,
        EndTimestamp = 0x8708,
        /// <summary>
        /// Has its own value, 0x8712, which is different from JournalEntryType (0x8700).
        /// </summary>
        JournalEntryTypeDuplicate = 0x8712
    }
    /// <summary>
    /// Values are implicit: TCI_4b is 0, TCI_2b is 1, TCI_1b is 2 and TCI_bm is 3. Inserting or
    /// reordering a member shifts every value after it.
    /// </summary>
    internal enum RgibSize
    {
        TCI_4b,
        TCI_2b,
        TCI_1b,
        TCI_bm
    }
    /// <summary>
    /// The low five bits of each value equal a NIDTypes member. For example, 0x21 &amp; 0x1F = 0x1
    /// (NID_TYPE_INTERNAL), 0x692 &amp; 0x1F = 0x12 (NID_TYPE_RECIPIENT_TABLE) and 0x2223 &amp;
    /// 0x1F = 0x3 (NID_TYPE_SEARCH_FOLDER).
    /// </summary>
    internal enum SpecialNIDs
    {
        NID_MESSAGE_STORE = 0x21,
        NID_NAME_TO_ID_MAP = 0x61,
        NID_NORMAL_FOLDER_TEMPLATE = 0xA1,
        NID_SEARCH_FOLDER_TEMPLATE = 0xC1,
        /// <summary>
        /// Folder IDs repeat a pattern: the folder has type 0x2, and its hierarchy, contents and
        /// associated-contents tables keep the same upper bits with types 0xD, 0xE and 0xF. For
        /// example, 0x122, 0x12D, 0x12E and 0x12F all share 0x120; the same holds for 0x8020,
        /// 0x8040 and 0x8060.
        /// </summary>
        NID_ROOT_FOLDER = 0x122,
        NID_ROOT_FOLDER_HIERARCHY_TABLE = 0x12D,
        NID_ROOT_FOLDER_CONTENTS_TABLE = 0x12E,
        NID_ROOT_FOLDER_ASSOC_CONTENTS_TABLE = 0x12F,
        NID_SEARCH_MANAGEMENT_QUEUE = 0x1E1,
        NID_SEARCH_ACTIVITY_LIST = 0x201,
        NID_RESERVED1 = 0x241,
        NID_SEARCH_DOMAIN_OBJECT = 0x261,
        NID_SEARCH_GATHERER_QUEUE = 0x281,
        NID_SEARCH_GATHERER_DESCRIPTOR = 0x2A1,
        NID_RESERVED2 = 0x2E1,
        NID_RESERVED3 = 0x301,
        NID_SEARCH_GATHERER_FOLDER_QUEUE = 0x321,
        /// <summary>
        /// The template IDs share upper bits 0x600, with table types 0xD, 0xE, 0xF and 0x10.
        /// </summary>
        NID_HIERARCHY_TABLE_TEMPLATE = 0x60D,
        NID_CONTENTS_TABLE_TEMPLATE = 0x60E,
        NID_ASSOC_CONTENTS_TABLE_TEMPLATE = 0x60F,
        NID_SEARCH_CONTENTS_TABLE_TEMP = 0x610,
        NID_RECIPIENT_TABLE = 0x692,
        NID_ATTACHMENT_TABLE = 0x671,
        NID_SPAM_SEARCH_FOLDER = 0x2223,
        NID_IPM_SUBTREE_FOLDER = 0x8022,
        NID_IPM_SUBTREE_FOLDER_HIERARCHY_TABLE = 0x802D,
        NID_IPM_SUBTREE_FOLDER_CONTENTS_TABLE = 0x802E,
        NID_IPM_SUBTREE_FOLDER_ASSOC_CONTENTS_TABLE = 0x802F,
        NID_SEARCH_FOLDER = 0x8042,
        NID_SEARCH_FOLDER_HIERARCHY_TABLE = 0x804D,
        NID_SEARCH_FOLDER_CONTENTS_TABLE = 0x804E,
        NID_SEARCH_FOLDER_ASSOC_CONTENTS_TABLE = 0x804F,
        NID_DELETED_ITEMS_FOLDER = 0x8062,
        NID_DELETED_ITEMS_FOLDER_HIERARCHY_TABLE = 0x806D,
        NID_DELETED_ITEMS_FOLDER_CONTENTS_TABLE = 0x806E,
        NID_DELETED_ITEMS_FOLDER_ASSOC_CONTENTS_TABLE = 0x806F,
    }
    /// <summary>
    /// Each TypeArray* value is its scalar counterpart with bit 0x1000 set; for example,
    /// TypeArrayInt32 0x1003 = TypeInt32 0x0003 | 0x1000. So (t &amp; 0x1000) != 0 marks a
    /// multi-valued type, and t &amp; ~0x1000 recovers the element type.
    /// </summary>
    internal enum ReferenceType
    {
        TypeInt16 = 0x0002,
        TypeInt32 = 0x0003,
        TypeFloatSingle = 0x0004,
        TypeFloatDouble = 0x0005,
        TypeInt64 = 0x0006,
        TypeTimeApp = 0x0007,
        TypeInt32Error = 0x000A,
        TypeBool = 0x000B,
        TypeEmbedded = 0x000D,
        TypeUInt64 = 0x0014,
        TypeString8 = 0x001E,
        TypeString16 = 0x001F,
        TypeTimeSys = 0x0040,
        TypeGUID = 0x0048,
        TypeBinary = 0x0102,
        TypeArrayInt16 = 0x1002,
        TypeArrayInt32 = 0x1003,
        TypeArrayFloatSingle = 0x1004,
        TypeArrayFloatDouble = 0x1005,
        TypeArrayInt64 = 0x1006,
        TypeArrayTimeApp = 0x1007,
        TypeArrayInt32Error = 0x100A,
        TypeArrayBool = 0x100B,
        TypeArrayEmbedded = 0x100D,
        TypeArrayUInt64 = 0x1014,
        TypeArrayString8 = 0x101E,
        TypeArrayString16 = 0x101F,
        TypeArrayTimeSys = 0x1040,
        TypeArrayGUID = 0x1048,
        /// <summary>
        /// Masking 0x1000 off this value gives 0x0102 (TypeBinary), so the element-type rule also
        /// holds for the one scalar type above 0xFF.
        /// </summary>
        TypeArrayBinary = 0x1102
    }
    /// <summary>
    /// All codes lie within 0x00 to 0x1F, so each fits the five low bits used in SpecialNIDs; 0x09
    /// has no member, and NID_TYPE_LTP takes the largest five-bit value.
    /// </summary>
    internal enum NIDTypes
    {
        NID_TYPE_HID = 0x00000000,
        NID_TYPE_INTERNAL = 0x00000001,
        NID_TYPE_NORMAL_FOLDER = 0x00000002,
        NID_TYPE_SEARCH_FOLDER = 0x00000003,
        NID_TYPE_NORMAL_MESSAGE = 0x00000004,
        NID_TYPE_ATTACHMENT = 0x00000005,
        NID_TYPE_SEARCH_UPDATE_QUEUE = 0x00000006,
        NID_TYPE_SEARCH_CRITERIA_OBJECT = 0x00000007,
        NID_TYPE_ASSOC_MESSAGE = 0x00000008,
        NID_TYPE_CONTENTS_TABLE_INDEX = 0x0000000A,
        NID_TYPE_RECEIVE_FOLDER_TABLE = 0x0000000B,
        NID_TYPE_OUTGOING_QUEUE_TABLE = 0x0000000C,
        NID_TYPE_HIERARCHY_TABLE = 0x0000000D,
        NID_TYPE_CONTENTS_TABLE = 0x0000000E,
        NID_TYPE_ASSOC_CONTENTS_TABLE = 0x0000000F,
        NID_TYPE_SEARCH_CONTENTS_TABLE = 0x00000010,
        NID_TYPE_ATTACHMENT_TABLE = 0x00000011,
        NID_TYPE_RECIPIENT_TABLE = 0x00000012,
        NID_TYPE_SEARCH_TABLE_INDEX = 0x00000013,
        NID_TYPE_LTP = 0x0000001F,
    }
    /// <summary>
    /// Two groups of codes: PSTFile through WABFile use the small values 1 to 4, while the
    /// *FileType members hold larger 16-bit codes. This is a separate type from
    /// PrinoVex.Gadgets.FileType.
    /// </summary>
    internal enum FileType
    {
        PSTFile = 0x00000001,
        PABFile = 0x00000002,
        OSTFile = 0x00000003,
        WABFile = 0x00000004,
        PSTFileType = 0x4241,
        PABFileType = 0x4D53,
        OSTFileType = 0x4F53
    }
    /// <summary>
    /// Each FormatNN_xx suffix is the member's value in hex; for example, Format64_17 is 0x17,
    /// which is 23. _32BitFormat and _64BitFormat use the separate codes 1 and 2.
    /// </summary>
    internal enum FileFormat
    {
        _32BitFormat =0x00000001,
        _64BitFormat =0x00000002,
        Format32_0e = 0x0000000E,
        Format32_0f = 0x0000000F,
        Format64_15 = 0x00000015,
        Format64_17 = 0x00000017
    }
    /// <summary>
    /// The first seven markers repeat one byte twice, rising from 0x80 in BBTMarker (0x8080) to
    /// 0x86 in DLMarker (0x8686).
    /// </summary>
    internal enum MarkerType
    {
        BBTMarker = 0x8080,
        NBTMarker = 0x8181,
        FMapMarker = 0x8282,
        PMapMarker = 0x8383,
        AMapMarker = 0x8484,
        FPMapMarker = 0x8585,
        DLMarker = 0x8686,
        /// <summary>
        /// The BC and 7C markers come in Nor, Comp and High triples, in the same order as
        /// PstBlockType 0x05 to 0x0a. The two Nor markers share the low byte 0xEC, and the two Comp
        /// markers share 0xFF.
        /// </summary>
        BCNorMarker = 0xBCEC,
        BCCompMarker = 0x93FF,
        BCHighMarker = 0x0010,
        _7CNorMarker = 0x7CEC,
        _7CCompMarker = 0x1CFF,
        _7CHighMarker = 0x0000,
        /// <summary>
        /// XBlock and XXBlock share the low byte 0x01 and differ in the high byte (0x01 vs 0x02);
        /// SLBlock and SIBlock share the low byte 0x02 with high bytes 0x00 and 0x01.
        /// </summary>
        XBlockMarker = 0x0101,
        XXBlockMarker = 0x0201,
        SLBlockMarker = 0x0002,
        SIBlockMarker = 0x0102,
    }
    /// <summary>
    /// Index kinds take odd values (1, 3, 5) and descriptor kinds even ones (2, 4, 6), so value
    /// &amp; 1 separates them. Table is 7, which is odd but not an index kind, so it has to be
    /// excluded before that test.
    /// </summary>
    internal enum BtreeNodeType
    {
        IndexNode = 0x01,
        IndexLeafNode = 0x03,
        IndexBranchNode = 0x05,
        DescNode = 0x02,
        DescLeafNode = 0x04,
        DescBranchNode = 0x06,
        Table = 0x07
    }
    /// <summary>
    /// Contiguous codes run from 0x01 through 0x0e, one per block kind, with no gaps.
    /// </summary>
    internal enum PstBlockType
    {
        BBTType = 0x01,
        NBTType = 0x02,
        PMapType = 0x03,
        AMapType = 0x04,
        BCNorType = 0x05,
        BCCompType = 0x06,
        BCHighType = 0x07,
        _7CNorType = 0x08,
        _7CCompType = 0x09,
        _7CHighType = 0x0a,
        XBlockType = 0x0b,
        XXBlockType = 0x0c,
        SLBlockType = 0x0d,
        SIBlockType = 0x0e
    }
    /// <summary>
    /// Because this is a struct holding an ArrayList reference, every copy shares one Childs list,
    /// so a child added through a copy also appears in the original. Childs is null in a default
    /// instance.
    /// </summary>
    internal struct BTreeIndexNode
    {
        internal long FileOffset;
        internal int Level;
        internal int NodeCRC;
        internal int ItemCount;

        internal ArrayList Childs;

        /// <summary>
        /// The MarshalAs size applies only when the struct is marshaled to or from unmanaged
        /// memory. In managed code Data stays null until an array is assigned, and nothing here
        /// enforces a length of 512.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 512)]
        internal byte[] Data;
    }
    /// <summary>
    /// Has the same fields as BTreeIndexNode but is a distinct type, so a value of one cannot be
    /// assigned to the other without copying field by field; copies share Childs in the same way.
    /// </summary>
    internal struct BtreeDescNode
    {
        internal long FileOffset;
        internal int Level;
        internal int NodeCRC;
        internal int ItemCount;

        internal ArrayList Childs;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 512)]
        internal byte[] Data;
    }

}


namespace PrinoVex.Recovery.Edb
{
    public struct Attendee
    {
        public string Name;
        public string EmailID;
        /// <summary>
        /// This field is a short, not the AttendeeType enum. A public field of the internal enum
        /// type would not compile in this public struct, so values move between the two by cast;
        /// for example, (short)AttendeeType.Optional is 2.
        /// </summary>
        public short AttendeeType;
    }
    /// <summary>
    /// Values are 1 to 3 with nothing at 0, so default(AttendeeType) matches no member.
    /// </summary>
    internal enum AttendeeType
    {
        Required = 0x01,
        Optional = 0x02,
        Resource = 0x03
    }
    /// <summary>
    /// With the default sequential layout the four uint fields span 16 bytes in declaration order.
    /// Reading four consecutive 32-bit values from a buffer therefore fills cbSize, cbRawSize,
    /// dwMagic and dwCRC from offsets 0, 4, 8 and 12.
    /// </summary>
    internal struct lzfuheader
    {
        public uint cbSize;
        public uint cbRawSize;
        public uint dwMagic;
        public uint dwCRC;
    }
}
