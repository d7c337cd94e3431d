// Stand-in for Outlook Redemption's items (RDOMail and the item kinds, attachments, recipients); see RDOSession.cs.
// An item lives in memory until Save() writes it as "#NNNN.txt" in its folder: its class, every property and field
// that was set, its recipients and attachments, then Body, HTMLBody and RTFBody; the attachments' data go to the
// directory "#NNNN attachments" beside it (an embedded message as its text). Unsaved items leave nothing.
// Properties behave as over COM: an unset string reads "", an unset date 1899-12-30, dates pass through VT_DATE.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text;

namespace Redemption
{
    public enum rdoItemType
    {
        olMailItem = 0,
        olAppointmentItem = 1,
        olContactItem = 2,
        olTaskItem = 3,
        olJournalItem = 4,
        olNoteItem = 5
    }

    public enum rdoAttachmentType
    {
        olEmbeddeditem = 5
    }

    public enum rdoGender
    {
        olUnspecified = 0,
        olFemale = 1,
        olMale = 2
    }

    /// <summary>
    /// This stub's rdoNoteColor declares no members, unlike Redemption's, which names the note
    /// colors (olBlue through olWhite); a Color set through RDONoteItem holds whatever value was
    /// cast to the enum.
    /// </summary>
    public enum rdoNoteColor
    {
    }

    /// <summary>
    /// This stub's rdoTaskStatus declares no members, unlike Redemption's, which names the task
    /// states from olTaskNotStarted to olTaskDeferred.
    /// </summary>
    public enum rdoTaskStatus
    {
    }

    /// <summary>Named properties and MAPI fields of an item, an attachment or a recipient, kept as COM keeps them.</summary>
    public abstract class RDOPropertyBag
    {
        internal readonly SortedDictionary<string, object> m_hshProps = new SortedDictionary<string, object>(StringComparer.Ordinal);

        protected string S([CallerMemberName] string p_strName = null)
        {
            object objValue;
            return m_hshProps.TryGetValue(p_strName, out objValue) ? (string)objValue ?? "" : "";
        }

        protected DateTime D([CallerMemberName] string p_strName = null)
        {
            object objValue;
            return m_hshProps.TryGetValue(p_strName, out objValue) ? (DateTime)objValue : DateTime.FromOADate(0);
        }

        protected T V<T>([CallerMemberName] string p_strName = null)
        {
            object objValue;
            return m_hshProps.TryGetValue(p_strName, out objValue) ? (T)objValue : default(T);
        }

        /// <summary>Sets a property; a date goes through VT_DATE (DateTime.MinValue reads back as 1899-12-30, years 1-99 throw).</summary>
        protected internal void Set(object p_objValue, [CallerMemberName] string p_strName = null)
        {
            m_hshProps[p_strName] = p_objValue is DateTime ? DateTime.FromOADate(((DateTime)p_objValue).ToOADate()) : p_objValue;
        }

        /// <summary>Sets a MAPI property by tag (an int tag is named 0xXXXXXXXX) or by DASL / schema name.</summary>
        public void set_Fields(object PropTag, object Value)
        {
            Set(Value, "Field " + (PropTag is int ? "0x" + ((int)PropTag).ToString("X8") : PropTag.ToString()));
        }

        /// <summary>Appends "prefix name: value suffix" for each property and field (the bodies are written apart).</summary>
        internal void AppendProperties(StringBuilder p_sbText, string p_strPrefix, string p_strSuffix)
        {
            foreach (KeyValuePair<string, object> kvProp in m_hshProps)
            {
                if (kvProp.Key != "Body" && kvProp.Key != "HTMLBody" && kvProp.Key != "RTFBody")
                {
                    p_sbText.Append(p_strPrefix).Append(kvProp.Key).Append(": ").Append(Format(kvProp.Value)).Append(p_strSuffix);
                }
            }
        }

        private static string Format(object p_objValue)
        {
            if (p_objValue is DateTime)
            {
                return ((DateTime)p_objValue).ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
            }
            if (p_objValue is byte[])
            {
                return ((byte[])p_objValue).Length + " bytes";
            }
            return Convert.ToString(p_objValue, CultureInfo.InvariantCulture).Replace("\n", "\n\t");
        }
    }

