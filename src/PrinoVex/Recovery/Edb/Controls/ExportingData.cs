namespace PrinoVex.Recovery.EDB.Controls
{
    /// <summary>
    /// The export view of the brands other than PRINOVEX (ExportView picks it by BrandName); it exports as
    /// ExportProgress does.
    /// </summary>
    public class ExportingData : ExportProgress
    {
        public ExportingData(string p_strDestination, bool p_blIsPublicStore)
            : base(p_strDestination, p_blIsPublicStore)
        {
            // This runs after the base constructor, so the Name set here replaces any name the
            // base gave the control.
            this.Name = "ExportingData";
        }
    }
}
