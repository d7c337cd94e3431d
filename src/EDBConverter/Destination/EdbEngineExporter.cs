namespace PrinoVex.Recovery.EdbExportLib
{
    public partial class EdbEngineExporter
    {
        #region Event Declaration for event ExportCountUpdate

        /// <summary>
        /// Event occures when count for each categories get updated during export.
        /// </summary>
        /// <param name="sender">object</param>
        /// <param name="e">UpdateCountEventArgs</param>
        public delegate void UpdateCountEventHandler(object sender, UpdateCountEventArgs e);

        /// <summary>
        /// Event occurs when count updated during export.
        /// </summary>
        public event UpdateCountEventHandler CountUpdated;

        #endregion

        #region Event Declaration for event DestinationFull

        /// <summary>
        /// Event occures when destination is full.
        /// </summary>
        public delegate void DestinationFullEventHandler();

        /// <summary>
        /// Event declared for event if Destination PST is Full.
        /// </summary>
        public event DestinationFullEventHandler DestinationFull;

        #endregion

        #region Public Members

        /// <summary>
        /// Log4net logger.
        /// </summary>
        internal static log4net.ILog m_objLogFile = log4net.LogManager.GetLogger("EDB Engine Exporter");

        #endregion

    }
}
