/*
 * Copies items recovered from an EDB store (mail messages, contacts, appointments, notes, journal
 * entries and tasks) onto Redemption RDO items that the caller has already created. There is one
 * static converter per item kind. Each takes the source item and an existing RDO item by
 * reference, copies fields one at a time, and returns true once its outer try block completes.
 * Most single assignments sit in their own try/catch, so a failing field is logged or ignored
 * while the rest are still copied. Attachments are either added directly from byte arrays or
 * written to a temp folder under the current directory, added by path and then deleted;
 * GetTempAttachmentPath keeps those paths inside that folder. The converters call Save only on
 * attachments, never on the item passed in, and report failures through the shared
 * EdbEngineExporter.m_objLogFile logger.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using Redemption;
using PrinoVex.Recovery.Edb;

namespace PrinoVex.Recovery.EdbExportLib
{
    /// <summary>
    /// Maps EDB items into RDO items.
    /// </summary>
    class EdbRdoMapper
    {
        /// <summary>
        /// Pulls the charset value out of HTML or header text. It finds the first "charset="
        /// (ignoring case), then ends the value at the first double quote after it, else the first
        /// semicolon, else the first space. For content="text/html; charset=iso-8859-1" the closing
        /// quote ends the value, giving iso-8859-1. The search for the end starts one character
        /// past the value's start. So a quoted value such as charset="utf-8" comes back as the text
        /// from the opening quote up to the closing quote, opening quote included. Returns "" for
        /// null input, no marker, no terminator, or any exception.
        /// </summary>
        internal static string getCharSet(string p_strHtmlBody)
        {
            // Stays empty unless a non-empty value is cut out; callers such as EdbTaskToRDOTask
            // treat "" as "no charset found".
            string strCharSet = "";

            string strCharSetWithValue = "charset=";//charset=
            try
            {
                if (p_strHtmlBody != null)
                {
                    // Case-insensitive ordinal search, so "Charset=" and "CHARSET=" are found too;
                    // only the first occurrence in the text is used.
                    int iIndex = p_strHtmlBody.IndexOf(strCharSetWithValue, StringComparison.OrdinalIgnoreCase);
                    int iIndxEnd = -1;
                    int iCharSetLength = 0;
                    if (iIndex != -1)
                    {
                        // Moves the index past the eight-character marker, so iIndex now points at
                        // the first character of the value itself.
                        iIndex = iIndex + strCharSetWithValue.Length;
                        // A double quote is preferred as the terminator; the search starts one
                        // past the value start, so a quote right after "=" is not taken as the
                        // end.
                        iIndxEnd = p_strHtmlBody.IndexOf("\"", iIndex + 1);
                        if (iIndxEnd == -1)
                        {
                            // The semicolon is tried only when no double quote exists anywhere
                            // after the value, for example in a bare header like "text/plain;
                            // charset=utf-8; format=flowed".
                            iIndxEnd = p_strHtmlBody.IndexOf(";", iIndex + 1);
                        }

                        if (iIndxEnd == -1)
                        {
                            // The space is the last fallback; if none of the three terminators
                            // follows, iIndxEnd stays -1 and the result is empty even though a
                            // marker was found.
                            iIndxEnd = p_strHtmlBody.IndexOf(" ", iIndex + 1);
                        }
                        // Length is set only when a terminator lies after the value start;
                        // otherwise iCharSetLength stays 0 and the Substring below is skipped.
                        if (iIndxEnd != -1 && iIndxEnd > iIndex)
                        {
                            iCharSetLength = iIndxEnd - iIndex;
                        }
                        if (iCharSetLength > 0)
                        {
                            strCharSet = p_strHtmlBody.Substring(iIndex, iCharSetLength);
                        }
                    }
                }
            }
            catch (Exception excp)
            {
                // Errors are logged at Fatal level but not rethrown; the method still returns
                // whatever strCharSet held, normally "".
                EdbEngineExporter.m_objLogFile.Fatal(excp.Message);
                EdbEngineExporter.m_objLogFile.Fatal(excp.StackTrace);
            }
            return strCharSet;
        }

        /// <summary>
        /// Builds the full path for writing p_strFileName into p_strTempFolder. It throws
        /// IOException when the resolved path lies outside that folder, for example for a name with
        /// "..\" segments or an absolute path, which Path.Combine returns unchanged. A null name
        /// makes Path.Combine throw ArgumentNullException. Every caller wraps this in a
        /// per-attachment try/catch, so a rejected name skips only that attachment.
        /// </summary>
        private static string GetTempAttachmentPath(string p_strTempFolder, string p_strFileName)
        {
            // Normalizes the folder to end in exactly one separator. Without it, a sibling folder
            // such as "temp2" would pass the prefix test for "temp", because "...\temp2\x" starts
            // with "...\temp".
            string strFolder = Path.GetFullPath(p_strTempFolder).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
            string strFullPath = Path.GetFullPath(Path.Combine(p_strTempFolder, p_strFileName));
            // The prefix check ignores case, so a path that differs from the folder only in letter
            // case is still accepted as inside it.
            if (!strFullPath.StartsWith(strFolder, StringComparison.OrdinalIgnoreCase))
            {
                throw new IOException("Attachment file name resolves outside the temp folder: " + p_strFileName);
            }
            return strFullPath;
        }
        /// <summary>
        /// convert EDB message in to RDO message.
        /// </summary>
        /// <param name="p_objEdbMsg">this parameter holds object of EdbMessage - type struct.</param>
        /// <param name="p_RDOMailObj">this parameter holds RDO message object.</param>
        /// <param name="p_boolIsRead">this parameter holds read state of RDO message object.</param>
        /// <param name="p_strFlagStatus">this parameter holds flag status of RDO message object.</param>
        /// <returns>this function returns<br>(i) True: when it converts EDB message in to RDO message successfully.</br><br>(ii) False: when it does not convert EDB message in to RDO message successfully.</br></returns>
        internal static bool EmailItemToRDOMail(EdbMessage p_objEdbMsg, ref RDOMail p_RDOMailObj, bool p_boolIsRead, string p_strFlagStatus)
        {
            // Stays false unless the outer try runs to its end. The inner try blocks swallow their
            // own errors, so only exceptions outside them (for example a null Attachments entry
            // check, or setting To/CC/BCC/Subject) make the method return false.
            bool blIsSucceeded = false;
            string strTo = null;
            string strCC = null;
            string strBCC = null;
            // i is the 1-based position inside the recipient list being joined; it decides whether
            // a ";" separator follows an entry and is reset before each list.
            int i = 1;
            int n = 0;

            System.Text.ASCIIEncoding objEncoding = new System.Text.ASCIIEncoding();
            try
            {
                //-- temporary fix for charset encoding
                try
                {
                    // Runs only when raw body bytes exist. It stores those bytes on the item and
                    // chooses an internet code page, either from the source or from the charset
                    // named inside the body.
                    if (p_objEdbMsg.bytArrMessageBody != null && p_objEdbMsg.bytArrMessageBody.Length > 0)
                    {
                        // The bytes are decoded as UTF-8 only to search for a charset name; the
                        // property set below receives the original bytes, not this string.
                        string strHTMLBody = (new UTF8Encoding()).GetString(p_objEdbMsg.bytArrMessageBody);
                        string strCharSet = "";
                        string strCharSetWithValue = "charset=";//charset=
                        // Same parsing as getCharSet: the value after "charset=" is cut off at a
                        // following quote, else semicolon, else space.
                        int iIndex = strHTMLBody.IndexOf(strCharSetWithValue, StringComparison.OrdinalIgnoreCase);
                        int iIndxEnd = -1;
                        int iCharSetLength = 0;
                        if (iIndex != -1)
                        {
                            iIndex = iIndex + strCharSetWithValue.Length;
                            iIndxEnd = strHTMLBody.IndexOf("\"", iIndex + 1);
                            if (iIndxEnd == -1)
                            {
                                iIndxEnd = strHTMLBody.IndexOf(";", iIndex + 1);
                            }

                            if (iIndxEnd == -1)
                            {
                                iIndxEnd = strHTMLBody.IndexOf(" ", iIndex + 1);
                            }
                            if (iIndxEnd != -1 && iIndxEnd > iIndex)
                            {
                                iCharSetLength = iIndxEnd - iIndex;
                            }
                            if (iCharSetLength > 0)
                            {
                                strCharSet = strHTMLBody.Substring(iIndex, iCharSetLength);
                            }
                        }

                        // The raw bytes are stored unchanged in a binary property before the code
                        // page is chosen. A failure while choosing the code page therefore still
                        // leaves the bytes on the item.
                        p_RDOMailObj.set_Fields(
                            "http://schemas.microsoft.com/mapi/proptag/0x10130102", p_objEdbMsg.bytArrMessageBody);
                        // A code page stored with the source message takes priority; -1 means none
                        // was recorded, and only then is the parsed charset used.
                        if (p_objEdbMsg.InternetCodePageID != -1)
                        {
                            p_RDOMailObj.InternetCodepage = p_objEdbMsg.InternetCodePageID;
                        }
                        else
                        {
                            // An empty charset, or one containing "unicode" (case-sensitive
                            // check), maps to the UTF-8 code page, 65001.
                            if (strCharSet.Contains("unicode") || strCharSet.Trim() == "")
                            {
                                p_RDOMailObj.InternetCodepage = System.Text.Encoding.GetEncoding("utf-8").CodePage;
                            }
                            else
                            {
                                // Encoding.GetEncoding throws ArgumentException for a name it does
                                // not know, or for a value that still carries a quote. The catch
                                // below logs it, and InternetCodepage keeps its previous value.
                                p_RDOMailObj.InternetCodepage = System.Text.Encoding.GetEncoding(strCharSet).CodePage;
                            }

                        }
                    }
                }
                catch (Exception excp)
                {
                    // Charset problems are logged only at Debug level, and conversion continues
                    // with the body assignment below.
                    EdbEngineExporter.m_objLogFile.Debug(excp.Message);
                    EdbEngineExporter.m_objLogFile.Debug(excp.StackTrace);
                }

                // MessageBody wins over RTFBody whenever it is non-empty; RTFBody is looked at
                // only when MessageBody is null or empty.
                if (!string.IsNullOrEmpty(p_objEdbMsg.MessageBody))//HtmlBody
                {
                    // When MessageBody itself starts with the RTF header, the RTF is taken from
                    // the separate RTFBody field, not from MessageBody.
                    if (p_objEdbMsg.MessageBody.StartsWith("{\\rtf"))
                    {
                        p_RDOMailObj.RTFBody = p_objEdbMsg.RTFBody;
                    }
                    else if (p_objEdbMsg.MessageBody.IndexOf("</html>", 0, StringComparison.OrdinalIgnoreCase) != -1) //FEB28
                    {
                        // Text is treated as HTML if a closing html tag appears anywhere in it, in
                        // any letter case.
                        p_RDOMailObj.HTMLBody = p_objEdbMsg.MessageBody;
                    }
                    else
                    {
                        // Anything that is neither RTF nor HTML is stored as the plain-text body.
                        p_RDOMailObj.Body = p_objEdbMsg.MessageBody;
                    }
                }
                else if (!string.IsNullOrEmpty(p_objEdbMsg.RTFBody))//RTFBody
                {
                    // This branch uses Contains rather than StartsWith, so an RTF header anywhere
                    // in the text is enough.
                    if (p_objEdbMsg.RTFBody.Contains("{\\rtf"))
                    {
                        p_RDOMailObj.RTFBody = p_objEdbMsg.RTFBody;
                    }
                    else //FEB28
                    {
                        // RTFBody text without an RTF header is stored as plain text.
                        p_RDOMailObj.Body = p_objEdbMsg.RTFBody;
                    }
                }

                #region "Attachments"
                // The body must already be set at this point, because inline detection below reads
                // HTMLBody back from the RDO item.
                if (p_objEdbMsg.Attachments != null && p_objEdbMsg.Attachments.Length > 0)
                {
                    // Declared outside the loop so the finally block can release whatever COM
                    // objects the current pass obtained; both are reset to null every pass.
                    RDOAttachment objAttachment = null;
                    RDOAttachments objAttachments = null;
                    bool blIsInlinePicture = false;
                    // Counts attachments whose content id occurs in the HTML body; after the loop
                    // it is compared with the total attachment count.
                    int iProcessedInlineAttachmentCount = 0;

                    foreach (EdbAttachment objAttach in p_objEdbMsg.Attachments)
                    {
                        // Null entries are skipped but still count in Attachments.Length for the
                        // all-inline test after the loop.
                        if (objAttach == null) continue;
                        // A non-embedded attachment with no data is skipped. An embedded
                        // attachment passes even without data.
                        if (objAttach.m_btAttachmentData == null && (!objAttach.IsEmbedded)) continue;
                        try
                        {

                            // An embedded message becomes a new mail item in the same folder as
                            // the target mail. The recursive call fills it, and the result is then
                            // attached to the parent as an embedded item.
                            if (objAttach.IsEmbedded && objAttach.Message != null)
                            {
                                RDOMail objEmbeddedMessage = null;
                                // Parent must be an RDOFolder; any other parent type throws
                                // InvalidCastException, which the per-attachment catch logs before
                                // moving on.
                                var parentItemFolder = (RDOFolder)(p_RDOMailObj.Parent);
                                var parentItemFolderItems = parentItemFolder.Items;
                                // Either branch adds a mail item; the else branch reads the Items
                                // property a second time instead of using the null reference.
                                if (null != parentItemFolderItems)
                                {
                                    objEmbeddedMessage = parentItemFolderItems.Add(rdoItemType.olMailItem);
                                }
                                else
                                {
                                    objEmbeddedMessage = parentItemFolder.Items.Add(rdoItemType.olMailItem);
                                }
                                // The nested message is converted as read with flag status "0",
                                // recursing further for messages nested inside it. The bool result
                                // is not checked, so the attachment is added even if the nested
                                // conversion returned false.
                                EmailItemToRDOMail(objAttach.Message, ref objEmbeddedMessage, true, "0");

                                // PR-25668
                                objAttachments = p_RDOMailObj.Attachments;
                                if (null != objAttachments)
                                {
                                    // Attaches the filled message as an embedded item, using the
                                    // source file name as the attachment's display name.
                                    objAttachment = objAttachments.Add(objEmbeddedMessage, (int)rdoAttachmentType.olEmbeddeditem, null, objAttach.m_strAttachmentFileName);
                                }
                                else
                                {
                                    objAttachment = p_RDOMailObj.Attachments.Add(objEmbeddedMessage, (int)rdoAttachmentType.olEmbeddeditem, null, objAttach.m_strAttachmentFileName);
                                }
                                // release objects pr 25668
                                if (null != objEmbeddedMessage && Marshal.IsComObject(objEmbeddedMessage)) Marshal.ReleaseComObject(objEmbeddedMessage); objEmbeddedMessage = null;
                                // Releases the folder's Items collection; the embedded message
                                // itself is released on the line just above.
                                if (null != parentItemFolderItems && Marshal.IsComObject(parentItemFolderItems)) Marshal.ReleaseComObject(parentItemFolderItems); parentItemFolderItems = null;
                            }
                            else
                            {
                                // Regular attachments are added from the byte array, with the
                                // source file name passed as the display name.
                                objAttachments = p_RDOMailObj.Attachments;
                                if (null != objAttachments)
                                {
                                    objAttachment = objAttachments.Add(objAttach.m_btAttachmentData, null, null, objAttach.m_strAttachmentFileName);
                                }
                                else
                                {
                                    objAttachment = p_RDOMailObj.Attachments.Add(objAttach.m_btAttachmentData, null, null, objAttach.m_strAttachmentFileName);
                                }

                                // An embedded attachment without a Message also ends up here. With
                                // null data, reaching this Length check throws, and the catch logs
                                // it.
                                if (objAttach.m_btAttachmentData.Length > 0)
                                {

                                    // Zero-length data skips this write, leaving whatever the Add
                                    // call produced.
                                    objAttachment.AsArray = objAttach.m_btAttachmentData;
                                }
                            }
                            // Reset on every pass so a previous attachment's inline state cannot
                            // carry over to this one.
                            blIsInlinePicture = false;
                            // DisplayName and FileName are both taken from the same source name
                            // and are left unset when it is empty.
                            if (!string.IsNullOrEmpty(objAttach.m_strAttachmentFileName))
                            {
                                objAttachment.DisplayName = objAttach.m_strAttachmentFileName;
                            }
                            if (!string.IsNullOrEmpty(objAttach.m_strAttachmentFileName))
                            {
                                objAttachment.FileName = objAttach.m_strAttachmentFileName;
                            }

                            if (!string.IsNullOrEmpty(objAttach.m_strContentId))
                            {
                                // Stores the content id in a string attachment property so HTML
                                // references can find this attachment.
                                objAttachment.set_Fields(0x3712001E, objAttach.m_strContentId);

                                // The attachment counts as inline only when the HTML body set
                                // earlier contains its content id text (a case-sensitive search).
                                // Plain-text and RTF bodies never match because HTMLBody is null
                                // or lacks the id.
                                if (p_RDOMailObj.HTMLBody != null &&
                                    p_RDOMailObj.HTMLBody.IndexOf(objAttach.m_strContentId) != -1)
                                {
                                    blIsInlinePicture = true;
                                    iProcessedInlineAttachmentCount = iProcessedInlineAttachmentCount + 1;

                                }
                            }
                            // Hidden is copied only for attachments that are both inline and
                            // marked hidden in the source; other attachments keep the default
                            // visibility.
                            if (blIsInlinePicture && objAttach.IsHidden)
                            {
                                objAttachment.Hidden = objAttach.IsHidden;
                            }
                            // Each attachment is saved on its own, so one that fails later in the
                            // loop does not undo those already saved.
                            objAttachment.Save();
                        }
                        catch (Exception excp)
                        {
                            EdbEngineExporter.m_objLogFile.Debug(excp.Message);
                            EdbEngineExporter.m_objLogFile.Debug(excp.StackTrace);
                        }
                        finally
                        {
                            // Runs on success and failure alike, so every pass releases its COM
                            // references before the next one overwrites the variables.
                            if (objAttachment != null)
                            {
                                if (Marshal.IsComObject(objAttachment)) Marshal.ReleaseComObject(objAttachment);
                            }
                            objAttachment = null;
                            if (objAttachments != null)
                            {
                                if (Marshal.IsComObject(objAttachments)) Marshal.ReleaseComObject(objAttachments);
                            }
                            objAttachments = null;
                        }
                    }
                    try
                    {
                        // Sets a boolean named property to true only when every entry of the
                        // source array was counted as inline. Example: 3 attachments all
                        // referenced by content id gives 3 == 3, so it is set. If one entry is
                        // null or has no id in the body, 2 != 3 and it is not set.
                        if (iProcessedInlineAttachmentCount == p_objEdbMsg.Attachments.Length)
                        {
                            p_RDOMailObj.set_Fields("http://schemas.microsoft.com/mapi/id/{00062008-0000-0000-C000-000000000046}/8514000B", true);
                        }
                    }
                    catch (Exception excp)
                    {

                    }
                }
                #endregion

                #region "BCC"
                // Joins the BCC recipients into one semicolon-separated string, using the email
                // when present and else the name.
                if (p_objEdbMsg.BCC != null && p_objEdbMsg.BCC.Length > 0)
                {
                    i = 1;
                    // Used with i to leave out the separator after the last position. An entry
                    // with neither email nor name is skipped but still advances i. Example: [a@x,
                    // empty, b@y] gives "a@x;b@y". With an empty last entry, [a@x, b@y, empty]
                    // gives "a@x;b@y;".
                    long nRecipientCount = p_objEdbMsg.BCC.Length;
                    n = 0;
                    foreach (EdbRecipient objRecipient in p_objEdbMsg.BCC)
                    {
                        if (!string.IsNullOrEmpty(objRecipient.strEmail))
                        {
                            strBCC += objRecipient.strEmail;
                            if (i != nRecipientCount)
                            {
                                strBCC += ";";
                            }
                        }
                        else if (!string.IsNullOrEmpty(objRecipient.strName))
                        {
                            strBCC += objRecipient.strName;
                            if (i != nRecipientCount)
                            {
                                strBCC += ";";
                            }
                        }

                        i = i + 1;
                        n = n + 1;
                    }
                    // If no entry had an email or a name, strBCC is still null when it is assigned
                    // here.
                    p_RDOMailObj.BCC = strBCC;
                }
                #endregion

                #region "CC"
                // Same join as BCC; i is reset to 1 so positions count from the start of this
                // list.
                if (p_objEdbMsg.CC != null && p_objEdbMsg.CC.Length > 0)
                {
                    i = 1;
                    long nRecipientCount = p_objEdbMsg.CC.Length;
                    n = 0;
                    foreach (EdbRecipient objRecipient in p_objEdbMsg.CC)
                    {
                        if (!string.IsNullOrEmpty(objRecipient.strEmail))
                        {
                            strCC += objRecipient.strEmail;
                            if (i != nRecipientCount)
                            {
                                strCC += ";";
                            }
                        }
                        else if (!string.IsNullOrEmpty(objRecipient.strName))
                        {
                            strCC += objRecipient.strName;
                            if (i != nRecipientCount)
                            {
                                strCC += ";";
                            }
                        }

                        i = i + 1;
                        n = n + 1;
                    }
                    // Like BCC, null is assigned when no CC entry had an email or a name.
                    p_RDOMailObj.CC = strCC;
                }
                #endregion

                #region "To"
                // Same join again for the To list, starting its own position count at 1.
                if (p_objEdbMsg.To != null && p_objEdbMsg.To.Length > 0)
                {
                    i = 1;
                    long nRecipientCount = p_objEdbMsg.To.Length;
                    n = 0;
                    foreach (EdbRecipient objRecipient in p_objEdbMsg.To)
                    {
                        if (!string.IsNullOrEmpty(objRecipient.strEmail))
                        {
                            strTo += objRecipient.strEmail;
                            if (i != nRecipientCount)
                            {
                                strTo += ";";
                            }
                        }
                        else if (!string.IsNullOrEmpty(objRecipient.strName))
                        {
                            strTo += objRecipient.strName;
                            if (i != nRecipientCount)
                            {
                                strTo += ";";
                            }
                        }

                        i = i + 1;
                        n = n + 1;
                    }
                    // The To string is assigned last of the three recipient lists; all three use
                    // the same email-then-name rule.
                    p_RDOMailObj.To = strTo;
                }
                #endregion

                #region "FlagRequest"
                // The null check and IsNullOrEmpty overlap; only a non-empty flag request text is
                // copied.
                if (p_objEdbMsg.FlagRequest != null)
                {
                    if (!string.IsNullOrEmpty(p_objEdbMsg.FlagRequest))
                    {
                        p_RDOMailObj.FlagRequest = p_objEdbMsg.FlagRequest;
                    }
                }
                #endregion

                #region "Importance"
                // Only importance values 0 to 2 are copied; anything else leaves the item's
                // default importance.
                if (p_objEdbMsg.Importance >= 0 && p_objEdbMsg.Importance <= 2) //FEB28
                {
                    p_RDOMailObj.Importance = p_objEdbMsg.Importance;
                }
                #endregion

                try
                {
                    if (!string.IsNullOrEmpty(p_objEdbMsg.strSensitivity))
                    {
                        // Sensitivity arrives as text and is parsed as an int; non-numeric text
                        // throws FormatException, which is logged while the conversion goes on.
                        p_RDOMailObj.Sensitivity = int.Parse(p_objEdbMsg.strSensitivity);

                    }
                }
                catch (Exception excp)
                {
                    EdbEngineExporter.m_objLogFile.Debug(excp.Message);
                    EdbEngineExporter.m_objLogFile.Debug(excp.StackTrace);
                }
                #region "From"
                // The sender name is set first; the next block overwrites SenderName with the
                // email address whenever one exists.
                if (p_objEdbMsg.From != null)
                {
                    if (!string.IsNullOrEmpty(p_objEdbMsg.From.strName))
                    {
                        p_RDOMailObj.SenderName = p_objEdbMsg.From.strName;
                    }
                }
                if (p_objEdbMsg.From != null)
                {
                    if (!string.IsNullOrEmpty(p_objEdbMsg.From.strEmail))
                    {
                        // Example: a source with both a display name and an email ends with
                        // SenderName equal to the email, because this assignment comes after the
                        // name.
                        p_RDOMailObj.SenderEmailAddress = p_objEdbMsg.From.strEmail;
                        p_RDOMailObj.SenderName = p_objEdbMsg.From.strEmail;
                    }
                }

                {
                    // Repeats the sender name through a named schema field, in its own try so a
                    // rejection is only logged.
                    try
                    {
                        if (p_objEdbMsg.From != null)
                        {
                            if (!string.IsNullOrEmpty(p_objEdbMsg.From.strName))
                            {
                                p_RDOMailObj.set_Fields("urn:schemas:httpmail:sendername", p_objEdbMsg.From.strName);
                            }
                        }
                    }
                    catch (Exception excp)
                    {
                        EdbEngineExporter.m_objLogFile.Debug(excp.Message);
                        EdbEngineExporter.m_objLogFile.Debug(excp.StackTrace);
                    }

                }
                {
                    // Writes the sender email into the same two schema fields. The sendername
                    // field written above is again replaced by the address when one exists.
                    try
                    {
                        if (p_objEdbMsg.From != null)
                        {
                            if (!string.IsNullOrEmpty(p_objEdbMsg.From.strEmail))
                            {
                                p_RDOMailObj.set_Fields("urn:schemas:httpmail:senderemail", p_objEdbMsg.From.strEmail);
                                p_RDOMailObj.set_Fields("urn:schemas:httpmail:sendername", p_objEdbMsg.From.strEmail);
                            }
                        }
                    }
                    catch (Exception excp)
                    {
                        EdbEngineExporter.m_objLogFile.Debug(excp.Message);
                        EdbEngineExporter.m_objLogFile.Debug(excp.StackTrace);
                    }

                }
                #endregion

                #region "Subject"
                // The outer null check is covered by IsNullOrEmpty; only a non-empty subject is
                // copied.
                if (p_objEdbMsg.strSubject != null)
                {
                    if (!string.IsNullOrEmpty(p_objEdbMsg.strSubject))
                    {
                        p_RDOMailObj.Subject = p_objEdbMsg.strSubject;
                    }
                }
                #endregion

                try
                {
                    // Marks the item as sent; an empty catch means a setter that refuses this does
                    // not stop the conversion.
                    p_RDOMailObj.Sent = true;
                }
                catch
                {
                }
                #region "SentOn"
                // SentOn is copied to both the sent time and, below, the received time, so the two
                // end up equal.
                if (p_objEdbMsg.SentOn != null)//FEB28
                {
                    if (!string.IsNullOrEmpty(p_objEdbMsg.SentOn.ToString()))
                    {
                        p_RDOMailObj.SentOn = p_objEdbMsg.SentOn;
                    }
                }

                if (p_objEdbMsg.SentOn != null)//FEB28
                {
                    if (!string.IsNullOrEmpty(p_objEdbMsg.SentOn.ToString()))
                    {
                        // ReceivedTime gets the same SentOn value, since the source provides only
                        // one timestamp for both.
                        p_RDOMailObj.ReceivedTime = p_objEdbMsg.SentOn;
                    }
                }
                #endregion

                #region "post.FlagStatus"
                try
                {
                    // The p_strFlagStatus parameter only acts as a switch here. The value copied
                    // comes from the source message's own FlagStatus, not from the parameter's
                    // text.
                    if (!string.IsNullOrEmpty(p_strFlagStatus))
                    {
                        p_RDOMailObj.FlagStatus = p_objEdbMsg.FlagStatus;
                    }
                }
                catch (Exception excp)
                {
                    EdbEngineExporter.m_objLogFile.Debug(excp.Message);
                    EdbEngineExporter.m_objLogFile.Debug(excp.StackTrace);
                }
                #endregion

                // Reached only when nothing outside the inner try blocks threw; the individual
                // field failures above do not prevent it.
                blIsSucceeded = true;
            }
            catch (Exception excp)
            {
                // Outer failures are logged at Debug level and the method returns false.
                EdbEngineExporter.m_objLogFile.Debug(excp.Message);
                EdbEngineExporter.m_objLogFile.Debug(excp.StackTrace);
            }
            return blIsSucceeded;
        }

        /// <summary>
        /// convert EDB Contact in to RDO Contact.
        /// </summary>
        /// <param name="p_objContact">this parameter holds object of EdbContact - type struct.</param>
        /// <param name="p_rdoContObj">this parameter holds RDO contact object.</param>
        /// <returns>this function returns<br>(i) True: when it converts EDB Contact in to RDO Contact successfully.</br><br>(ii) False: when it does not convert EDB Contact in to RDO Contact successfully.</br></returns>
        internal static bool EdbContactToRDOContact(ref EdbContact p_objContact, ref RDOContactItem p_rdoContObj)
        {
            // Each contact field is copied in its own try with an empty catch. A setter that
            // throws leaves only that field unset, and the method returns true unless something
            // outside those blocks fails.
            bool blIsSucceeded = false;
            try
            {
                try
                {
                    p_rdoContObj.ContactAccount = p_objContact.ContactAccount;
                }
                catch
                {
                    
                }

                try
                {
                    p_rdoContObj.Children = p_objContact.Children;
                }
                catch
                {
                }

                try
                {
                    p_rdoContObj.ComputerNetworkName = p_objContact.ComputerNetworkName;
                }
                catch
                {
                }

                try
                {
                    // Source gender is text: "1" maps to female, "2" to male, and anything else,
                    // including null, to unspecified.
                    switch (p_objContact.Gender)
                    {
                        case "1":
                            p_rdoContObj.Gender = rdoGender.olFemale;
                            break;
                        case "2":
                            p_rdoContObj.Gender = rdoGender.olMale;
                            break;
                        default:
                            p_rdoContObj.Gender = rdoGender.olUnspecified;
                            break;
                    }
                }
                catch
                {
                }

                try
                {
                    p_rdoContObj.Language = p_objContact.Language;
                }
                catch
                {
                }
                try
                {
                    p_rdoContObj.FullName = p_objContact.FullName;
                }
                catch
                {
                }

                try
                {
                    p_rdoContObj.Title = p_objContact.Title;
                }
                catch
                {
                }

                try
                {
                    p_rdoContObj.Title = p_objContact.Title;
                }
                catch
                {
                }

                try
                {
                    p_rdoContObj.Title = p_objContact.Title;
                }
                catch
                {
                }

                try
                {
                    p_rdoContObj.Title = p_objContact.Title;
                }
                catch
                {
                }

                try
                {
                    p_rdoContObj.Suffix = p_objContact.Suffix;
                }
                catch
                {

                }

                try
                {
                    p_rdoContObj.FirstName = p_objContact.FirstName;
                }
                catch
                {
                }

                try
                {
                    p_rdoContObj.Spouse = p_objContact.strSpouseName;
                }
                catch
                {
                }

                try
                {
                    p_rdoContObj.MiddleName = p_objContact.strMiddleName;
                }
                catch
                {

                }

                try
                {
                    p_rdoContObj.NickName = p_objContact.strNickName;
                }
                catch
                {
                }

                try
                {
                    p_rdoContObj.MiddleName = p_objContact.strMiddleName;
                }
                catch
                {

                }
                try
                {
                    p_rdoContObj.Mileage = p_objContact.Mileage;
                }
                catch
                {

                }
                try
                {
                    p_rdoContObj.LastName = p_objContact.strLastName;
                }
                catch
                {

                }

                try
                {
                    // Email1DisplayName is set here from strDisplayName, but a later assignment
                    // replaces it with Email1Address.
                    p_rdoContObj.Email1DisplayName = p_objContact.strDisplayName;
                }
                catch
                {

                }
                try
                {
                    p_rdoContObj.AssistantName = p_objContact.strAssistantName;
                }
                catch
                {

                }
                try
                {
                    p_rdoContObj.AssistantTelephoneNumber = p_objContact.strAssistantPhone;
                }
                catch
                {

                }
                try
                {
                    p_rdoContObj.ManagerName = p_objContact.strManagerName;
                }
                catch
                {
                }

                //Billing info
                try
                {
                    p_rdoContObj.BillingInformation = p_objContact.BillingInformation;
                }
                catch
                {

                }
                try
                {
                    p_rdoContObj.BusinessTelephoneNumber = p_objContact.strBusinessPhone;
                }
                catch
                {

                }
                try
                {
                    p_rdoContObj.Business2TelephoneNumber = p_objContact.strBusinessPhone2;
                }
                catch
                {
                }
                try
                {
                    p_rdoContObj.CallbackTelephoneNumber = p_objContact.CallbackTelephoneNumber;
                }
                catch
                {

                }
                try
                {
                    p_rdoContObj.CompanyName = p_objContact.Companies;
                }
                catch
                {

                }

                try
                {
                    p_rdoContObj.CompanyMainTelephoneNumber = p_objContact.strCompanyPhone;
                }
                catch
                {

                }
                try
                {
                    p_rdoContObj.Department = p_objContact.strDepartment;
                }
                catch
                {

                }
                try
                {
                    p_rdoContObj.WebPage = p_objContact.strWebPageAddress1;
                }
                catch
                {

                }
                try
                {
                    p_rdoContObj.Email1Address = p_objContact.Email1Address;
                }
                catch
                {
                }

                try
                {
                    // This write comes after the strDisplayName assignment above, so the email
                    // address is the display name that remains.
                    p_rdoContObj.Email1DisplayName = p_objContact.Email1Address;
                }
                catch
                {
                }
                try
                {
                    p_rdoContObj.Email2Address = p_objContact.Email2Address;
                }
                catch
                {
                }

                try
                {
                    // Email2DisplayName is set from the address here and replaced further down by
                    // strEmailAddress2DisplayAs.
                    p_rdoContObj.Email2DisplayName = p_objContact.Email2Address;
                }
                catch
                {
                }

                try
                {
                    p_rdoContObj.Email3Address = p_objContact.Email3Address;
                }
                catch
                {
                }

                try
                {
                    // This later write overrides the address-based value just above, so the
                    // "display as" text is what remains. If setting it throws, the address stays.
                    p_rdoContObj.Email2DisplayName = p_objContact.strEmailAddress2DisplayAs;
                }
                catch
                {
                }

                try
                {
                    p_rdoContObj.Email3DisplayName = p_objContact.strEmailAddress3DisplayAs;
                }
                catch
                {
                }

                try
                {
                    p_rdoContObj.Hobby = p_objContact.Hobby;
                }
                catch
                {
                }
                
                try
                {
                    p_rdoContObj.HomeTelephoneNumber = p_objContact.strHomePhone;
                }
                catch
                {
                }

                try
                {
                    p_rdoContObj.Home2TelephoneNumber = p_objContact.strHomePhone2;
                }
                catch
                {
                }
                try
                {
                    p_rdoContObj.HomeAddressCity = p_objContact.strHomeAddressCity;
                }
                catch
                {

                }
                try
                {
                    p_rdoContObj.HomeAddressCountry = p_objContact.strHomeAddressCountry;
                }
                catch
                {

                }

                try
                {
                    p_rdoContObj.HomeAddressPostalCode = p_objContact.HomeAddressPostalCode;
                }
                catch
                {

                }

                try
                {
                    p_rdoContObj.HomeAddressState = p_objContact.strHomeAddressState;
                }
                catch
                {

                }

                try
                {
                    p_rdoContObj.HomeAddressStreet = p_objContact.strHomeAddressStreet;
                }
                catch
                {

                }
                try
                {
                    p_rdoContObj.HomeAddress = p_objContact.strHomeAddress;
                }
                catch
                {

                }
                try
                {
                    p_rdoContObj.IMAddress = p_objContact.IMAddress;
                }
                catch
                {

                }
                try
                {
                    p_rdoContObj.OtherAddressCity = p_objContact.strOtherAddressCity;
                }
                catch
                {

                }
                try
                {
                    p_rdoContObj.OtherAddressCountry = p_objContact.strOtherAddressCountry;
                }
                catch
                {

                }
                try
                {
                    p_rdoContObj.OtherAddressPostalCode = p_objContact.OtherAddressPostalCode;
                }
                catch
                {

                }
                try
                {
                    p_rdoContObj.OtherAddressState = p_objContact.strOtherAddressState;
                }
                catch
                {

                }
                try
                {
                    p_rdoContObj.OtherAddressState = p_objContact.strOtherAddressState;
                }
                catch
                {

                }
                try
                {
                    p_rdoContObj.OtherAddressState = p_objContact.strOtherAddressState;
                }
                catch
                {

                }

                try
                {
                    p_rdoContObj.OtherAddressStreet = p_objContact.strOtherAddressStreet;
                }
                catch
                {

                }

                try
                {
                    p_rdoContObj.BusinessAddressCountry = p_objContact.BusinessAddressCountry;
                }
                catch
                {

                }
                try
                {
                    p_rdoContObj.BusinessAddressCity = p_objContact.strBusinessAddressCity;
                }
                catch
                {

                }
                try
                {
                    p_rdoContObj.BusinessAddressPostalCode = p_objContact.BusinessAddressPostalCode;
                }
                catch
                {

                }
                try
                {
                    p_rdoContObj.BusinessAddressState = p_objContact.strBusinessAddressState;
                }
                catch
                {

                }
                try
                {
                    p_rdoContObj.BusinessAddressStreet = p_objContact.strBusinessAddressStreet;
                }
                catch
                {

                }

                try
                {
                    p_rdoContObj.OtherAddressStreet = p_objContact.strOtherAddressStreet;
                }
                catch
                {

                }
                try
                {
                    p_rdoContObj.PrimaryTelephoneNumber = p_objContact.PrimaryTelephoneNumber;
                }
                catch
                {

                }

                try
                {
                    p_rdoContObj.BusinessAddressPostOfficeBox = p_objContact.BusinessAddressPostOfficeBox;
                }
                catch
                {

                }

                try
                {
                    p_rdoContObj.Profession = p_objContact.strProfession;
                }
                catch
                {
                }

                try
                {
                    p_rdoContObj.RadioTelephoneNumber = p_objContact.RadioTelephoneNumber;
                }
                catch
                {

                }

                try
                {
                    p_rdoContObj.TelexNumber = p_objContact.TelexNumber;
                }
                catch
                {

                }

                try
                {
                    p_rdoContObj.JobTitle = p_objContact.strJobTitle;
                }
                catch
                {

                }
                try
                {
                    p_rdoContObj.MobileTelephoneNumber = p_objContact.MobileTelephoneNumber;
                }
                catch
                {
                }

                try
                {
                    p_rdoContObj.PagerNumber = p_objContact.strPager;
                }
                catch
                {

                }

                try
                {
                    p_rdoContObj.CarTelephoneNumber = p_objContact.strCarPhoneNumber;
                }
                catch
                {

                }

                try
                {
                    p_rdoContObj.ISDNNumber = p_objContact.strISDN;
                }
                catch
                {

                }

                try
                {
                    p_rdoContObj.OtherTelephoneNumber = p_objContact.strOtherPhoneNumber;
                }
                catch
                {

                }

                try
                {
                    p_rdoContObj.ISDNNumber = p_objContact.strISDN;
                }
                catch
                {

                }
                try
                {
                    p_rdoContObj.InternetFreeBusyAddress = p_objContact.strIFBR;
                }
                catch
                {
                }

                try
                {
                    p_rdoContObj.HomeFaxNumber = p_objContact.strHomeFax;
                }
                catch
                {

                }
                try
                {
                    p_rdoContObj.BusinessFaxNumber = p_objContact.BusinessFaxNumber;
                }
                catch
                {
                }
                try
                {
                    p_rdoContObj.OtherFaxNumber = p_objContact.strOtherFax;
                }
                catch
                {

                }
                try
                {
                    p_rdoContObj.OfficeLocation = p_objContact.strOffice;
                }
                catch
                {

                }
                try
                {
                    p_rdoContObj.OrganizationalIDNumber = p_objContact.OrganizationalIDNumber;
                }
                catch
                {
                }

                //PersonalHomePage
                try
                {
                    p_rdoContObj.PersonalHomePage = p_objContact.PersonalHomePage;
                }
                catch
                {
                }

                //ReferredBy

                try
                {
                    p_rdoContObj.ReferredBy = p_objContact.ReferredBy;
                }
                catch
                {

                }
                try
                {
                    p_rdoContObj.TTYTDDTelephoneNumber = p_objContact.TTYTDDTelephoneNumber;
                }
                catch
                {

                }

                try
                {
                    // Importance is copied only within the range 0 to 2, matching the rule used
                    // for mail, appointments, journals and tasks.
                    if (p_objContact.Importance >= 0 && p_objContact.Importance <= 2) //FEB28
                    {
                        p_rdoContObj.Importance = p_objContact.Importance;
                    }
                }
                catch (Exception excp)
                {
                }
                try
                {
                    // The contacts text goes into a named property through a schema path; failures
                    // here are logged at Fatal level rather than ignored.
                    if (!string.IsNullOrEmpty(p_objContact.Contacts))
                    {
                        p_rdoContObj.set_Fields("http://schemas.microsoft.com/mapi/id/{00062008-0000-0000-C000-000000000046}/853A101F",
                                                p_objContact.Contacts);
                    }
                }
                catch (Exception excp)
                {
                    EdbEngineExporter.m_objLogFile.Fatal(excp.Message);
                    EdbEngineExporter.m_objLogFile.Fatal(excp.StackTrace);
                }
                try
                {
                    if (!string.IsNullOrEmpty(p_objContact.CountryOrRegion))
                    {
                        p_rdoContObj.set_Fields("http://schemas.microsoft.com/mapi/proptag/0x3A26001F",
                                                p_objContact.CountryOrRegion);
                    }
                }
                catch (Exception excp)
                {
                    EdbEngineExporter.m_objLogFile.Fatal(excp.Message);
                    EdbEngineExporter.m_objLogFile.Fatal(excp.StackTrace);
                }
                try
                {
                    if (!string.IsNullOrEmpty(p_objContact.Location))
                    {
                        // Location is written through a bare tag string rather than a schema URL
                        // like the neighbouring fields.
                        p_rdoContObj.set_Fields("0x3A0D001F",
                                                p_objContact.Location);
                    }
                }
                catch (Exception excp)
                {
                    EdbEngineExporter.m_objLogFile.Fatal(excp.Message);
                    EdbEngineExporter.m_objLogFile.Fatal(excp.StackTrace);
                }
                try
                {
                    if (!string.IsNullOrEmpty(p_objContact.ZIPorPostalCode))
                    {
                        p_rdoContObj.set_Fields("http://schemas.microsoft.com/mapi/id/{00062004-0000-0000-C000-000000000046}/8048001F",
                                                p_objContact.ZIPorPostalCode);
                    }
                }
                catch (Exception excp)
                {
                    EdbEngineExporter.m_objLogFile.Fatal(excp.Message);
                    EdbEngineExporter.m_objLogFile.Fatal(excp.StackTrace);
                }
                try
                {
                    // strDate becomes DeferredDeliveryTime. A null or unparsable string makes
                    // DateTime.Parse throw, and the field is left unset.
                    p_rdoContObj.DeferredDeliveryTime = DateTime.Parse(p_objContact.strDate);
                }
                catch (Exception excp)
                {
                }
                try
                {
                    // Birthday is copied directly, while Anniversary below is parsed from text
                    // with the current culture.
                    p_rdoContObj.Birthday = p_objContact.Birthday;
                }
                catch (Exception excp)
                {
                }
                try
                {
                    p_rdoContObj.Anniversary = DateTime.Parse(p_objContact.strAnniversaryDate);
                }
                catch (Exception excp)
                {
                }

                //rtf available
                if (p_objContact.strRTFBody != null || p_objContact.strHtmlBody != null)
                {
                    try
                    {
                        // RTF is used only when the text starts with the RTF header. Otherwise
                        // HTML is used if present, and if RTF lacks the header and HTML is null,
                        // no body is set.
                        if (p_objContact.strRTFBody != null && p_objContact.strRTFBody.StartsWith("{\\rtf"))
                        {
                            p_rdoContObj.RTFBody = p_objContact.strRTFBody;
                        }
                        else if (p_objContact.strHtmlBody != null)
                        {
                            p_rdoContObj.HTMLBody = p_objContact.strHtmlBody;
                        }
                    }
                    catch (Exception excp)
                    {
                        EdbEngineExporter.m_objLogFile.Error(excp.Message);
                    }
                }

                //RDOContactItem.FileAs
                try
                {
                    // FileAs is copied after all name fields have been assigned.
                    p_rdoContObj.FileAs = p_objContact.FileAs;
                }
                catch
                {

                }
                // Contact attachments go through a temp file: each one is written to disk, added
                // by path (or as the contact picture), and then deleted.
                if (p_objContact.objContactAttachment != null)
                {
                    // Only an initial value; each pass replaces it with the checked path from
                    // GetTempAttachmentPath.
                    string strPath = Path.Combine(System.Environment.CurrentDirectory, "temp");
                    int t = 0;
                    int m = p_objContact.objContactAttachment.Length;
                    t = 0;
                    foreach (EdbAttachment objEncAttach in p_objContact.objContactAttachment)
                    {
                        try
                        {
                            strPath = GetTempAttachmentPath(Path.Combine(System.Environment.CurrentDirectory, "temp"), objEncAttach.m_strAttachmentFileName);
                            // File.Exists is false for a directory, so CreateDirectory is called
                            // for every attachment; it does nothing when the folder already
                            // exists.
                            if (!File.Exists(Path.Combine(System.Environment.CurrentDirectory, "temp")))
                            {
                                System.IO.Directory.CreateDirectory(Path.Combine(System.Environment.CurrentDirectory, "temp"));
                            }
                            // FileMode.Create truncates any existing file of the same name.
                            // Attachments that share a name reuse the path one after another, and
                            // each copy is deleted before the next is written.
                            System.IO.FileStream k = new FileStream(strPath, FileMode.Create);
                            System.IO.BinaryWriter writer = new System.IO.BinaryWriter(k);
                            // With null data the file is still created, but it stays empty and an
                            // empty attachment is added.
                            if (objEncAttach.m_btAttachmentData != null)
                            {
                                writer.Write(objEncAttach.m_btAttachmentData);
                            }
                            // Closing the writer also closes the underlying stream, so all bytes
                            // are flushed before the file is read back by path.
                            writer.Close();

                            //If attachment is contact photo
                            if (objEncAttach.AttachmentContactPhoto)
                            {
                                // An attachment flagged as the contact photo becomes the contact's
                                // picture instead of an ordinary attachment.
                                p_rdoContObj.AddPicture(strPath);
                            }
                            else
                            {
                                p_rdoContObj.Attachments.Add(strPath, null, null, null);
                            }
                            // The temp file is removed only after the add call returns; the
                            // exception handler for this attachment stays empty.
                            File.Delete(strPath);
                        }
                        catch (Exception excp)
                        {
                        }
                        t = t + 1;
                    }
                }

                blIsSucceeded = true;
           }
           catch (Exception excp)
           {
               // Any failure outside the per-field blocks is logged at Error level and makes the
               // method return false.
               blIsSucceeded = false;
               EdbEngineExporter.m_objLogFile.Error(excp.Message);
               EdbEngineExporter.m_objLogFile.Error(excp.StackTrace);
           }
           return blIsSucceeded;
        }

        /// <summary>
        /// convert EDB Calendar into RDO Appointment.
        /// </summary>
        /// <param name="p_objCalendar">this parameter holds object of EdbCalendar - type struct.</param>
        /// <param name="p_rdoAppObj">this parameter holds RDO appointment object.</param>
        /// <returns>this function returns<br>(i) True: when it convert EDB Calendar into RDO Appointment successfully.</br><br>(ii) False: when it does not convert EDB Calendar into RDO Appointment successfully.</br></returns>
        internal static bool EdbCalendarToRDOAppointment(ref EdbCalendar p_objCalendar,
                                                         ref RDOAppointmentItem p_rdoAppObj)
        {
            // Appointment fields are copied in a fixed order: bodies, location and subject, then
            // attachments, attendees, times, recurrence data, categories and importance.
            bool blIsSucceeded = false;

            try
            {
                if (!string.IsNullOrEmpty(p_objCalendar.RTFBody))
                {
                    p_rdoAppObj.RTFBody = p_objCalendar.RTFBody;
                }
                // Body is assigned after RTFBody, so when both exist the plain body is the last
                // one written.
                if (!string.IsNullOrEmpty(p_objCalendar.Body))
                {
                    p_rdoAppObj.Body = p_objCalendar.Body;
                }
                if (!string.IsNullOrEmpty(p_objCalendar.Location))
                {
                    p_rdoAppObj.Location = p_objCalendar.Location;
                }
                if (!string.IsNullOrEmpty(p_objCalendar.Subject))
                {
                    p_rdoAppObj.Subject = p_objCalendar.Subject;
                }

                //--Ajout - # - Start - Feb 2011
                if (p_objCalendar.Attachments != null && p_objCalendar.Attachments.Length > 0)
                {
                    RDOAttachment objAttachment = null;
                    int t = 0;
                    int m = p_objCalendar.Attachments.Length;
                    t = 0;
                    foreach (EdbAttachment objEncAttach in p_objCalendar.Attachments)
                    {
                        // Entries with null or empty data are skipped before the try. A null entry
                        // throws here instead, and the outer catch then returns false.
                        if (objEncAttach.m_btAttachmentData == null || objEncAttach.m_btAttachmentData.Length < 1) continue;
                        try
                        {
                            // Added from the byte array with the file name as display name, as in
                            // the mail converter; the content id is stored, but no inline check is
                            // done.
                            objAttachment = p_rdoAppObj.Attachments.Add(objEncAttach.m_btAttachmentData, null, null, objEncAttach.m_strAttachmentFileName);
                            if (objEncAttach.m_btAttachmentData.Length > 0)
                            {

                                objAttachment.AsArray = objEncAttach.m_btAttachmentData;
                            }
                            if (!string.IsNullOrEmpty(objEncAttach.m_strAttachmentFileName))
                            {
                                objAttachment.DisplayName = objEncAttach.m_strAttachmentFileName;
                            }
                            if (!string.IsNullOrEmpty(objEncAttach.m_strAttachmentFileName))
                            {
                                objAttachment.FileName = objEncAttach.m_strAttachmentFileName;
                            }
                            if (!string.IsNullOrEmpty(objEncAttach.m_strContentId))
                            {
                                objAttachment.set_Fields(0x3712001E, objEncAttach.m_strContentId);
                            }
                            // Each attachment is saved on its own, and the finally block releases
                            // its COM reference even when Save throws.
                            objAttachment.Save();
                        }

                        catch (Exception excp)
                        {

                            EdbEngineExporter.m_objLogFile.Debug(excp.Message);
                            EdbEngineExporter.m_objLogFile.Debug(excp.StackTrace);
                        }
                        finally
                        {
                            if (objAttachment != null)
                            {
                                if (Marshal.IsComObject(objAttachment)) Marshal.ReleaseComObject(objAttachment);
                            }
                            objAttachment = null;
                        }
                    }
                }
                //-- Ajout - # - End - Feb 2011

                if (p_objCalendar.Attendees != null && p_objCalendar.Attendees.Count > 0)
                {
                    // i walks the source attendee list; iRecipient counts only attendees actually
                    // added, so empty entries do not shift later indexes.
                    int i = 0;
                    int iRecipient = 0;
                    for (i = 0; i < p_objCalendar.Attendees.Count; i++)
                    {
                        try
                        {
                            bool isResolveNeeded = true;
                            Attendee objAttendee = (Attendee)p_objCalendar.Attendees[i];
                            // An attendee with neither name nor email is skipped before iRecipient
                            // is incremented, keeping the index aligned with the recipients added.
                            if (string.IsNullOrEmpty(objAttendee.Name) && string.IsNullOrEmpty(objAttendee.EmailID))
                            {
                                continue;
                            }
                            // Incremented before the add. After the first added attendee it is 1,
                            // which addresses that recipient when the item started with no
                            // recipients and the collection is indexed from 1.
                            iRecipient++;

                            // Both branches add the name when there is one and otherwise the
                            // email, so the attendee at index 0 ends up added the same way as the
                            // rest.
                            if (i == 0 && !string.IsNullOrEmpty(objAttendee.Name))
                            {
                                p_rdoAppObj.Recipients.Add(objAttendee.Name);
                            }
                            else
                            {

                                if (!string.IsNullOrEmpty(objAttendee.Name))
                                {
                                    p_rdoAppObj.Recipients.Add(objAttendee.Name);
                                }
                                else if (!string.IsNullOrEmpty(objAttendee.EmailID))
                                {
                                    p_rdoAppObj.Recipients.Add(objAttendee.EmailID);
                                }
                            }
                            // When a name and an email containing "@" both exist, the address is
                            // set directly, and no extra resolution data is written below.
                            if (!string.IsNullOrEmpty(objAttendee.Name) &&
                                !string.IsNullOrEmpty(objAttendee.EmailID) &&
                                 objAttendee.EmailID.IndexOf("@") != -1)
                            {
                                p_rdoAppObj.Recipients[iRecipient].Address = objAttendee.EmailID;
                                isResolveNeeded = false;
                            }
                            if (i == 0)
                            {
                                // Only the attendee at index 0 of the source list receives this
                                // integer recipient property with value 0x0002. If that entry was
                                // skipped as empty, no recipient gets it.
                                p_rdoAppObj.Recipients[iRecipient].set_Fields
                                    ("http://schemas.microsoft.com/mapi/proptag/0x5FFD0003", 0x0002);
                            }

                            // The attendee type from the source is written to every added
                            // recipient.
                            p_rdoAppObj.Recipients[iRecipient].set_Fields
                                ("http://schemas.microsoft.com/mapi/proptag/0x0C150003", objAttendee.AttendeeType);

                            if (isResolveNeeded && !string.IsNullOrEmpty(objAttendee.EmailID))
                            {
                                // Used when the address was not set directly, for example for an
                                // email without "@" or an attendee with only an email.
                                p_rdoAppObj.Recipients[iRecipient].set_Fields
                                    ("http://schemas.microsoft.com/mapi/proptag/0x3003001E", objAttendee.EmailID);
                            }

                        }
                        catch (Exception excp)
                        {

                            EdbEngineExporter.m_objLogFile.Debug(excp.Message);
                            EdbEngineExporter.m_objLogFile.Debug(excp.StackTrace);
                        }

                    }
                    // Resolution runs once after all recipients are added, not per recipient; the
                    // false argument is passed to ResolveAll unchanged.
                    p_rdoAppObj.Recipients.ResolveAll(false);
                }

                try
                {
                    try
                    {
                        // Start and End are set in separate try blocks, so a rejected start time
                        // does not stop the end time from being copied.
                        p_rdoAppObj.Start = p_objCalendar.StartDate;
                    }
                    catch
                    {

                    }

                    try
                    {
                        p_rdoAppObj.End = p_objCalendar.EndDate;
                    }
                    catch
                    {

                    }

                    // Recurrence properties are written only for types 0 to 4. Any other value,
                    // including -1, skips the whole recurrence block.
                    if (!(p_objCalendar.RecurrenceType == -1) && p_objCalendar.RecurrenceType >= 0
                        && p_objCalendar.RecurrenceType <= 4)
                    {

                        try
                        {
                            // Each recurrence value goes into its own named property of the same
                            // property set, each with its own try, so one failure does not block
                            // the others.
                            p_rdoAppObj.set_Fields("http://schemas.microsoft.com/mapi/id/{00062002-0000-0000-C000-000000000046}/82310003", p_objCalendar.RecurrenceType);
                        }
                        catch (Exception excp)
                        {

                            EdbEngineExporter.m_objLogFile.Debug(excp.Message);
                            EdbEngineExporter.m_objLogFile.Debug(excp.StackTrace);
                        }

                        try
                        {
                            if (!string.IsNullOrEmpty(p_objCalendar.RecurrencePattern))
                            {
                                // The pattern text is written only when present; an empty pattern
                                // leaves the property unset even though the type was written.
                                p_rdoAppObj.set_Fields("http://schemas.microsoft.com/mapi/id/{00062002-0000-0000-C000-000000000046}/8232001F", p_objCalendar.RecurrencePattern);
                            }
                        }
                        catch (Exception excp)
                        {

                            EdbEngineExporter.m_objLogFile.Debug(excp.Message);
                            EdbEngineExporter.m_objLogFile.Debug(excp.StackTrace);
                        }

                        try
                        {
                            if (!string.IsNullOrEmpty(p_objCalendar.RecurrenceState))
                            {
                                // RecurrenceState is written only when non-empty, through a
                                // property whose tag carries a binary type.
                                p_rdoAppObj.set_Fields("http://schemas.microsoft.com/mapi/id/{00062002-0000-0000-C000-000000000046}/82160102",
                                                                         p_objCalendar.RecurrenceState);
                            }
                        }
                        catch (Exception excp)
                        {

                            EdbEngineExporter.m_objLogFile.Debug(excp.Message);
                            EdbEngineExporter.m_objLogFile.Debug(excp.StackTrace);
                        }

                        try
                        {
                            if (!string.IsNullOrEmpty(p_objCalendar.TimeZone))
                            {
                                p_rdoAppObj.set_Fields("http://schemas.microsoft.com/mapi/id/{00062002-0000-0000-C000-000000000046}/8234001F",
                                                                        p_objCalendar.TimeZone);
                            }
                        }
                        catch (Exception excp)
                        {

                            EdbEngineExporter.m_objLogFile.Debug(excp.Message);
                            EdbEngineExporter.m_objLogFile.Debug(excp.StackTrace);
                        }

                        try
                        {
                            // A fixed date parsed with the invariant culture marks "no value".
                            // StartTime is written only when it differs, and parsing with the
                            // invariant culture keeps the comparison independent of the machine's
                            // culture.
                            if (p_objCalendar.StartTime != DateTime.Parse("9/1/4500 5:29:00 AM", System.Globalization.CultureInfo.InvariantCulture))
                            {
                                p_rdoAppObj.set_Fields("http://schemas.microsoft.com/mapi/id/{00062002-0000-0000-C000-000000000046}/82350040",
                                                                           p_objCalendar.StartTime);
                            }
                        }
                        catch (Exception excp)
                        {

                            EdbEngineExporter.m_objLogFile.Debug(excp.Message);
                            EdbEngineExporter.m_objLogFile.Debug(excp.StackTrace);
                        }

                        try
                        {
                            // EndTime uses the same "no value" date as StartTime, compared the
                            // same way.
                            if (p_objCalendar.EndTime != DateTime.Parse("9/1/4500 5:29:00 AM", System.Globalization.CultureInfo.InvariantCulture))
                            {
                                p_rdoAppObj.set_Fields("http://schemas.microsoft.com/mapi/id/{00062002-0000-0000-C000-000000000046}/82360040",
                                                                         p_objCalendar.EndTime);
                            }
                        }
                        catch (Exception excp)
                        {

                            EdbEngineExporter.m_objLogFile.Debug(excp.Message);
                            EdbEngineExporter.m_objLogFile.Debug(excp.StackTrace);
                        }

                        try
                        {
                            // The pattern start date is written to a property of a different
                            // property set than the times above, but it is skipped on the same "no
                            // value" date.
                            if (p_objCalendar.PatternStartDate != DateTime.Parse("9/1/4500 5:29:00 AM", System.Globalization.CultureInfo.InvariantCulture))
                            {
                                p_rdoAppObj.set_Fields("http://schemas.microsoft.com/mapi/id/{00062008-0000-0000-C000-000000000046}/85160040",
                                                                                p_objCalendar.PatternStartDate);
                            }
                        }
                        catch (Exception excp)
                        {

                            EdbEngineExporter.m_objLogFile.Debug(excp.Message);
                            EdbEngineExporter.m_objLogFile.Debug(excp.StackTrace);
                        }
                        //4)p_objCalendar.PatternEndDate = 9/1/4500 5:29:00 AM OR 12/31/9999 12:00:00 AM
                        try
                        {
                            // The pattern end date is written only when it is neither of the two
                            // fixed "no value" dates; the next check covers exactly the opposite
                            // case.
                            if (p_objCalendar.PatternEndDate != DateTime.Parse("9/1/4500 5:29:00 AM", System.Globalization.CultureInfo.InvariantCulture) && p_objCalendar.PatternEndDate != DateTime.Parse("12/31/9999 12:00:00 AM", System.Globalization.CultureInfo.InvariantCulture))
                            {
                                p_rdoAppObj.set_Fields("http://schemas.microsoft.com/mapi/id/{00062008-0000-0000-C000-000000000046}/85170040",
                                                                            p_objCalendar.PatternEndDate);
                            }
                            if (p_objCalendar.PatternEndDate == DateTime.Parse("12/31/9999 12:00:00 AM", System.Globalization.CultureInfo.InvariantCulture) || p_objCalendar.PatternEndDate == DateTime.Parse("9/1/4500 5:29:00 AM", System.Globalization.CultureInfo.InvariantCulture))
                            {
                                // When the end date is one of those values, the recurrence pattern
                                // is marked as having no end date instead of getting a stored end.
                                RDORecurrencePattern objPattern = p_rdoAppObj.GetRecurrencePattern();
                                objPattern.NoEndDate = true;
                            }
                        }
                        catch (Exception excp)
                        {

                            EdbEngineExporter.m_objLogFile.Debug(excp.Message);
                            EdbEngineExporter.m_objLogFile.Debug(excp.StackTrace);
                        }

                    }

                    try
                    {
                        // Categories and Importance sit inside the same outer try as the times,
                        // each with its own empty catch.
                        if (!string.IsNullOrEmpty(p_objCalendar.Categories))
                        {
                            p_rdoAppObj.Categories = p_objCalendar.Categories;
                        }
                    }
                    catch (Exception excp)
                    {
                    }
                    try
                    {
                        if (p_objCalendar.Importance >= 0 && p_objCalendar.Importance <= 2) //FEB28
                        {
                            p_rdoAppObj.Importance = p_objCalendar.Importance;
                        }
                    }
                    catch (Exception excp)
                    {
                    }
                }
                catch (Exception excp)
                {
                    // Catches anything thrown in the time and recurrence section outside the inner
                    // try blocks, logs it, and still lets the method return true.
                    EdbEngineExporter.m_objLogFile.Debug(excp.Message);
                    EdbEngineExporter.m_objLogFile.Debug(excp.StackTrace);
                }
                blIsSucceeded = true;
            }
            catch (Exception excp)
            {
                // Only failures in the bodies, subject, location or attendee setup reach here and
                // make the method return false.
                blIsSucceeded = false;
                EdbEngineExporter.m_objLogFile.Error(excp.Message);
                EdbEngineExporter.m_objLogFile.Error(excp.StackTrace);
            }
            return blIsSucceeded;
        }

        /// <summary>
        /// convert EDB note in to RDO note.
        /// </summary>
        /// <param name="p_objNote">this parameter holds object of EdbNote - type struct.</param>
        /// <param name="rdoNoteObj">this parameter holds RDO note object.</param>
        /// <param name="p_strSubjectViewTab">this parameter holds subject view tab of EDB note.</param>
        /// <returns>this function returns<br>(i) True: when it converts EDB note in to RDO note successfully.</br><br>(ii) False: when it does not convert EDB note in to RDO note successfully.</br></returns>
        internal static bool EdbNoteToRDONote(ref EdbNote p_objNote,
                                              ref RDONoteItem rdoNoteObj, string p_strSubjectViewTab)
        {
            // A note gets subject, categories, body, sender, date, color and attachments; only the
            // date and color are protected from failure by a try.
            bool blIsSucceeded = false;
            try
            {
                if (!string.IsNullOrEmpty(p_objNote.strSubject))
                {
                    rdoNoteObj.Subject = p_objNote.strSubject;
                }
                if (!string.IsNullOrEmpty(p_objNote.Categories))
                {
                    rdoNoteObj.Categories = p_objNote.Categories;
                }

                if (!string.IsNullOrEmpty(p_strSubjectViewTab))
                {
                    // A non-empty p_strSubjectViewTab replaces the subject copied from the note
                    // just above.
                    rdoNoteObj.Subject = p_strSubjectViewTab;
                }


                // Non-empty RTF is used as is. Otherwise HTMLBody becomes subject, newline and
                // body joined; for subject "S" and body "B" that is "S", Environment.NewLine, "B".
                if (p_objNote.strRTFBody != null && p_objNote.strRTFBody != "")
                {
                    rdoNoteObj.RTFBody = p_objNote.strRTFBody;
                }
                else
                {
                    rdoNoteObj.HTMLBody = p_objNote.strSubject + Environment.NewLine + p_objNote.strBody;
                }
                // Assigned outside any inner try, so a failure here goes to the outer catch and
                // the method returns false.
                rdoNoteObj.ReceivedByName = p_objNote.strFrom;
                try
                {
                    // SentOn and Color share one try: an unparsable or null date also skips the
                    // color.
                    rdoNoteObj.SentOn = DateTime.Parse(p_objNote.strDate);
                    if (p_objNote.Color >= 0)
                    {
                        // Negative colors are left unset; non-negative values are cast directly to
                        // rdoNoteColor without a range check.
                        rdoNoteObj.Color = (rdoNoteColor)p_objNote.Color;
                    }
                }
                catch (Exception excp)
                {
                }

                // Same temp-file pattern as contact attachments: write the bytes, add the file by
                // path, delete it; failures are ignored per attachment.
                if (p_objNote.objNoteAttachment != null)
                {
                    string strPath = Path.Combine(System.Environment.CurrentDirectory, "temp");
                    int t = 0;
                    int m = p_objNote.objNoteAttachment.Length;
                    t = 0;
                    foreach (EdbAttachment objEncAttach in p_objNote.objNoteAttachment)
                    {
                        try
                        {
                            strPath = GetTempAttachmentPath(Path.Combine(System.Environment.CurrentDirectory, "temp"), objEncAttach.m_strAttachmentFileName);
                            if (!File.Exists(Path.Combine(System.Environment.CurrentDirectory, "temp")))
                            {
                                System.IO.Directory.CreateDirectory(Path.Combine(System.Environment.CurrentDirectory, "temp"));
                            }
                            // FileMode.Create overwrites a leftover file of the same name from an
                            // earlier attachment.
                            System.IO.FileStream k = new FileStream(strPath, FileMode.Create);
                            System.IO.BinaryWriter writer = new System.IO.BinaryWriter(k);
                            if (objEncAttach.m_btAttachmentData != null)
                            {
                                writer.Write(objEncAttach.m_btAttachmentData);
                            }
                            writer.Close();
                            rdoNoteObj.Attachments.Add(strPath, null, null, null);
                            File.Delete(strPath);
                        }
                        catch (Exception excp)
                        {
                        }
                        t = t + 1;
                    }
                }

                blIsSucceeded = true;
            }
            catch (Exception excp)
            {
                EdbEngineExporter.m_objLogFile.Error(excp.Message);
                EdbEngineExporter.m_objLogFile.Error(excp.StackTrace);
            }
            return blIsSucceeded;
        }

        /// <summary>
        /// convert EDB journal in to RDO journal.
        /// </summary>
        /// <param name="p_objJournal">this parameter holds object of EdbJournal - type struct.</param>
        /// <param name="p_rdoJrnlObj">this parameter holds RDO Journal object.</param>
        /// <param name="p_strStart">this parameter holds start time of EDB journal.</param>
        /// <returns>this function returns<br>(i) True: when it converts EDB journal in to RDO journal successfully.</br><br>(ii) False: when it does not converts EDB journal in to RDO journal successfully.</br></returns>
        internal static bool EdbJournalToRDOJournal(ref EdbJournal p_objJournal, ref RDOJournalItem p_rdoJrnlObj, string p_strStart)
        {
            // Journal fields are copied one per try block with empty catches, so the method
            // returns true unless the attachment setup throws outside them.
            bool blIsSucceeded = false;
            try
            {

                try
                {
                    // Only a positive duration is copied; zero or negative leaves the item's
                    // default.
                    if (p_objJournal.Duration > 0)
                    {
                        p_rdoJrnlObj.Duration = p_objJournal.Duration;
                    }
                }
                catch (Exception excp)
                {

                }

                try
                {
                    // Non-empty RTF wins; otherwise strBody goes into HTMLBody, even when it is
                    // null or plain text.
                    if (p_objJournal.strRTFBody != "" && p_objJournal.strRTFBody != null)
                    {
                        p_rdoJrnlObj.RTFBody = p_objJournal.strRTFBody;
                    }
                    else
                    {
                        p_rdoJrnlObj.HTMLBody = p_objJournal.strBody;
                    }
                }
                catch (Exception excp)
                {

                }

                try
                {
                    if (!string.IsNullOrEmpty(p_objJournal.strSubject))
                    {
                        p_rdoJrnlObj.Subject = p_objJournal.strSubject;
                    }
                }
                catch (Exception excp)
                {

                }

                try
                {
                    if (!string.IsNullOrEmpty(p_objJournal.strFrom))
                    {
                        p_rdoJrnlObj.ReceivedByName = p_objJournal.strFrom;
                    }
                }
                catch (Exception excp)
                {

                }

                try
                {
                    if (!string.IsNullOrEmpty(p_objJournal.EntryType))
                    {
                        // The source entry type text is assigned directly to the journal Type.
                        p_rdoJrnlObj.Type = p_objJournal.EntryType;
                    }
                }
                catch (Exception excp)
                {

                }

                try
                {
                    if (!string.IsNullOrEmpty(p_objJournal.Categories))
                    {
                        p_rdoJrnlObj.Categories = p_objJournal.Categories;
                    }
                }
                catch (Exception excp)
                {

                }

                try
                {
                    if (!string.IsNullOrEmpty(p_objJournal.Companies))
                    {
                        p_rdoJrnlObj.Companies = p_objJournal.Companies;
                    }
                    // Importance shares a try with Companies, so an exception when setting
                    // Companies skips importance as well.
                    if (p_objJournal.Importance >= 0 && p_objJournal.Importance <= 2) //FEB28
                    {
                        p_rdoJrnlObj.Importance = p_objJournal.Importance;
                    }
                }
                catch (Exception excp)
                {
                }


                try
                {
                    // StartTime is compared with a value parsed from text with the current
                    // culture. When it equals that value, the start is taken from the p_strStart
                    // text instead.
                    if (p_objJournal.StartTime != DateTime.Parse("1/1/0001 12:00:00 AM"))//FEB28
                    {
                        p_rdoJrnlObj.Start = p_objJournal.StartTime;
                    }
                    else
                    {
                        // An unparsable or null p_strStart throws here, and Start is left unset.
                        p_rdoJrnlObj.Start = DateTime.Parse(p_strStart);
                    }
                }
                catch (Exception excp)
                {

                }

                // Attachments follow the same temp-file pattern as notes and contacts, with
                // failures ignored per attachment.
                if (p_objJournal.objJrnlAttachment != null)
                {
                    string strPath = Path.Combine(System.Environment.CurrentDirectory, "temp");
                    int t = 0;
                    int m = p_objJournal.objJrnlAttachment.Length;
                    t = 0;
                    foreach (EdbAttachment objEncAttach in p_objJournal.objJrnlAttachment)
                    {
                        try
                        {
                            strPath = GetTempAttachmentPath(Path.Combine(System.Environment.CurrentDirectory, "temp"), objEncAttach.m_strAttachmentFileName);
                            if (!File.Exists(Path.Combine(System.Environment.CurrentDirectory, "temp")))
                            {
                                System.IO.Directory.CreateDirectory(Path.Combine(System.Environment.CurrentDirectory, "temp"));
                            }
                            System.IO.FileStream k = new FileStream(strPath, FileMode.Create);
                            System.IO.BinaryWriter writer = new System.IO.BinaryWriter(k);
                            if (objEncAttach.m_btAttachmentData != null)
                            {
                                writer.Write(objEncAttach.m_btAttachmentData);
                            }
                            writer.Close();
                            p_rdoJrnlObj.Attachments.Add(strPath, null, null, null);
                            File.Delete(strPath);
                        }
                        catch (Exception excp)
                        {
                        }
                        t = t + 1;
                    }
                }

                blIsSucceeded = true;
            }
            catch (Exception excp)
            {
                EdbEngineExporter.m_objLogFile.Error(excp.Message);
                EdbEngineExporter.m_objLogFile.Error(excp.StackTrace);
            }
            return blIsSucceeded;
        }

        /// <summary>
        /// convert EDB task in to RDO task.
        /// </summary>
        /// <param name="p_objTask">this parameter holds object of EdbTask - type struct.</param>
        /// <param name="p_rdoTaskObj">this parameter holds RDO task object.</param>
        /// <returns>this function returns<br>(i) True: when it converts EDB task in to RDO task successfully.</br><br>(ii) False: when it does not convert EDB task in to RDO task successfully.</br></returns>
        internal static bool EdbTaskToRDOTask(ref EdbTask p_objTask, ref RDOTaskItem p_rdoTaskObj)
        {
            // Task conversion copies body, subject, sender, billing, recurrence, dates, owner,
            // categories, companies, mileage, progress, status, importance, flag, recipients, then
            // a raw body and attachments, in that order.
            bool blIsSucceeded = false;
            string strTo = null;
            string strCC = null;
            string strBCC = null;
            int i = 1;
            int n = 0;
            try
            {

                try
                {
                    // Non-empty RTF wins; otherwise strBody goes into HTMLBody. The raw-byte step
                    // further down can replace this body.
                    if (p_objTask.strRTFBody != "" && p_objTask.strRTFBody != null)
                    {
                        p_rdoTaskObj.RTFBody = p_objTask.strRTFBody;
                    }
                    else
                    {
                        p_rdoTaskObj.HTMLBody = p_objTask.strBody;
                    }
                }
                catch (Exception excp)
                {
                }


                try
                {
                    if (!string.IsNullOrEmpty(p_objTask.strSubject))
                    {
                        p_rdoTaskObj.Subject = p_objTask.strSubject;
                    }
                }
                catch (Exception excp)
                {
                }

                try
                {
                    if (!string.IsNullOrEmpty(p_objTask.strFrom))
                    {
                        p_rdoTaskObj.ReceivedByName = p_objTask.strFrom;
                    }
                }
                catch (Exception excp)
                {
                }

                try
                {
                    if (!string.IsNullOrEmpty(p_objTask.BillingInformation))
                    {
                        p_rdoTaskObj.BillingInformation = p_objTask.BillingInformation;
                    }
                }
                catch (Exception excp)
                {
                }
                try
                {
                    if (!string.IsNullOrEmpty(p_objTask.Recurrence))
                    {
                        // Recurrence data is written as a binary named property of the task
                        // property set when the source text is non-empty.
                        p_rdoTaskObj.set_Fields("http://schemas.microsoft.com/mapi/id/{00062003-0000-0000-C000-000000000046}/81160102",
                                                p_objTask.Recurrence);
                    }
                }
                catch (Exception excp)
                {
                    EdbEngineExporter.m_objLogFile.Debug(excp.Message);
                    EdbEngineExporter.m_objLogFile.Debug(excp.StackTrace);
                }

                try
                {
                    if (p_objTask.strSentDate != null && p_objTask.strSentDate != "")
                    {
                        // The sent date is parsed from text with the current culture; a parse
                        // failure leaves SentOn unset.
                        p_rdoTaskObj.SentOn = DateTime.Parse(p_objTask.strSentDate);
                    }
                }
                catch (Exception excp)
                {
                }


                try
                {
                    // StartDate and DueDate share one try, so a rejected start date also skips the
                    // due date.
                    p_rdoTaskObj.StartDate = p_objTask.StartDate;
                    p_rdoTaskObj.DueDate = p_objTask.DueDate;
                }
                catch (Exception excp)
                {
                }

                try
                {
                    if (!string.IsNullOrEmpty(p_objTask.Owner))
                    {
                        p_rdoTaskObj.Owner = p_objTask.Owner;
                    }
                }
                catch (Exception excp)
                {
                }

                try
                {
                    if (!string.IsNullOrEmpty(p_objTask.BillingInformation))
                    {
                        p_rdoTaskObj.BillingInformation = p_objTask.BillingInformation;
                    }
                }
                catch (Exception excp)
                {
                }

                try
                {
                    if (!string.IsNullOrEmpty(p_objTask.Categories))
                    {
                        p_rdoTaskObj.Categories = p_objTask.Categories;
                    }
                }
                catch (Exception excp)
                {
                }

                try
                {
                    if (!string.IsNullOrEmpty(p_objTask.Companies))
                    {
                        p_rdoTaskObj.Companies = p_objTask.Companies;
                    }
                }
                catch (Exception excp)
                {
                }

                try
                {
                    if (!string.IsNullOrEmpty(p_objTask.Mileage))
                    {
                        p_rdoTaskObj.Mileage = p_objTask.Mileage;
                    }
                }
                catch (Exception excp)
                {
                }

                try
                {
                    // Percent complete is copied only when it lies between 0 and 100 inclusive.
                    if (p_objTask.PercentComplete >= 0 && p_objTask.PercentComplete <= 100) //FEB28
                    {
                        p_rdoTaskObj.PercentComplete = p_objTask.PercentComplete;
                    }
                }
                catch (Exception excp)
                {
                }

                try
                {
                    // Only positive status values are cast to rdoTaskStatus; 0 or a negative value
                    // keeps the item's default status.
                    if (p_objTask.TaskStatus > 0)
                    {
                        p_rdoTaskObj.Status = (rdoTaskStatus)p_objTask.TaskStatus;
                    }
                }
                catch (Exception excp)
                {

                }

                try
                {
                    // Importance and FlagRequest share one try, so a rejected importance also
                    // skips the flag request.
                    if (p_objTask.Importance >= 0 && p_objTask.Importance <= 2) //FEB28
                    {
                        p_rdoTaskObj.Importance = p_objTask.Importance;
                    }
                    if (!string.IsNullOrEmpty(p_objTask.FlagRequest))
                    {
                        p_rdoTaskObj.FlagRequest = p_objTask.FlagRequest;
                    }
                }
                catch (Exception excp)
                {
                }


                #region "BCC"
                // The three recipient lists share one try, so an exception while building BCC
                // skips CC and To as well.
                try
                {
                    if (p_objTask.BCC != null && p_objTask.BCC.Length > 0)
                    {
                        // i is not reset before this list and still holds its starting value of 1,
                        // so positions count from the list start as in CC and To.
                        int nRecipientCount = p_objTask.BCC.Length;
                        n = 0;
                        foreach (EdbRecipient objRecipient in p_objTask.BCC)
                        {
                            if (!string.IsNullOrEmpty(objRecipient.strEmail))
                            {
                                strBCC += objRecipient.strEmail;
                                if (i != nRecipientCount)
                                {
                                    strBCC += ";";
                                }
                            }
                            else if (!string.IsNullOrEmpty(objRecipient.strName))
                            {
                                strBCC += objRecipient.strName;
                                if (i != nRecipientCount)
                                {
                                    strBCC += ";";
                                }
                            }

                            i = i + 1;
                            n = n + 1;
                        }
                        // Same join rule as in the mail converter: email when present, else name,
                        // with ";" between positions.
                        p_rdoTaskObj.BCC = strBCC;
                    }
                    #endregion

                    #region "CC"
                    if (p_objTask.CC != null && p_objTask.CC.Length > 0)
                    {
                        // Reset so the CC positions start at 1 again after the BCC loop advanced
                        // i.
                        i = 1;
                        int nRecipientCount = p_objTask.CC.Length;
                        n = 0;
                        foreach (EdbRecipient objRecipient in p_objTask.CC)
                        {
                            if (!string.IsNullOrEmpty(objRecipient.strEmail))
                            {
                                strCC += objRecipient.strEmail;
                                if (i != nRecipientCount)
                                {
                                    strCC += ";";
                                }
                            }
                            else if (!string.IsNullOrEmpty(objRecipient.strName))
                            {
                                strCC += objRecipient.strName;
                                if (i != nRecipientCount)
                                {
                                    strCC += ";";
                                }
                            }

                            i = i + 1;
                            n = n + 1;
                        }
                        p_rdoTaskObj.CC = strCC;
                    }
                    #endregion

                    #region "To"
                    if (p_objTask.To != null && p_objTask.To.Length > 0)
                    {
                        // Reset again for the To list; the last position in each list gets no
                        // trailing separator.
                        i = 1;
                        int nRecipientCount = p_objTask.To.Length;
                        n = 0;
                        foreach (EdbRecipient objRecipient in p_objTask.To)
                        {
                            if (!string.IsNullOrEmpty(objRecipient.strEmail))
                            {
                                strTo += objRecipient.strEmail;
                                if (i != nRecipientCount)
                                {
                                    strTo += ";";
                                }
                            }
                            else if (!string.IsNullOrEmpty(objRecipient.strName))
                            {
                                strTo += objRecipient.strName;
                                if (i != nRecipientCount)
                                {
                                    strTo += ";";
                                }
                            }

                            i = i + 1;
                            n = n + 1;
                        }
                        p_rdoTaskObj.To = strTo;
                    }
                    #endregion
                }
                catch (Exception excp)
                {

                    EdbEngineExporter.m_objLogFile.Debug(excp.Message);
                    EdbEngineExporter.m_objLogFile.Debug(excp.StackTrace);
                }
                try
                {
                    // Runs after the body assignment above, so when raw bytes exist and one branch
                    // succeeds, it replaces that body.
                    if (p_objTask.bytArrMessageBody != null && p_objTask.bytArrMessageBody.Length > 0)
                    {
                        string strRefBody = (new UTF8Encoding()).GetString(p_objTask.bytArrMessageBody);
                        string strCharSet = "";
                        // getCharSet scans the UTF-8 reading of the bytes; the value it returns
                        // decides how the bytes are turned into text.
                        strCharSet = getCharSet(strRefBody);
                        if (strCharSet != "")
                        {
                            // Converts the bytes from the named encoding to UTF-8 and decodes
                            // them. For example, a body declaring windows-1252 is re-encoded
                            // before becoming HTMLBody. An unknown name makes GetEncoding throw,
                            // which is logged.
                            p_rdoTaskObj.HTMLBody = System.Text.Encoding.UTF8.GetString(System.Text.Encoding.Convert(System.Text.Encoding.GetEncoding(strCharSet), System.Text.Encoding.UTF8, p_objTask.bytArrMessageBody));
                        }
                        else
                        {
                            // Reached when "charset=" is present but getCharSet found no
                            // terminator. Unless the exact lower-case "charset=utf-8" is present,
                            // the bytes are read as UTF-8 into HTMLBody.
                            if (!strRefBody.Contains("charset=utf-8") && strRefBody.Contains("charset="))
                            {
                                p_rdoTaskObj.HTMLBody = (new UTF8Encoding()).GetString(p_objTask.bytArrMessageBody);
                            }
                            else
                            {
                                // With no charset marker at all, or with "charset=utf-8", the raw
                                // bytes are stored unchanged in the binary property used by the
                                // mail converter.
                                p_rdoTaskObj.set_Fields("http://schemas.microsoft.com/mapi/proptag/0x10130102", p_objTask.bytArrMessageBody);
                            }
                        }
                    }
                }
                catch (Exception excp)
                {
                    EdbEngineExporter.m_objLogFile.Debug(excp.Message);
                    EdbEngineExporter.m_objLogFile.Debug(excp.StackTrace);

                }
                //Task attachment
                if (p_objTask.objTaskAttachment != null)
                {
                    RDOAttachment objAttachment = null;
                    bool blIsInlinePicture = false;
                    // Counts inline attachments for the same all-inline test the mail converter
                    // performs after its loop.
                    int iProcessedInlineAttachmentCount = 0;

                    string strPath = Path.Combine(System.Environment.CurrentDirectory, "temp");
                    int t = 0;
                    int m = p_objTask.objTaskAttachment.Length;
                    t = 0;
                    foreach (EdbAttachment objEncAttach in p_objTask.objTaskAttachment)
                    {
                        // Null entries are skipped but still counted in the array length used by
                        // the all-inline test.
                        if (objEncAttach == null)
                        {
                            continue;
                        }
                        else if (objEncAttach.m_strContentId != null && objEncAttach.m_btAttachmentData != null)
                        {
                            try
                            {
                                // The byte-array path is taken even for an empty content id, as
                                // long as it is not null; such an attachment can never be inline.
                                objAttachment = p_rdoTaskObj.Attachments.Add(
                                    objEncAttach.m_btAttachmentData, null, null, objEncAttach.m_strAttachmentFileName);

                                blIsInlinePicture = false;
                                if (objEncAttach.m_btAttachmentData.Length > 0)
                                {

                                    objAttachment.AsArray = objEncAttach.m_btAttachmentData;
                                }

                                if (!string.IsNullOrEmpty(objEncAttach.m_strAttachmentFileName))
                                {
                                    objAttachment.DisplayName = objEncAttach.m_strAttachmentFileName;
                                }

                                if (!string.IsNullOrEmpty(objEncAttach.m_strAttachmentFileName))
                                {
                                    objAttachment.FileName = objEncAttach.m_strAttachmentFileName;
                                }

                                if (!string.IsNullOrEmpty(objEncAttach.m_strContentId))
                                {
                                    objAttachment.set_Fields(0x3712001E, objEncAttach.m_strContentId);

                                    // Inline only when the task's current HTML body, possibly
                                    // replaced by the raw-byte step above, contains the content id
                                    // text.
                                    if (p_rdoTaskObj.HTMLBody != null &&
                                        p_rdoTaskObj.HTMLBody.IndexOf(objEncAttach.m_strContentId) != -1)
                                    {
                                        blIsInlinePicture = true;
                                        iProcessedInlineAttachmentCount = iProcessedInlineAttachmentCount + 1;
                                    }

                                }
                                if (blIsInlinePicture && objEncAttach.IsHidden)
                                {
                                    objAttachment.Hidden = objEncAttach.IsHidden;
                                }
                                // Each byte-array attachment is saved on its own before its COM
                                // reference is released.
                                objAttachment.Save();
                            }

                            catch (Exception excp)
                            {
                                EdbEngineExporter.m_objLogFile.Debug(excp.Message);
                                EdbEngineExporter.m_objLogFile.Debug(excp.StackTrace);
                                // continue inside catch still runs the finally block first, so the
                                // attachment reference is released before the next entry.
                                continue;
                            }
                            finally
                            {
                                if (objAttachment != null)
                                {
                                    if (Marshal.IsComObject(objAttachment)) Marshal.ReleaseComObject(objAttachment);
                                }
                                objAttachment = null;
                            }
                        }
                        else
                        {
                            try
                            {
                                // Reached for attachments lacking a content id or lacking data;
                                // with null data an empty file is written and attached.
                                strPath = GetTempAttachmentPath(Path.Combine(System.Environment.CurrentDirectory, "temp"), objEncAttach.m_strAttachmentFileName);
                                if (!File.Exists(Path.Combine(System.Environment.CurrentDirectory, "temp")))
                                {
                                    System.IO.Directory.CreateDirectory(Path.Combine(System.Environment.CurrentDirectory, "temp"));
                                }
                                System.IO.FileStream k = new FileStream(strPath, FileMode.Create);
                                System.IO.BinaryWriter writer = new System.IO.BinaryWriter(k);
                                if (objEncAttach.m_btAttachmentData != null)
                                {
                                    writer.Write(objEncAttach.m_btAttachmentData);
                                }
                                writer.Close();
                                p_rdoTaskObj.Attachments.Add(strPath, null, null, null);
                                // The temp file is deleted only after the add succeeds; errors in
                                // this path are logged at Error level.
                                File.Delete(strPath);
                            }
                            catch (Exception excp)
                            {
                                EdbEngineExporter.m_objLogFile.Error(excp.Message);
                            }
                        }
                    }

                    try
                    {
                        // Same test as for mail: the boolean property is set only when every array
                        // entry, nulls included, was counted as inline.
                        if (iProcessedInlineAttachmentCount == p_objTask.objTaskAttachment.Length)
                        {
                            p_rdoTaskObj.set_Fields("http://schemas.microsoft.com/mapi/id/{00062008-0000-0000-C000-000000000046}/8514000B", true);
                        }
                    }
                    catch (Exception excp)
                    {
                        // do nothing important point
                    }
                }
                // Reached unless something outside the inner try blocks threw; per-field and
                // per-attachment failures do not change the result.
                blIsSucceeded = true;
            }
            catch (Exception excp)
            {
                EdbEngineExporter.m_objLogFile.Error(excp.Message);
                EdbEngineExporter.m_objLogFile.Error(excp.StackTrace);
            }
            return blIsSucceeded;
        }
    }
}
