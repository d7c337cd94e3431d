using System.Runtime.CompilerServices;

namespace PrinoVex.Recovery.Edb
{
    class MsgParam
    {
        internal string strFrom;
        internal bool boolIsPartial;
        internal string strSubject;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal MsgParam()
        {
            strFrom = "";
            strSubject = "";
            boolIsPartial = false;
        }

    }
}
