/*
 * Plain data holders used while reading a block-and-B-tree file layout: index and descriptor leaf
 * nodes, generic items tagged with a BlockType, and MessageItem, which gathers a message's header,
 * column descriptions, rows, pages and attachment and recipient tables. None of these types has
 * logic. Every field starts at zero, null or Unknown, and code that parses the file fills them in.
 * FolderExportProperties, in a separate namespace, pairs a folder id with a flag saying whether
 * that folder's items are exported.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Data.OleDb;

namespace PrinoVex.Recovery.EdbExportLib
{
    /// <summary>
    /// Values stored in GenericItem.itemType; Unknown (zero) is what a new item holds until a kind
    /// is assigned.
    /// </summary>
    enum BlockType
    {
        Unknown = 0x0000,
        NormalFolder = 0x0200,
        SearchFolder = 0x0201,
        Message = 0x0202,
        Attachment = 0x0203,
        Recipient = 0x0204,
        XXXMessage = 0x0205
    }

    class BTreeIndexLeafNode
    {
        internal long FileOffset = 0;
        internal long Id = 0;
        internal long Offset = 0;
        internal short Size = 0;
        internal short Unknown = 0;
        internal int AllocTableOffset = 0;
        /// <summary>
        /// The constructor does not create this list, so it is null until a caller assigns one.
        /// </summary>
        internal System.Collections.ArrayList ChildNodes;

        public BTreeIndexLeafNode()
        {

        }

    }

    class GenericItem
    {
        internal long Id = 0;
        internal long FileOffset = 0;
        internal int size = 0;
        internal BlockType itemType = BlockType.Unknown;
        /// <summary>
        /// Like the other ChildNodes fields, this is null until assigned.
        /// </summary>
        internal System.Collections.ArrayList ChildNodes;

        public GenericItem()
        {

        }
    }

    class BTreeDescLeafNode
    {
        internal long FileOffset = 0;
        internal long Id = 0;
        internal long DescID = 0;
        internal long ListID = 0;
        internal int ParentID = 0;
        internal int Unknown2 = 0;

        internal System.Collections.ArrayList ChildNodes;

        public BTreeDescLeafNode()
        {

        }
        
    }
    
    class MessageItem
    {
        /// <summary>
        /// Each field name gives two alternative readings of the same slot; the constructor leaves
        /// rgib null.
        /// </summary>
        internal class _7CHeader_Or_TCINFO
        {
            internal Byte Signature;
            internal Byte ColsCount;
            internal Int16[] rgib;
            internal Int32 b5Offset_Or_HidRowIndex;
            internal Int32 Index2Offset_Or_HnidRows;
            internal Int32 unknown_Or_HidIndex;

            public _7CHeader_Or_TCINFO()
            {

            }
        };

        internal struct PageData
        {
            internal Int16 PageNo;
            internal Int16 PageSize;
            internal Int16 IndexOffset;
            internal Int16 IndexCount;

            /// <summary>
            /// Because this is a reference inside a struct, copies of a PageData share the same
            /// list object.
            /// </summary>
            internal ArrayList IndexArray;
        };

        internal struct _7CCol_Or_TCOLDESC
        {
            internal Int16 RefType;
            internal Int16 ItemType;
            internal Int16 DataOffset;
            internal Byte Size;
            internal Byte CEB;
        };

        internal struct _7CDataElement
        {
            internal Int16 RefType;
            internal Int16 ItemType;
            internal byte[] Data;
        };

        internal struct b5Header
        {
            internal Byte Type;
            internal Byte IdentifierSize;
            internal Byte ValueSize;
            internal Byte Level;
            internal Int32 RefValue;
        };



        internal struct listdata
        {
            internal Int16 ItemNo;
            internal Int16 ItemType;
            internal Int16 RefType;
            internal Int32 RefValue;
            internal Int16 PageNo;
            internal Int64 BeginOffset;
            internal Int32 ItemSize;
            /// <summary>
            /// Typed as Object, so a consumer must cast it back to whatever type was stored.
            /// </summary>
            internal Object Data;
        };
        /// <summary>
        /// Pairs a nested MessageItem with a byte array; this is the value type of
        /// ListDNodesItemsData.
        /// </summary>
        internal struct ListDNodeItem
        {
            internal MessageItem ContDNode;
            internal Byte[] RawData;
        };

        internal int IndexOffset;

        internal int Type = 0;
        internal int RefValue = 0;
        internal long FileOffset = 0;
        internal int Size = 0;

        internal int EncryptionType = 0;
        
        internal int MapRecordNo = 0;
        internal int MapPageNo = 0;

        /// <summary>
        /// This is a class, unlike most nested types here, so the field stays null until a caller
        /// creates an instance.
        /// </summary>
        internal _7CHeader_Or_TCINFO _7CHeader;

        internal ArrayList _7CColumns;

        internal ArrayList _7CRows;

        /// <summary>
        /// This is a struct, so it exists with all fields zero even before anything is read into
        /// it.
        /// </summary>
        internal b5Header b5HeaderObj;

        internal ArrayList ByteArrPages;

        internal ArrayList PDataPages;

        internal ArrayList DataItems;

        internal ArrayList DescIDNodes;

        internal ArrayList SLNodes;

        internal ArrayList SINodes;

        /// <summary>
        /// Both tables, like the attachment object table below, stay null until a caller assigns
        /// them.
        /// </summary>
        internal System.Data.DataTable attachmentTable = null;
        internal System.Data.DataTable recipientTable = null;

        internal System.Data.DataTable attachmentObjectTable = null;
        /// <summary>
        /// Keyed by a long id and null until created, so lookups need a null check first.
        /// </summary>
        internal System.Collections.Generic.Dictionary<long, ListDNodeItem> ListDNodesItemsData = null;

        public MessageItem()
        {

        }

    }

}

namespace PrinoVex
{
    public class FolderExportProperties
    {
        public string FolderId;
        public bool boolExportItems;

        /// <summary>
        /// A new instance has an empty id and exporting off, so it selects no folder and exports
        /// nothing until both fields are set.
        /// </summary>
        public FolderExportProperties()
        {
            FolderId = "";
            boolExportItems = false;

        }
    }
}
