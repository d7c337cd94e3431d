/*
 * Loads four shared image lists once, from the resources stored with this type, and gives each
 * image a file-name key. The enums are readable indexes into those lists, so each enum value must
 * match the position of the image with the same role. The menu and tree enums skip positions whose
 * images they do not name. The lists are public static fields, so every control that uses them
 * shares the same ImageList instances.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Resources;

namespace PrinoVex.UIFramework
{
    public static class Images
    {

        /// <summary>
        /// Indexes into MenuImages. Open is pinned to 8 because position 7 holds home1.gif, and
        /// SaveMsg is pinned to 13 because position 12 holds save-file1.gif. Values after a pin
        /// count on from it, so Save is 9 and VisitWebsite is 17.
        /// </summary>
        public enum MenuImageIndex
        {
            //Explorer
            About = 0,
            Buy,
            Close,
            Exit,
            Help,
            HelpContents,
            Home,
            Open = 8,
            Save,
            SaveEML,
            SaveFile,
            SaveMsg = 13,
            SavePST,
            Support,
            PreRequisite,
            VisitWebsite
        }

        /// <summary>
        /// Indexes into TreeImages. Mailbox is pinned to 4 to step over machine1.gif at position 3,
        /// so the folder values that follow run from Calendars at 6 to Journal at 17, matching the
        /// key names set in the constructor.
        /// </summary>
        public enum TreeImageIndex
        {
            ExchangeServer = 0,
            HarddiskPartition,
            Machine,
            //No Image Index 3
            Mailbox = 4,
            MailStore,

            //Mailbox Folder
            Calendars,
            Contacts,
            DeletedItems,
            Drafts,
            Inbox,
            Notes,
            Outbox,
            SentItems,
            Tasks,
            Folder,
            JunkMail,
            Journal
        }

        /// <summary>
        /// Indexes into EmailImages, whose ten images repeat the tree folder icons from Calendars
        /// to Folder, so Inbox is 4 here but 10 in TreeImageIndex.
        /// </summary>
        public enum EmailImageIndex
        {
            Calendars = 0,
            Contacts,
            DeletedItems,
            Drafts,
            Inbox,
            Notes,
            Outbox,
            SentItems,
            Tasks,
            Folder
        }

        public enum OtherImagesIndex
        {
            HardDisk = 0,
            PenDrive
        }

        public static ImageList MenuImages;
        public static ImageList TreeImages;
        public static ImageList EmailImages;

        public static ImageList OtherImages; 

        /// <summary>
        /// Runs once, before the first use of any member of Images.
        /// </summary>
        static Images()
        {
            MenuImages = new ImageList();
            TreeImages = new ImageList();
            EmailImages = new ImageList();
            OtherImages = new ImageList();

            ComponentResourceManager resources = new ComponentResourceManager(typeof(Images));
            
            // The image stream must be assigned before SetKeyName, because SetKeyName only names
            // images already in the list and throws for a position past its end.
            MenuImages.ImageStream = ((ImageListStreamer)(resources.GetObject("MenuImages.ImageStream")));
            MenuImages.TransparentColor = System.Drawing.Color.Transparent;
            MenuImages.Images.SetKeyName(0, "about.gif");
            MenuImages.Images.SetKeyName(1, "buy.gif");
            MenuImages.Images.SetKeyName(2, "close.gif");
            MenuImages.Images.SetKeyName(3, "exit.gif");
            MenuImages.Images.SetKeyName(4, "help.gif");
            MenuImages.Images.SetKeyName(5, "help-content.gif");
            MenuImages.Images.SetKeyName(6, "home.gif");
            MenuImages.Images.SetKeyName(7, "home1.gif");
            MenuImages.Images.SetKeyName(8, "open.gif");
            MenuImages.Images.SetKeyName(9, "save.gif");
            MenuImages.Images.SetKeyName(10, "save-eml.gif");
            MenuImages.Images.SetKeyName(11, "save-file.gif");
            MenuImages.Images.SetKeyName(12, "save-file1.gif");
            MenuImages.Images.SetKeyName(13, "save-msg.gif");
            MenuImages.Images.SetKeyName(14, "save-pst.gif");
            MenuImages.Images.SetKeyName(15, "support.gif");
            MenuImages.Images.SetKeyName(16, "prerequisite.gif");
            MenuImages.Images.SetKeyName(17, "visit-home-1.gif");

            TreeImages.ImageStream = ((ImageListStreamer)(resources.GetObject("TreeImages.ImageStream")));
            TreeImages.TransparentColor = System.Drawing.Color.Transparent;
            TreeImages.Images.SetKeyName(0, "exchange-server.gif");
            TreeImages.Images.SetKeyName(1, "harddisk-partition1.gif");
            TreeImages.Images.SetKeyName(2, "machine.gif");
            TreeImages.Images.SetKeyName(3, "machine1.gif");
            TreeImages.Images.SetKeyName(4, "mailbox.gif");
            TreeImages.Images.SetKeyName(5, "mail-store.gif");
            TreeImages.Images.SetKeyName(6, "Calendars.ico");
            TreeImages.Images.SetKeyName(7, "contact.ico");
            TreeImages.Images.SetKeyName(8, "DeletedItems.ico");
            TreeImages.Images.SetKeyName(9, "Drafts.ico");
            TreeImages.Images.SetKeyName(10, "Inbox.ico");
            TreeImages.Images.SetKeyName(11, "Notes.ico");
            TreeImages.Images.SetKeyName(12, "Outbox.ico");
            TreeImages.Images.SetKeyName(13, "SentItems.ico");
            TreeImages.Images.SetKeyName(14, "Tasks.ico");
            TreeImages.Images.SetKeyName(15, "folder-close.gif");
            TreeImages.Images.SetKeyName(16, "junk-mail1.gif");
            TreeImages.Images.SetKeyName(17, "journal1.gif");
            
            EmailImages.ImageStream = ((ImageListStreamer)(resources.GetObject("EmailImages.ImageStream")));
            EmailImages.TransparentColor = System.Drawing.Color.Transparent;
            EmailImages.Images.SetKeyName(0, "Calendars.ico");
            EmailImages.Images.SetKeyName(1, "contact.ico");
            EmailImages.Images.SetKeyName(2, "DeletedItems.ico");
            EmailImages.Images.SetKeyName(3, "Drafts.ico");
            EmailImages.Images.SetKeyName(4, "Inbox.ico");
            EmailImages.Images.SetKeyName(5, "Notes.ico");
            EmailImages.Images.SetKeyName(6, "Outbox.ico");
            EmailImages.Images.SetKeyName(7, "SentItems.ico");
            EmailImages.Images.SetKeyName(8, "Tasks.ico");
            EmailImages.Images.SetKeyName(9, "folder-close.gif");
        }
    }
}
