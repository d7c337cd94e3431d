/*
 * Turns a byte buffer holding a sender entry into an EdbRecipient. The layout is a 4-byte header,
 * a one-byte name length, the name bytes, and then an address that is either length-prefixed or
 * zero-terminated. Both methods walk the same layout: the first decodes text as ASCII, and the
 * second uses a caller-chosen code page and writes to EdbEngine.m_objLogFile. Any exception yields
 * false, and objFrom is then null or partly filled.
 */
using System;
using System.IO;
using System.Text;

namespace PrinoVex.Recovery.Edb
{
	/// <summary>
	/// Class :FromParser
	/// </summary>
	internal class FromParser
	{
		/// <summary>
		/// Converts from FromPrefix(0x000d000b) type data to 
		/// internalStructure
		/// </summary>
		/// <param name="p_btData">Input in the form Byte[]</param>
		/// <param name="objFrom">Output Structure In the form EdbRecipient</param>
		/// <returns>true in Success else False</returns>
        internal static bool GetFromValue(byte[] p_btData, out EdbRecipient objFrom)
		{
            bool blResult = false;

            int intNameLength = 0;
            
            objFrom = null;
            Stream binaryStream = null;

            BinaryReader objBinReader  = null;

            ASCIIEncoding objASCIIEncoding = null;

            try
            {
                binaryStream = new MemoryStream(p_btData);
                objBinReader = new BinaryReader(binaryStream);
                
                objASCIIEncoding = new ASCIIEncoding();

                // ReadByte at the next step reads index 4 as the name length, so the name begins
                // at index 5; for a length of 3 the name is bytes 5 to 7.
                binaryStream.Position = 4;  //Ignore First Four Bytes.. 
                int intNameOffset = 5;			// start address type here..
                
                intNameLength = objBinReader.ReadByte();
                
                objFrom = new EdbRecipient();
                if(intNameLength > 0)
                {
                    // Decoding is taken straight from p_btData by offset, so a buffer shorter than
                    // 5 plus the length throws here and the method returns false.
                    objFrom.strName = objASCIIEncoding.GetString(p_btData,intNameOffset,intNameLength);
                }

                // The reader is at 5 after the length byte, so adding the name length lands on the
                // address marker; with length 3 that is index 8.
                objBinReader.BaseStream.Position = objBinReader.BaseStream.Position + intNameLength;

                
                byte bLengthAddrsLen = objBinReader.ReadByte();
                int intAddrLen = 0;
                // A byte below 65 ('A') is read as an address length, so 0x14 means a 20-byte
                // address. Any other byte, such as 0x6A, is taken as the first character of a
                // zero-terminated address.
                if(bLengthAddrsLen < Convert.ToByte('A'))
                {	
                    //This is length type
                    intAddrLen = bLengthAddrsLen;
                    // ReadBytes returns fewer bytes rather than throwing when the buffer ends
                    // early.
                    byte[] arrEmailAddress = objBinReader.ReadBytes(intAddrLen);
                    string strEmailAddress = objASCIIEncoding.GetString(arrEmailAddress); 
                    
                    // The address is kept only if it has both '@' and '.'; otherwise strEmail is
                    // left unset.
                    if(strEmailAddress.Contains("@") && strEmailAddress.Contains("."))
                    {
                        objFrom.strEmail = strEmailAddress;
                    }
                }
                else
                {   //This is zero terminated type
                    StringBuilder strBldrEmailAdrs = new StringBuilder();
                    // Steps back one byte so the marker byte is read again as the first character.
                    objBinReader.BaseStream.Position = objBinReader.BaseStream.Position - 1;
                    string strEmailAdrs = "";
                    byte btChar = objBinReader.ReadByte();
                    while(btChar!=0 && binaryStream.Position < binaryStream.Length)
                    {
                        // Each byte becomes the character with the same numeric value, so bytes
                        // above 127 are not run through the ASCII encoder.
                        strBldrEmailAdrs.Append(char.ConvertFromUtf32(btChar));
                        btChar = objBinReader.ReadByte();
                    }
                    strEmailAdrs = strBldrEmailAdrs.ToString();
                    if(strEmailAdrs.Contains("@") && strEmailAdrs.Contains("."))
                    {
                        objFrom.strEmail = strEmailAdrs;
                    }

                    // A second zero-terminated string after the first one replaces strEmail if it
                    // holds '@', with no '.' check.
                    strBldrEmailAdrs.Length = 0;
                    // Reads only if bytes remain; otherwise the value is 0, which skips the loop.
                    btChar = binaryStream.Position < binaryStream.Length ? objBinReader.ReadByte() : (byte)0;
                    while(btChar!=0 && binaryStream.Position < binaryStream.Length)
                    {
                        strBldrEmailAdrs.Append(char.ConvertFromUtf32(btChar));
                        btChar = objBinReader.ReadByte();
                    }
                    strEmailAdrs = strBldrEmailAdrs.ToString();
                    if(strEmailAdrs.Contains("@"))
                    {
                        objFrom.strEmail = strEmailAdrs;
                    }

                }
                // Success only means nothing threw; the name and email may both still be unset.
                blResult = true;
            }
            catch (Exception)
            {
            }
            return blResult;
		}