    public class RDOMail : RDOPropertyBag
    {
        private const string PR_HTML = "Field http://schemas.microsoft.com/mapi/proptag/0x10130102";
        private static readonly string[] s_arrBodies = { "Body", "HTMLBody", "RTFBody" };
        private readonly string m_strClass;
        private RDOFolder m_objFolder;
        private string m_strFile;

        internal RDOMail(RDOFolder p_objFolder, string p_strClass)
        {
            m_objFolder = p_objFolder;
            m_strClass = p_strClass;
            Attachments = new RDOAttachments();
            Recipients = new RDORecipients();
        }

        public string Subject { get { return S(); } set { Set(value); } }
        public string Body { get { return S(); } set { Set(value); } }
        public string RTFBody { get { return S(); } set { Set(value); } }
        public string To { get { return S(); } set { Set(value); } }
        public string CC { get { return S(); } set { Set(value); } }
        public string BCC { get { return S(); } set { Set(value); } }
        public string SenderName { get { return S(); } set { Set(value); } }
        public string SenderEmailAddress { get { return S(); } set { Set(value); } }
        public string FlagRequest { get { return S(); } set { Set(value); } }
        public string Categories { get { return S(); } set { Set(value); } }
        public string ReceivedByName { get { return S(); } set { Set(value); } }
        public DateTime SentOn { get { return D(); } set { Set(value); } }
        public DateTime ReceivedTime { get { return D(); } set { Set(value); } }
        public DateTime DeferredDeliveryTime { get { return D(); } set { Set(value); } }
        public bool Sent { get { return V<bool>(); } set { Set(value); } }
        public int Importance { get { return V<int>(); } set { Set(value); } }
        public int Sensitivity { get { return V<int>(); } set { Set(value); } }
        public int FlagStatus { get { return V<int>(); } set { Set(value); } }
        public int InternetCodepage { get { return V<int>(); } set { Set(value); } }

        /// <summary>The HTML set through HTMLBody, else PR_HTML decoded with InternetCodepage, else "".</summary>
        public string HTMLBody
        {
            get
            {
                object objHtml;
                if (m_hshProps.ContainsKey("HTMLBody") || !m_hshProps.TryGetValue(PR_HTML, out objHtml))
                {
                    return S();
                }
                return Encoding.GetEncoding(InternetCodepage == 0 ? 65001 : InternetCodepage).GetString((byte[])objHtml);
            }
            set { Set(value); }
        }

        /// <summary>The folder the item is in.</summary>
        public object Parent
        {
            get { return m_objFolder; }
        }

        public RDOAttachments Attachments { get; }

        public RDORecipients Recipients { get; }

        /// <summary>Writes the item into its folder (a second Save rewrites the same file).</summary>
        public void Save()
        {
            if (m_strFile == null)
            {
                m_strFile = m_objFolder.NewItemPath();
            }
            File.WriteAllText(m_strFile, Text());
            string strAttachDir = AttachmentDirectory(m_strFile);
            if (Directory.Exists(strAttachDir))
            {
                Directory.Delete(strAttachDir, true);
            }
            for (int iAttach = 0; iAttach < Attachments.m_lstItems.Count; iAttach++)
            {
                Directory.CreateDirectory(strAttachDir);
                RDOAttachment objAttach = Attachments.m_lstItems[iAttach];
                File.WriteAllBytes(Path.Combine(strAttachDir, (iAttach + 1) + " " + RDOFolder.Escape(objAttach.Name)), objAttach.m_btData ?? new byte[0]);
            }
        }

        /// <summary>Moves the item into another folder: a saved item's file goes with it.</summary>
        public RDOMail Move(RDOFolder DestFolder)
        {
            bool bOtherFolder = DestFolder.m_strDir != m_objFolder.m_strDir;
            m_objFolder = DestFolder;
            if (m_strFile != null && bOtherFolder)
            {
                string strNewFile = DestFolder.NewItemPath();
                File.Move(m_strFile, strNewFile);
                if (Directory.Exists(AttachmentDirectory(m_strFile)))
                {
                    Directory.Move(AttachmentDirectory(m_strFile), AttachmentDirectory(strNewFile));
                }
                m_strFile = strNewFile;
            }
            return this;
        }

