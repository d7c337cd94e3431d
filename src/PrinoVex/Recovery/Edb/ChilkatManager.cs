/*
 * Builds one EML file from one recovered EdbMessage using the Chilkat Email class. CreateEml
 * copies the subject, sent date and flag header, and derives an X-Priority header from Importance.
 * It then sets a single body source, adds the attachments and the To, CC and BCC recipients, sets
 * the sender and saves the message to the given path. Any exception is logged through the shared
 * EdbEngine logger and becomes a false result, so callers only ever see success or failure.
 */
using System;
using System.Text;
using Chilkat;

namespace PrinoVex.Recovery.Edb
{
    /// <summary>
    /// The class handles the functionalities for EML creation
    /// </summary>
    class ChilkatManager
    {
        #region "Public Functions"
        /// <summary>
        /// Creates an instance of Chilkat Email class 
        /// and assigns all the components from the EdbMessage to the Email class instance.
        /// </summary>
        /// <param name="p_strEmlPath"></param>
        /// <param name="p_objMessage"></param>
        /// <returns></returns>
        internal static bool CreateEml(string p_strEmlPath, EdbMessage p_objMessage)
        {

            // Stays false unless SaveEml is reached, so every exception path reports failure.
            bool bRetVal = false;
            Email eml = null;

            try
            {

                eml = new Email();
                // Verbose logging is switched on for this Email instance.
                eml.VerboseLogging = true;
                eml.Subject = p_objMessage.strSubject;
                eml.EmailDate = p_objMessage.SentOn;
                eml.AddHeaderField("FlagRequest", p_objMessage.FlagRequest);
                // Importance 0, 1 and 2 map to X-Priority 5, 3 and 1, which are lowest, normal and
                // highest in the usual header convention. Any other Importance value adds no
                // X-Priority header at all.
                switch (p_objMessage.Importance)
                {
                    case 0:
                        eml.AddHeaderField("X-Priority", "5");
                        break;
                    case 1:
                        eml.AddHeaderField("X-Priority", "3");
                        break;
                    case 2:
                        eml.AddHeaderField("X-Priority", "1");
                        break;
                }

                // Body sources are tried in a fixed order and only the first usable one is set:
                // the string body, then the raw byte body, then the RTF string. With none of them,
                // the message is saved without a body. The chosen text is also written to the
                // debug log.
                if (p_objMessage.m_strMessageBody != "" && p_objMessage.m_strMessageBody != null)
                {
                    EdbEngine.m_objLogFile.Debug("Case 1");
                    EdbEngine.m_objLogFile.Debug(p_objMessage.m_strMessageBody);
                    eml.Body = p_objMessage.m_strMessageBody;
                }
                else if (p_objMessage.m_btMessageBody != null)
                {
                    EdbEngine.m_objLogFile.Debug("Case 2");
                    // The bytes are first set as an ASCII-decoded HTML body only so that the
                    // charset Chilkat reports afterward can be read. That temporary body is
                    // cleared, and the raw bytes are then set again under the reported charset, or
                    // under utf-8 when none is reported.
                    ASCIIEncoding objASCII = new ASCIIEncoding();
                    eml.SetHtmlBody(objASCII.GetString(p_objMessage.m_btMessageBody));
                    string strCharSet = eml.Charset;
                    eml.SetHtmlBody("");
                    if (strCharSet == "" || strCharSet == null)
                    {
                        eml.SetMbHtmlBody("utf-8", p_objMessage.m_btMessageBody);
                    }
                    else
                    {
                        eml.SetMbHtmlBody(strCharSet, p_objMessage.m_btMessageBody);
                    }
                }
                else if (p_objMessage.RTFBody != null && p_objMessage.RTFBody != "")
                {
                    EdbEngine.m_objLogFile.Debug("Case 3");
                    EdbEngine.m_objLogFile.Debug(p_objMessage.RTFBody);
                    eml.Body = p_objMessage.RTFBody;
                    }


                // Each entry is cast to EdbAttachment, so an entry of any other type throws and
                // ends the whole conversion through the catch below. Null entries and entries
                // whose file name is the empty string are skipped.
                if (p_objMessage.objAttachment != null)
                {
                    foreach (object obj in p_objMessage.objAttachment)
                    {
                        EdbAttachment objAttach = (EdbAttachment)obj;
                        if (objAttach != null)
                        {
                            if (objAttach.m_strAttachmentFileName != "")
                            {
                                eml.AddDataAttachment(objAttach.m_strAttachmentFileName, objAttach.m_btAttachmentData);
                            }
                        }
                    }
                }
                if (p_objMessage.To != null)
                {
                    for (int intIndex = 0; intIndex < p_objMessage.To.Length; intIndex++)
                    {
                        EdbRecipient objRecipient = p_objMessage.To[intIndex];
                        // A recipient with no address gets its display name used as the address as
                        // well, so the recipient is still added. The CC and BCC loops below follow
                        // the same rule.
                        if (objRecipient.strEmail == null || objRecipient.strEmail == "")
                        {

                            eml.AddTo(objRecipient.strName, objRecipient.strName);
                        }
                        else
                        {
                            eml.AddTo(objRecipient.strName, objRecipient.strEmail);
                        }
                    }
                }
                if (p_objMessage.CC != null)
                {
                    for (int intIndex = 0; intIndex < p_objMessage.CC.Length; intIndex++)
                    {
                        EdbRecipient objRecipient = p_objMessage.CC[intIndex];
                        if (objRecipient.strEmail == null || objRecipient.strEmail == "")
                        {

                            eml.AddCC(objRecipient.strName, objRecipient.strName);
                        }
                        else
                        {
                            eml.AddCC(objRecipient.strName, objRecipient.strEmail);
                        }
                    }
                }
                if (p_objMessage.BCC != null)
                {
                    for (int intIndex = 0; intIndex < p_objMessage.BCC.Length; intIndex++)
                    {
                        EdbRecipient objRecipient = p_objMessage.BCC[intIndex];
                        if (objRecipient.strEmail == null || objRecipient.strEmail == "")
                        {

                            eml.AddBcc(objRecipient.strName, objRecipient.strName);
                        }
                        else
                        {
                            eml.AddBcc(objRecipient.strName, objRecipient.strEmail);
                        }
                    }
                }
                // Without an address, the From field is just the name. Otherwise it becomes the
                // quoted name followed by the address in angle brackets; for example, name N and
                // address A give "N" <A>.
                if (p_objMessage.From != null)
                {
                    if (p_objMessage.From.strEmail == null || p_objMessage.From.strEmail == "")
                        eml.From = p_objMessage.From.strName;
                    else
                        eml.From = "\"" + p_objMessage.From.strName + "\" <" + p_objMessage.From.strEmail + ">";
                }
                // The result of SaveEml becomes the method's result, so false also covers Chilkat
                // failing to write the file.
                bRetVal = eml.SaveEml(p_strEmlPath);
            }
            catch (Exception genExc)
            {
                // Only the message and the stack trace are logged; the exception itself never
                // reaches the caller.
                EdbEngine.m_objLogFile.Debug(genExc.Message);
                EdbEngine.m_objLogFile.Debug(genExc.StackTrace);

            }

            return bRetVal;
        }
        #endregion
    }
}
