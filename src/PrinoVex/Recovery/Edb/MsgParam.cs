
/*
 * Holds a message's sender, subject and partial flag, starting as empty strings and false.
 */
namespace PrinoVex.Recovery.Edb
{
    class MsgParam
    {
        internal string strFrom;
        internal bool boolIsPartial;
        internal string strSubject;

        internal MsgParam()
        {
            strFrom = "";
            strSubject = "";
            boolIsPartial = false;
        }

    }
}