        /// <summary>The item as it is written: class, properties and fields, recipients, attachments, bodies.</summary>
        internal string Text()
        {
            StringBuilder sbItem = new StringBuilder("Class: " + m_strClass + Environment.NewLine);
            AppendProperties(sbItem, "", Environment.NewLine);
            for (int iRecip = 1; iRecip <= Recipients.m_lstItems.Count; iRecip++)
            {
                sbItem.Append("Recipient ").Append(iRecip).Append(": ").Append(Recipients.m_lstItems[iRecip - 1].Text()).Append(Environment.NewLine);
            }
            for (int iAttach = 1; iAttach <= Attachments.m_lstItems.Count; iAttach++)
            {
                sbItem.Append("Attachment ").Append(iAttach).Append(": ").Append(Attachments.m_lstItems[iAttach - 1].Text()).Append(Environment.NewLine);
            }
            foreach (string strBody in s_arrBodies)
            {
                string strText = strBody == "HTMLBody" ? HTMLBody : (string)(m_hshProps.ContainsKey(strBody) ? m_hshProps[strBody] : "");
                if (!string.IsNullOrEmpty(strText))
                {
                    sbItem.Append("--- ").Append(strBody).Append(" ---").Append(Environment.NewLine).Append(strText).Append(Environment.NewLine);
                }
            }
            return sbItem.ToString();
        }

        private static string AttachmentDirectory(string p_strItemFile)
        {
            return Path.ChangeExtension(p_strItemFile, null) + " attachments";
        }
    }

    public class RDONoteItem : RDOMail
    {
        internal RDONoteItem(RDOFolder p_objFolder) : base(p_objFolder, "IPM.StickyNote") { }

        public rdoNoteColor Color { get { return V<rdoNoteColor>(); } set { Set(value); } }
    }

    public class RDOJournalItem : RDOMail
    {
        internal RDOJournalItem(RDOFolder p_objFolder) : base(p_objFolder, "IPM.Activity") { }

        public int Duration { get { return V<int>(); } set { Set(value); } }
        public string Type { get { return S(); } set { Set(value); } }
        public string Companies { get { return S(); } set { Set(value); } }
        public DateTime Start { get { return D(); } set { Set(value); } }
    }

    public class RDOTaskItem : RDOMail
    {
        internal RDOTaskItem(RDOFolder p_objFolder) : base(p_objFolder, "IPM.Task") { }

        public DateTime StartDate { get { return D(); } set { Set(value); } }
        public DateTime DueDate { get { return D(); } set { Set(value); } }
        public int PercentComplete { get { return V<int>(); } set { Set(value); } }
        public rdoTaskStatus Status { get { return V<rdoTaskStatus>(); } set { Set(value); } }
        public string Owner { get { return S(); } set { Set(value); } }
        public string Mileage { get { return S(); } set { Set(value); } }
        public string BillingInformation { get { return S(); } set { Set(value); } }
        public string Companies { get { return S(); } set { Set(value); } }
    }

    public class RDOAppointmentItem : RDOMail
    {
        internal RDOAppointmentItem(RDOFolder p_objFolder) : base(p_objFolder, "IPM.Appointment") { }

        public DateTime Start { get { return D(); } set { Set(value); } }
        public DateTime End { get { return D(); } set { Set(value); } }
        public string Location { get { return S(); } set { Set(value); } }

        public RDORecurrencePattern GetRecurrencePattern()
        {
            return new RDORecurrencePattern(this);
        }
    }

    /// <summary>The recurrence of an appointment; what is set on it is kept with the appointment.</summary>
    public class RDORecurrencePattern
    {
        private readonly RDOAppointmentItem m_objItem;

        internal RDORecurrencePattern(RDOAppointmentItem p_objItem)
        {
            m_objItem = p_objItem;
        }

        public bool NoEndDate { set { m_objItem.Set(value, "RecurrencePattern.NoEndDate"); } }
    }

    public class RDOContactItem : RDOMail
    {
        internal RDOContactItem(RDOFolder p_objFolder) : base(p_objFolder, "IPM.Contact") { }

        public rdoGender Gender { get { return V<rdoGender>(); } set { Set(value); } }
        public DateTime Birthday { get { return D(); } set { Set(value); } }
        public DateTime Anniversary { get { return D(); } set { Set(value); } }

        /// <summary>Adds the picture file as the contact's picture attachment (read at once).</summary>
        public void AddPicture(string Path)
        {
            Attachments.Add(Path, null, null, null).FileName = "ContactPicture" + System.IO.Path.GetExtension(Path);
        }

