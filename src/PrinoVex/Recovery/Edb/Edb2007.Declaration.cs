using System;
using System.IO;
using System.Collections;
using System.Runtime.CompilerServices;
using Oyster.Math;
using log4net;
using log4net.Config;

namespace PrinoVex.Recovery.Edb
{
    /// <summary>
    /// This class is used to read and recover data from Microsoft Exchange EDB file for Exchange 2007 and above version.
    /// It parses the file in read only manner.
    /// </summary>
    internal partial class Edb2007 : EdbEngine
    {
    }
}
