//------ for EDB Uncompress


namespace PrinoVex.Recovery.Edb
{
    /// <summary>
    /// Both fragment structs use the same layout: unsigned 64-bit size, then offset.
    /// </summary>
    internal struct F6659Fragment
    {
        internal ulong ui64FragmentSize;
        internal ulong ui64FragmentOffset;
    }
    internal struct F3701Fragment
    {
        internal ulong ui64FragmentSize;
        internal ulong ui64FragmentOffset;
    }
    //--------Global Structure Declaration

    internal enum FolderTypeDef
    {
      FOLDER_ROOT,      //--Root folder of the mailbox
      FOLDER_GENERIC,   //--Normal folder of the mailbox
      FOLDER_SEARCH     //--SearchFolder of the mailbox
    }
    /// <summary>
    /// It has no access modifier, so this top-level struct is internal by default.
    /// </summary>
    struct ProcessAdvanceScanParams
    {
       public bool IsPublicFolder ;
       public long EdbFileOffset;
       public long EdbFileLength;
       public long StmFileOffset ;
       public long StmFileLength ;
    }
}