        public string ContactAccount { get { return S(); } set { Set(value); } }
        public string Children { get { return S(); } set { Set(value); } }
        public string ComputerNetworkName { get { return S(); } set { Set(value); } }
        public string Language { get { return S(); } set { Set(value); } }
        public string FullName { get { return S(); } set { Set(value); } }
        public string Title { get { return S(); } set { Set(value); } }
        public string Suffix { get { return S(); } set { Set(value); } }
        public string FirstName { get { return S(); } set { Set(value); } }
        public string Spouse { get { return S(); } set { Set(value); } }
        public string MiddleName { get { return S(); } set { Set(value); } }
        public string NickName { get { return S(); } set { Set(value); } }
        public string Mileage { get { return S(); } set { Set(value); } }
        public string LastName { get { return S(); } set { Set(value); } }
        public string Email1DisplayName { get { return S(); } set { Set(value); } }
        public string AssistantName { get { return S(); } set { Set(value); } }
        public string AssistantTelephoneNumber { get { return S(); } set { Set(value); } }
        public string ManagerName { get { return S(); } set { Set(value); } }
        public string BillingInformation { get { return S(); } set { Set(value); } }
        public string BusinessTelephoneNumber { get { return S(); } set { Set(value); } }
        public string Business2TelephoneNumber { get { return S(); } set { Set(value); } }
        public string CallbackTelephoneNumber { get { return S(); } set { Set(value); } }
        public string CompanyName { get { return S(); } set { Set(value); } }
        public string CompanyMainTelephoneNumber { get { return S(); } set { Set(value); } }
        public string Department { get { return S(); } set { Set(value); } }
        public string WebPage { get { return S(); } set { Set(value); } }
        public string Email1Address { get { return S(); } set { Set(value); } }
        public string Email2Address { get { return S(); } set { Set(value); } }
        public string Email2DisplayName { get { return S(); } set { Set(value); } }
        public string Email3Address { get { return S(); } set { Set(value); } }
        public string Email3DisplayName { get { return S(); } set { Set(value); } }
        public string Hobby { get { return S(); } set { Set(value); } }
        public string HomeTelephoneNumber { get { return S(); } set { Set(value); } }
        public string Home2TelephoneNumber { get { return S(); } set { Set(value); } }
        public string HomeAddressCity { get { return S(); } set { Set(value); } }
        public string HomeAddressCountry { get { return S(); } set { Set(value); } }
        public string HomeAddressPostalCode { get { return S(); } set { Set(value); } }
        public string HomeAddressState { get { return S(); } set { Set(value); } }
        public string HomeAddressStreet { get { return S(); } set { Set(value); } }
        public string HomeAddress { get { return S(); } set { Set(value); } }
        public string IMAddress { get { return S(); } set { Set(value); } }
        public string OtherAddressCity { get { return S(); } set { Set(value); } }
        public string OtherAddressCountry { get { return S(); } set { Set(value); } }
        public string OtherAddressPostalCode { get { return S(); } set { Set(value); } }
        public string OtherAddressState { get { return S(); } set { Set(value); } }
        public string OtherAddressStreet { get { return S(); } set { Set(value); } }
        public string BusinessAddressCountry { get { return S(); } set { Set(value); } }
        public string BusinessAddressCity { get { return S(); } set { Set(value); } }
        public string BusinessAddressPostalCode { get { return S(); } set { Set(value); } }
        public string BusinessAddressState { get { return S(); } set { Set(value); } }
        public string BusinessAddressStreet { get { return S(); } set { Set(value); } }
        public string PrimaryTelephoneNumber { get { return S(); } set { Set(value); } }
        public string BusinessAddressPostOfficeBox { get { return S(); } set { Set(value); } }
        public string Profession { get { return S(); } set { Set(value); } }
        public string RadioTelephoneNumber { get { return S(); } set { Set(value); } }
        public string TelexNumber { get { return S(); } set { Set(value); } }
        public string JobTitle { get { return S(); } set { Set(value); } }
        public string MobileTelephoneNumber { get { return S(); } set { Set(value); } }
        public string PagerNumber { get { return S(); } set { Set(value); } }
        public string CarTelephoneNumber { get { return S(); } set { Set(value); } }
        public string ISDNNumber { get { return S(); } set { Set(value); } }
        public string OtherTelephoneNumber { get { return S(); } set { Set(value); } }
        public string InternetFreeBusyAddress { get { return S(); } set { Set(value); } }
        public string HomeFaxNumber { get { return S(); } set { Set(value); } }
        public string BusinessFaxNumber { get { return S(); } set { Set(value); } }
        public string OtherFaxNumber { get { return S(); } set { Set(value); } }
        public string OfficeLocation { get { return S(); } set { Set(value); } }
        public string OrganizationalIDNumber { get { return S(); } set { Set(value); } }
        public string PersonalHomePage { get { return S(); } set { Set(value); } }
        public string ReferredBy { get { return S(); } set { Set(value); } }
        public string TTYTDDTelephoneNumber { get { return S(); } set { Set(value); } }
        public string FileAs { get { return S(); } set { Set(value); } }
    }

