/*
 * Abstract contract for converting an EML file path into a Redemption RDOMail, and an EdbContact
 * into an RDOContactItem, each returning a bool.
 */
using PrinoVex.Recovery.Edb;
using System.Xml.Serialization;

namespace PrinoVex.Recovery.EdbExportLib
{
    public abstract class EdbExporterManager
    {
        public abstract bool EmailItemToRDOMail(string p_strEmlPath, ref global::Redemption.RDOMail p_RDOMailObj);
        public abstract bool ContactItemToRDOCont(EdbContact p_ContactItemObj, ref global::Redemption.RDOContactItem rdoContObj);
    }
}
