/*
 * Rebuilds message and attachment bytes from fragment lists by reading each fragment's offset and
 * length out of the file at the shared static path strStmPath, which must be set before any
 * extraction. ExtractEml and ExtractAttachment walk their fragment arrays in order and pass each
 * piece to GetFragmentData, which opens the file, seeks, reads and appends to one growing byte
 * array. A failed fragment stops the walk and the caller gets false, with whatever bytes were
 * gathered so far left in the out array.
 */
using System;
using PrinoVex;
using System.IO;


namespace PrinoVex.Recovery.Edb
{
    class Stm
    {
        /// <summary>
        /// Read by every method here, so it applies to all extractions until it is reassigned.
        /// </summary>
        internal static string strStmPath;
        #region Mail.Stm related functions

        /// <summary>
        /// Returns false with null data when the fragment array is empty, since the loop never
        /// runs.
        /// </summary>
        internal static bool ExtractEml(ref F6659 p_objFragments, out byte[] f_btEmlData)
        {
            bool _boolReturnValue = false;
            f_btEmlData = null;

            try
            {
                using (BinaryReader _breader = new BinaryReader(new FileStream(Stm.strStmPath, FileMode.Open, FileAccess.Read, FileShare.Read)))
                for (int _intCount = 0; _intCount < p_objFragments.strtFragment.Length; _intCount++)
                {
                    // 52428800 bytes is 50 MB; the cap also keeps the later int cast of the size
                    // within range.
                    if (p_objFragments.strtFragment[_intCount].ui64FragmentSize > 52428800) //If fragment size is larger than 50 MB , then break.
                    {
                        EdbEngine.m_objLogFile.Error("Fragment size tool large " + p_objFragments.strtFragment[_intCount].ui64FragmentSize.ToString());
                       _boolReturnValue = false;
                        break;

                    }
                    if (_intCount == 0)
                    {
                        _boolReturnValue = GetFragmentData(p_objFragments.strtFragment[_intCount].ui64FragmentOffset, p_objFragments.strtFragment[_intCount].ui64FragmentSize, ref f_btEmlData);
                    }
                    else
                    {
                        // Later fragments read only the growth over the previous fragment's size,
                        // so sizes 100 then 250 read 100 then 150 bytes. The ulong difference is
                        // cast to long, so a shrinking size shows as negative and ends the walk
                        // with false.
                        if ((long)(p_objFragments.strtFragment[_intCount].ui64FragmentSize - p_objFragments.strtFragment[_intCount - 1].ui64FragmentSize) < 0)
                        {
                            _boolReturnValue = false;
                        }
                        else
                        {
                        _boolReturnValue = GetFragmentData(p_objFragments.strtFragment[_intCount].ui64FragmentOffset, p_objFragments.strtFragment[_intCount].ui64FragmentSize - p_objFragments.strtFragment[_intCount - 1].ui64FragmentSize, ref f_btEmlData);
                        }
                    }
                    if (!_boolReturnValue)
                    {
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                EdbEngine.m_objLogFile.Error(ex.Message);
                EdbEngine.m_objLogFile.Error(ex.StackTrace);
            }
            return _boolReturnValue;
        }

        #endregion

        #region Attachment_F3701.Stm related Functions

        /// <summary>
        /// Unlike ExtractEml, each fragment's size is read whole rather than as a difference from
        /// the previous fragment.
        /// </summary>
        internal static bool ExtractAttachment(ref F3701 p_objFragments, out byte[] f_btAttachmentData)
        {
            bool _boolReturnValue = false;
            f_btAttachmentData = null;

            try
            {
                using (BinaryReader _breader = new BinaryReader(new FileStream(Stm.strStmPath, FileMode.Open, FileAccess.Read, FileShare.Read)))
                for (int _intCount = 0; _intCount < p_objFragments.strtFragment.Length; _intCount++)
                {
                    if (p_objFragments.strtFragment[_intCount].ui64FragmentSize > 52428800) //If fragment size is larger than 50 MB , then break.
                    {
                        EdbEngine.m_objLogFile.Error("Fragment size tool large " + p_objFragments.strtFragment[_intCount].ui64FragmentSize.ToString());
                        _boolReturnValue = false;
                        break;
                    }
                    _boolReturnValue = GetFragmentData(p_objFragments.strtFragment[_intCount].ui64FragmentOffset, p_objFragments.strtFragment[_intCount].ui64FragmentSize, ref f_btAttachmentData);
                    if (!_boolReturnValue)
                    {
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                EdbEngine.m_objLogFile.Error(ex.Message);
                EdbEngine.m_objLogFile.Error(ex.StackTrace);
            }
            return _boolReturnValue;
        }

        #endregion

        #region Common Functions

        /// <summary>
        /// Opens its own reader on every call, so each fragment costs one file open; the finally
        /// block closes the reader even when reading throws.
        /// </summary>
        private static bool GetFragmentData(ulong p_ui64Offset, ulong p_ui64Size, ref byte[] p_btData)
        {
            bool _boolReturnValue = false;
            BinaryReader _breader = null;
            try
            {
                _breader = new BinaryReader(new FileStream(Stm.strStmPath, FileMode.Open, FileAccess.Read, FileShare.Read));
                _breader.BaseStream.Seek((long)p_ui64Offset, SeekOrigin.Begin);

                // For the first fragment the read result becomes the array itself, so it may be
                // shorter than requested if the file ends early.
                if (p_btData == null)
                {
                    p_btData = _breader.ReadBytes((int)p_ui64Size);
                }
                else
                {
                    int _intCurrSize = p_btData.Length;
                    // The array grows by the requested size, but only the bytes actually read are
                    // copied in, so the tail stays zero when the file ends early.
                    Array.Resize(ref p_btData, p_btData.Length + (int)p_ui64Size);
                    byte[] _bData = _breader.ReadBytes((int)p_ui64Size);
                    Array.Copy(_bData, 0, p_btData, _intCurrSize, _bData.Length);
                }
                // Errors are logged and reported only through the false return; p_btData keeps
                // what was gathered before the failure.
                _boolReturnValue = true;
            }
            catch (Exception ex)
            {
                EdbEngine.m_objLogFile.Error(ex.Message);
                EdbEngine.m_objLogFile.Error(ex.StackTrace);
            }
            finally
            {
                if (_breader != null)
                {
                    _breader.Close();
                }
            }
            return _boolReturnValue;
        }

        #endregion
    }
}
