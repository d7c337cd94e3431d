/*
 * Holds fixed user-facing text: the product name and the messages for a second running copy, a
 * finished or interrupted export, and the mailbox account checks that run before an export.
 */
namespace PrinoVex.Recovery.EDB
{
    static class Message
    {
        public const string PRODUCT_NAME = "EDB Converter";
        public const string ANOTHER_APP_RUNNING = "Another copy of the application is already running.";
        public const string EXPORT_MSG = "The export has completed.";
        public const string CLOSE_EXPORT_CONFIRMATION = "An export is in progress. Do you want to stop it and close the window?";
        public const string VALIDATE_MESSAGE_EXPORTEXCHANGE = "Enter a mailbox account for every selected mailbox.";
        public const string EXPORT_EXCH_VALIDATE = "Every mailbox account must be validated before the export.";
        public const string MAILBOX_VALIDATE = "The mailbox account was not found in the directory or has no Exchange mailbox.";
    }
}
