using System;

namespace PrinoVex.Recovery.Edb
{
    /// <summary>
    /// exception class used in entire solution 
    /// </summary>
    internal class EdbException : Exception
    {
        /// <summary>
        /// constructor of the class
        /// </summary>
        /// <param name="p_intErrorCode">error code</param>
        /// <param name="p_strErrorMsg">error message</param>
        public EdbException(uint p_intErrorCode, string p_strErrorMsg)
            : base(p_strErrorMsg)
        {
            // The raw code is kept apart from the text so callers can branch on it without parsing
            // the message.
            this.m_uintErrorCode = p_intErrorCode;
            // Holds the same string already passed to the base constructor as Message.
            this.m_strErrorMsg = p_strErrorMsg;
        }
        /// <summary>
        /// error code of execption
        /// </summary>
        internal uint m_uintErrorCode = 0;
        /// <summary>
        /// error message of exception
        /// </summary>
        internal string m_strErrorMsg = null;
    }
}
