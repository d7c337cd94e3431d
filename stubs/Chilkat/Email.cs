// Stand-in for Chilkat.Email (Chilkat .NET, ChilkatDotNet4x.dll, commercial): the members the program calls
// to write an EML file (ChilkatManager) and to read one (EdbMessage). The MIME work is done by MimeKit.
// Dates are read and written as local time.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using MimeKit;

namespace Chilkat
{
    /// <summary>An e-mail: headers, recipients, plain-text and HTML bodies, attachments.</summary>
    public class Email
    {
        readonly HeaderList m_headers = new HeaderList();
        readonly InternetAddressList m_to = new InternetAddressList();
        readonly InternetAddressList m_cc = new InternetAddressList();
        readonly InternetAddressList m_bcc = new InternetAddressList();
        readonly List<MimePart> m_attachments = new List<MimePart>();
        MailboxAddress m_from;
        string m_strTextBody;
        string m_strHtmlBody;

        /// <summary>Subject header.</summary>
        public string Subject { get; set; }

        /// <summary>Date header.</summary>
        public DateTime EmailDate { get; set; } = DateTime.Now;

        /// <summary>Kept for the callers; no log is written.</summary>
        public bool VerboseLogging { get; set; }

        /// <summary>Sender as "name &lt;address&gt;"; set from such a string, a bare address or a bare name.</summary>
        public string From
        {
            get { return m_from == null ? null : Format(m_from); }
            set
            {
                MailboxAddress objAddress;
                if (MailboxAddress.TryParse(value, out objAddress) && objAddress.Address.Contains("@"))
                    m_from = objAddress;
                else
                    m_from = new MailboxAddress(value, string.Empty);
            }
        }

        /// <summary>Sender address.</summary>
        public string FromAddress
        {
            get { return m_from == null ? null : m_from.Address; }
        }

        /// <summary>Sender display name.</summary>
        public string FromName
        {
            get { return m_from == null ? null : m_from.Name; }
        }

        /// <summary>Sets the body: HTML when it holds an html element, otherwise plain text.</summary>
        public string Body
        {
            set
            {
                if (value != null && value.IndexOf("<html", StringComparison.OrdinalIgnoreCase) >= 0)
                    m_strHtmlBody = value;
                else
                    m_strTextBody = value;
            }
        }

        /// <summary>Charset named by the HTML body's META tag, or null.</summary>
        public string Charset
        {
            get
            {
                if (string.IsNullOrEmpty(m_strHtmlBody)) return null;
                Match objMatch = Regex.Match(m_strHtmlBody, "charset\\s*=\\s*[\"']?([A-Za-z0-9_.:-]+)", RegexOptions.IgnoreCase);
                return objMatch.Success ? objMatch.Groups[1].Value : null;
            }
        }

        public int NumTo { get { return m_to.Count; } }
        public int NumCC { get { return m_cc.Count; } }
        public int NumBcc { get { return m_bcc.Count; } }
        public int NumAttachments { get { return m_attachments.Count; } }

        public bool AddTo(string friendlyName, string emailAddress)
        {
            return AddRecipient(m_to, friendlyName, emailAddress);
        }

        public bool AddCC(string friendlyName, string emailAddress)
        {
            return AddRecipient(m_cc, friendlyName, emailAddress);
        }

        public bool AddBcc(string friendlyName, string emailAddress)
        {
            return AddRecipient(m_bcc, friendlyName, emailAddress);
        }

        /// <summary>Recipient as "name &lt;address&gt;" (or the address alone).</summary>
        public string GetTo(int index) { return Format((MailboxAddress)m_to[index]); }
        public string GetCC(int index) { return Format((MailboxAddress)m_cc[index]); }
        public string GetBcc(int index) { return Format((MailboxAddress)m_bcc[index]); }

        /// <summary>Adds or replaces a header field.</summary>
        public void AddHeaderField(string fieldName, string fieldValue)
        {
            m_headers[fieldName] = fieldValue ?? string.Empty;
        }

        /// <summary>Attaches the bytes under the file name; its content type follows the name's extension.</summary>
        public bool AddDataAttachment(string fileName, byte[] content)
        {
            MimePart objPart = new MimePart(MimeTypes.GetMimeType(fileName))
            {
                Content = new MimeContent(new MemoryStream(content ?? new byte[0])),
                ContentDisposition = new ContentDisposition(ContentDisposition.Attachment),
                ContentTransferEncoding = ContentEncoding.Base64,
                FileName = fileName
            };
            m_attachments.Add(objPart);
            return true;
        }