    public class RDOAttachments
    {
        internal readonly List<RDOAttachment> m_lstItems = new List<RDOAttachment>();

        /// <summary>Adds an attachment from bytes, from a file (read at once) or, as olEmbeddeditem, from an item (its text).</summary>
        public RDOAttachment Add(object Source, object Type, object Position, object DisplayName)
        {
            // Type and Position are ignored in this stub, unlike Redemption, where Type chooses
            // how the source is attached and Position places it. Here the kind comes from Source
            // alone, so any RDOMail source becomes an embedded message, whatever Type says.
            RDOAttachment objAttach = new RDOAttachment();
            if (Source is string)
            {
                objAttach.m_btData = File.ReadAllBytes((string)Source);
                objAttach.FileName = Path.GetFileName((string)Source);
            }
            else if (Source is RDOMail)
            {
                objAttach.m_btData = Encoding.UTF8.GetBytes(((RDOMail)Source).Text());
                objAttach.Set(true, "Embedded message");
            }
            else
            {
                objAttach.m_btData = (byte[])Source;
            }
            if (DisplayName != null)
            {
                objAttach.DisplayName = (string)DisplayName;
            }
            m_lstItems.Add(objAttach);
            return objAttach;
        }
    }

    public class RDOAttachment : RDOPropertyBag
    {
        internal byte[] m_btData;

        public byte[] AsArray { get { return m_btData; } set { m_btData = value; } }
        public string DisplayName { get { return S(); } set { Set(value); } }
        public string FileName { get { return S(); } set { Set(value); } }
        public bool Hidden { get { return V<bool>(); } set { Set(value); } }

        /// <summary>Commits the attachment to its item; the item's Save writes it.</summary>
        public void Save()
        {
        }

        internal string Name
        {
            get { return FileName != "" ? FileName : DisplayName != "" ? DisplayName : "attachment"; }
        }

        internal string Text()
        {
            StringBuilder sbAttach = new StringBuilder(Name + " (" + (m_btData ?? new byte[0]).Length + " bytes)");
            AppendProperties(sbAttach, "; ", "");
            return sbAttach.ToString();
        }
    }

    public class RDORecipients
    {
        internal readonly List<RDORecipient> m_lstItems = new List<RDORecipient>();

        public RDORecipient Add(object Name)
        {
            RDORecipient objRecip = new RDORecipient((string)Name);
            m_lstItems.Add(objRecip);
            return objRecip;
        }

        /// <summary>The recipient at a 1-based index.</summary>
        public RDORecipient this[int Index]
        {
            get { return m_lstItems[Index - 1]; }
        }

        /// <summary>Resolves the recipients whose name is an SMTP address; true when every recipient has an address.</summary>
        public bool ResolveAll(object ShowDialog)
        {
            // ShowDialog is ignored and no address book is searched, unlike Redemption, which
            // resolves display names against the address book. Here a recipient gets an address
            // only when its name contains "@".
            foreach (RDORecipient objRecip in m_lstItems)
            {
                if (objRecip.Address == "" && objRecip.m_strName.Contains("@"))
                {
                    objRecip.Address = objRecip.m_strName;
                }
            }
            return m_lstItems.TrueForAll(objRecip => objRecip.Address != "");
        }
    }

    public class RDORecipient : RDOPropertyBag
    {
        internal readonly string m_strName;

        internal RDORecipient(string p_strName)
        {
            m_strName = p_strName;
        }

        public string Address { get { return S(); } set { Set(value); } }

        internal string Text()
        {
            StringBuilder sbRecip = new StringBuilder(m_strName);
            AppendProperties(sbRecip, "; ", "");
            return sbRecip.ToString();
        }
    }
}