        /// <summary>
        /// Converts from FromPrefix(0x000d000b) type data to 
        /// internalStructure
        /// </summary>
        /// <param name="p_btData">Input in the form Byte[]</param>
        /// <param name="objFrom">Output Structure In the form EdbRecipient</param>
        /// <returns>true in Success else False</returns>
        /// <param name="p_intInternetCodePageId">Internet code page id, -1 to use ASCII</param>
        internal static bool GetFromValueWithCodePage(byte[] p_btData,
                                                      out EdbRecipient objFrom,
                                                      Int32 p_intInternetCodePageId)
        {
            bool blResult = false;

            Int32 intNameLength = 0;

            objFrom = null;
            Stream binaryStream = null;

            BinaryReader objBinReader = null;

            Encoding enc = null;
            try
            {
                binaryStream = new MemoryStream(p_btData);
                objBinReader = new BinaryReader(binaryStream);

                // -1 selects ASCII, and any other value is passed to Encoding.GetEncoding, which
                // throws for an unknown id, so the method returns false.
                if (p_intInternetCodePageId != -1)
                {
                    enc = Encoding.GetEncoding(p_intInternetCodePageId);
                    EdbEngine.m_objLogFile.Debug("Internet code page id : " + p_intInternetCodePageId);
                }
                else
                {
                    enc = new ASCIIEncoding();
                    EdbEngine.m_objLogFile.Debug("Using ASCII by default");
                }
                binaryStream.Position = 4;  //Ignore First Four Bytes.. 
                Int32 intNameOffset = 5;			// start address type here..

                intNameLength = objBinReader.ReadByte();

                objFrom = new EdbRecipient();
                if (intNameLength > 0)
                {
                    // The name bytes are single-byte, so an encoding whose EncodingName starts
                    // with "Unicode" is swapped for code page 28591. The swap happens only when
                    // the name is non-empty, and the new encoding then also decodes a
                    // length-prefixed address.
                    if(enc.EncodingName.StartsWith("Unicode"))
                        enc = Encoding.GetEncoding(28591);

                     objFrom.strName = enc.GetString(p_btData, intNameOffset, intNameLength);
                }

                objBinReader.BaseStream.Position = objBinReader.BaseStream.Position + intNameLength;


                byte bLengthAddrsLen = objBinReader.ReadByte();
                int intAddrLen = 0;
                if (bLengthAddrsLen < Convert.ToByte('A'))
                {
                    //This is length type
                    intAddrLen = bLengthAddrsLen;
                    byte[] arrEmailAddress = objBinReader.ReadBytes(intAddrLen);
                    // Only this branch uses enc; the zero-terminated branch below maps bytes to
                    // characters directly, whatever the code page.
                    string strEmailAddress = enc.GetString(arrEmailAddress);

                    if (strEmailAddress.Contains("@") && strEmailAddress.Contains("."))
                    {
                        objFrom.strEmail = strEmailAddress;
                    }
                }
                else
                {   //This is zero terminated type
                    StringBuilder strBldrEmailAdrs = new StringBuilder();
                    objBinReader.BaseStream.Position = objBinReader.BaseStream.Position - 1;
                    string strEmailAdrs = "";
                    byte btChar = objBinReader.ReadByte();
                    while (btChar != 0 && binaryStream.Position < binaryStream.Length)
                    {
                        strBldrEmailAdrs.Append(char.ConvertFromUtf32(btChar));
                        btChar = objBinReader.ReadByte();
                    }
                    strEmailAdrs = strBldrEmailAdrs.ToString();
                    if (strEmailAdrs.Contains("@") && strEmailAdrs.Contains("."))
                    {
                        objFrom.strEmail = strEmailAdrs;
                    }

                    strBldrEmailAdrs.Length = 0;
                    btChar = binaryStream.Position < binaryStream.Length ? objBinReader.ReadByte() : (byte)0;
                    while (btChar != 0 && binaryStream.Position < binaryStream.Length)
                    {
                        strBldrEmailAdrs.Append(char.ConvertFromUtf32(btChar));
                        btChar = objBinReader.ReadByte();
                    }
                    strEmailAdrs = strBldrEmailAdrs.ToString();
                    if (strEmailAdrs.Contains("@"))
                    {
                        objFrom.strEmail = strEmailAdrs;
                    }
                }
                blResult = true;
            }
            catch (Exception ex)
            {
                // The error is logged with its stack trace, and blResult stays false.
                EdbEngine.m_objLogFile.Error(ex.Message);
                EdbEngine.m_objLogFile.Error(ex.StackTrace);
            }
            return blResult;
        }
	}
}