        public string GetAttachmentFilename(int index)
        {
            return m_attachments[index].FileName;
        }

        public byte[] GetAttachmentData(int index)
        {
            using (MemoryStream objStream = new MemoryStream())
            {
                m_attachments[index].Content.DecodeTo(objStream);
                return objStream.ToArray();
            }
        }

        public string GetAttachmentContentID(int index)
        {
            return m_attachments[index].ContentId;
        }

        public void SetHtmlBody(string html)
        {
            m_strHtmlBody = html;
        }

        /// <summary>Sets the HTML body from bytes in the named charset; false for an unknown charset.</summary>
        public bool SetMbHtmlBody(string charset, byte[] inData)
        {
            Encoding objEncoding;
            try
            {
                objEncoding = Encoding.GetEncoding(charset);
            }
            catch (ArgumentException)
            {
                return false;
            }
            m_strHtmlBody = objEncoding.GetString(inData);
            return true;
        }

        public bool HasPlainTextBody() { return m_strTextBody != null; }
        public bool HasHtmlBody() { return m_strHtmlBody != null; }
        public string GetPlainTextBody() { return m_strTextBody; }
        public string GetHtmlBody() { return m_strHtmlBody; }

        /// <summary>Reads an EML file; false when it cannot be read or parsed.</summary>
        public bool LoadEml(string path)
        {
            MimeMessage objMessage;
            try
            {
                objMessage = MimeMessage.Load(path);
            }
            catch (Exception)
            {
                return false;
            }
            Subject = objMessage.Subject;
            EmailDate = objMessage.Date.LocalDateTime;
            m_from = null;
            foreach (MailboxAddress objAddress in objMessage.From.Mailboxes)
            {
                m_from = objAddress;
                break;
            }
            m_to.Clear();
            m_to.AddRange(objMessage.To.Mailboxes);
            m_cc.Clear();
            m_cc.AddRange(objMessage.Cc.Mailboxes);
            m_bcc.Clear();
            m_bcc.AddRange(objMessage.Bcc.Mailboxes);
            m_strTextBody = objMessage.TextBody;
            m_strHtmlBody = objMessage.HtmlBody;
            m_attachments.Clear();
            foreach (MimeEntity objEntity in objMessage.Attachments)
            {
                MimePart objPart = objEntity as MimePart;
                if (objPart != null) m_attachments.Add(objPart);
            }
            return true;
        }

        /// <summary>Writes the e-mail as an EML file; false when it cannot be written.</summary>
        public bool SaveEml(string path)
        {
            try
            {
                MimeMessage objMessage = new MimeMessage();
                foreach (Header objHeader in m_headers)
                    objMessage.Headers.Add(objHeader.Field, objHeader.Value);
                if (m_from != null) objMessage.From.Add(m_from);
                objMessage.To.AddRange(m_to);
                objMessage.Cc.AddRange(m_cc);
                objMessage.Bcc.AddRange(m_bcc);
                objMessage.Subject = Subject ?? string.Empty;
                objMessage.Date = new DateTimeOffset(EmailDate);
                BodyBuilder objBuilder = new BodyBuilder();
                objBuilder.TextBody = m_strTextBody;
                objBuilder.HtmlBody = m_strHtmlBody;
                foreach (MimePart objPart in m_attachments)
                    objBuilder.Attachments.Add(objPart);
                objMessage.Body = objBuilder.ToMessageBody();
                objMessage.WriteTo(path);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        // the address may come as "name <address>" (as GetTo returns it); false when it cannot be an address
        static bool AddRecipient(InternetAddressList p_list, string friendlyName, string emailAddress)
        {
            MailboxAddress objParsed;
            if (!string.IsNullOrEmpty(emailAddress) && MailboxAddress.TryParse(emailAddress, out objParsed))
            {
                emailAddress = objParsed.Address;
                if (string.IsNullOrEmpty(friendlyName)) friendlyName = objParsed.Name;
            }
            try
            {
                p_list.Add(new MailboxAddress(friendlyName ?? string.Empty, emailAddress ?? string.Empty));
            }
            catch (ParseException)
            {
                return false;
            }
            return true;
        }

        static string Format(MailboxAddress p_address)
        {
            if (string.IsNullOrEmpty(p_address.Name)) return p_address.Address;
            return p_address.Name + " <" + p_address.Address + ">";
        }
    }
}
