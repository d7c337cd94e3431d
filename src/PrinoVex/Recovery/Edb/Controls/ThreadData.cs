namespace PrinoVex.Recovery.EDB.Controls
{
    /// <summary>
    /// Class to manage the contents for parsing threads definition.
    /// </summary>
    class ThreadData
    {
        /// <summary>
        /// EDB file path
        /// </summary>
        internal string EdbPath;

        /// <summary>
        /// STM file path
        /// </summary>
        internal string StmPath;

        /// <summary>
        /// Number of scan threads
        /// </summary>
        internal int ScanThreadCount;
        /// <summary>
        /// Advance scan flag; no constructor sets it, so it stays false until assigned.
        /// </summary>
        internal bool IsAdvanceScan;
    }
}
