/*
 * A user control showing an item as a header table of caption and value rows above a read-only
 * rich text body. ShowPreview fills it from PreviewDetails: it joins the attachment names and
 * picks the body from plain text, then HTML converted by HtmlToText, then RTF. Each call
 * overwrites every field, so one control can show item after item.
 */
using System;
using System.Drawing;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace PrinoVex.UIFramework
{
    /// <summary>
    /// Preview pane of an item: its header (from, to, cc, subject, sent on), attachment names and body.
    /// </summary>
    public class MSGPreview : UserControl
    {
        private TableLayoutPanel headerPanel;
        private Label fromText;
        private Label toText;
        private Label ccText;
        private Label subjectText;
        private Label sentOnText;
        private Label attachmentsText;
        private RichTextBox bodyText;

        public MSGPreview()
        {
            headerPanel = new TableLayoutPanel();
            headerPanel.Dock = DockStyle.Top;
            headerPanel.AutoSize = true;
            // Column 0 sizes to the captions, and column 1 takes the rest of the width.
            headerPanel.ColumnCount = 2;
            headerPanel.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            headerPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            fromText = AddHeaderRow("From:", "fromText");
            toText = AddHeaderRow("To:", "toText");
            ccText = AddHeaderRow("Cc:", "ccText");
            subjectText = AddHeaderRow("Subject:", "subjectText");
            sentOnText = AddHeaderRow("Sent On:", "sentOnText");
            attachmentsText = AddHeaderRow("Attachments:", "attachmentsText");

            bodyText = new RichTextBox();
            bodyText.Name = "bodyText";
            bodyText.Dock = DockStyle.Fill;
            bodyText.ReadOnly = true;
            bodyText.BackColor = SystemColors.Window;
            bodyText.BorderStyle = BorderStyle.None;

            // The header is added last, so it docks first at the top and the Fill body takes the
            // space below it.
            Controls.Add(bodyText);
            Controls.Add(headerPanel);
        }

        private Label AddHeaderRow(string caption, string name)
        {
            Label captionLabel = new Label();
            captionLabel.Text = caption;
            captionLabel.AutoSize = true;
            // Captions use a bold copy of the control's current font.
            captionLabel.Font = new Font(Font, FontStyle.Bold);
            Label valueLabel = new Label();
            valueLabel.Name = name;
            valueLabel.Dock = DockStyle.Fill;
            // Long values are cut with an ellipsis instead of wrapping.
            valueLabel.AutoEllipsis = true;
            // RowCount serves as the next free row and is then incremented, so the six calls fill
            // rows 0 to 5.
            headerPanel.Controls.Add(captionLabel, 0, headerPanel.RowCount);
            headerPanel.Controls.Add(valueLabel, 1, headerPanel.RowCount);
            headerPanel.RowCount++;
            return valueLabel;
        }

        /// <summary>
        /// Shows the item; the body is the plain text body, else the HTML body, else the RTF body, shown as text.
        /// </summary>
        public void ShowPreview(PreviewDetails p_objDetails)
        {
            fromText.Text = p_objDetails.From;
            toText.Text = p_objDetails.To;
            ccText.Text = p_objDetails.CC;
            subjectText.Text = p_objDetails.Subject;
            sentOnText.Text = p_objDetails.SentOn;

            StringBuilder sbAttachments = new StringBuilder();
            // With no attachment list, the attachments row is left empty.
            if (p_objDetails.Attachments != null)
            {
                foreach (PreviewDetails.attachmentData objAttachment in p_objDetails.Attachments)
                {
                    // Names are separated by "; ", for example "a.txt; b.pdf".
                    if (sbAttachments.Length > 0)
                        sbAttachments.Append("; ");
                    sbAttachments.Append(objAttachment.FileName);
                }
            }
            attachmentsText.Text = sbAttachments.ToString();

            string strHtml = p_objDetails.HTMLBody;
            // The HTML string wins over the raw bytes, and the bytes are decoded as UTF-8 only
            // when the string is empty.
            if (string.IsNullOrEmpty(strHtml) && p_objDetails.m_byteArrHtmlBody != null)
                strHtml = Encoding.UTF8.GetString(p_objDetails.m_byteArrHtmlBody);

            // The order of precedence is plain text, then HTML, then RTF.
            if (!string.IsNullOrEmpty(p_objDetails.Body))
                bodyText.Text = p_objDetails.Body;
            else if (!string.IsNullOrEmpty(strHtml))
                bodyText.Text = HtmlToText(strHtml);
            else if (!string.IsNullOrEmpty(p_objDetails.RTFBody))
            {
                // The Rtf setter throws ArgumentException on text it cannot parse. In that case
                // the raw RTF is shown as plain text.
                try
                {
                    bodyText.Rtf = p_objDetails.RTFBody;
                }
                catch (ArgumentException)
                {
                    bodyText.Text = p_objDetails.RTFBody;
                }
            }
            else
                bodyText.Text = "";
        }

        /// <summary>
        /// Text of an HTML body: head, scripts and styles dropped, line breaks kept, tags removed, entities decoded
        /// </summary>
        private static string HtmlToText(string p_strHtml)
        {
            // The backreference \1 ties each opening tag to its own closing tag, the lazy .*?
            // stops at the nearest one, and Singleline lets it span lines.
            string strText = Regex.Replace(p_strHtml, @"<(head|script|style)\b.*?</\1\s*>", "", RegexOptions.IgnoreCase | RegexOptions.Singleline);
            // Source line breaks and the whitespace around them become one space. This runs before
            // the next step so that the breaks it inserts survive.
            strText = Regex.Replace(strText, @"\s*[\r\n]+\s*", " ");
            // For example, "a<br>b</p>c" becomes "a\nb\nc".
            strText = Regex.Replace(strText, @"<(br|/p|/div|/tr|/h\d|/li)\b[^>]*>", "\n", RegexOptions.IgnoreCase);
            strText = Regex.Replace(strText, @"<[^>]*>", "");
            // Entities are decoded after the tags are stripped, so "&lt;b&gt;" survives as the
            // literal text "<b>".
            return WebUtility.HtmlDecode(strText).Trim();
        }
    }
}
