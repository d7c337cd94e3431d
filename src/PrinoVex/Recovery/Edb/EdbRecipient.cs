using System;
using System.Collections;

namespace PrinoVex.Recovery.Edb
{
    /// <summary>
    /// A recipient or the sender of an item: display name and e-mail address.
    /// </summary>
    public class EdbRecipient
    {
        /// <summary>
        /// Display name
        /// </summary>
        public string strName;
        /// <summary>
        /// E-mail address
        /// </summary>
        public string strEmail;

        /// <summary>
        /// Reads the To, CC and BCC recipients from the recipient column value (hex).
        /// The arrays are left as they are when no recipient can be read.
        /// </summary>
        /// <param name="p_strValue">Recipient column value as a hex string</param>
        /// <param name="p_objTo">To recipients</param>
        /// <param name="p_objCC">CC recipients</param>
        /// <param name="p_objBCC">BCC recipients</param>
        internal static void GetRecipients(string p_strValue, ref EdbRecipient[] p_objTo, ref EdbRecipient[] p_objCC, ref EdbRecipient[] p_objBCC)
        {
            // The hex text becomes raw bytes here. ExtractRecipients takes the buffer by
            // reference, so it may replace it.
            byte[] btData = EdbHelper.HexStringToByteArray(p_strValue);
            ArrayList alstTo, alstCC, alstBCC;
            // The three arrays are replaced only when extraction succeeds. On failure the caller's
            // arrays, null or not, stay as passed.
            if (EdbParser.ExtractRecipients(ref btData, out alstTo, out alstCC, out alstBCC))
            {
                // ToArray gives an empty array, not null, for an empty list. It throws
                // InvalidCastException if a list holds anything that is not an EdbRecipient.
                p_objTo = (EdbRecipient[])alstTo.ToArray(typeof(EdbRecipient));
                p_objCC = (EdbRecipient[])alstCC.ToArray(typeof(EdbRecipient));
                p_objBCC = (EdbRecipient[])alstBCC.ToArray(typeof(EdbRecipient));
            }
        }
    }
}
