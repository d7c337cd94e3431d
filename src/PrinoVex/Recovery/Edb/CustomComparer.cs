/*
 * Orders objects by reading each one's string form as a base-16 integer with IntX and comparing
 * those numbers, so "A" sorts after "9".
 */
using System.Collections;
using System.Collections.Generic;
using Oyster.Math;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Security;
using System.Security.Principal;

namespace PrinoVex.Recovery.Edb
{
    public class CustomComparer : IComparer
    {
        Comparer _comparer;

        public int Compare(object x, object y)
        {
            // A null argument throws at ToString before any parsing happens.
            return _comparer.Compare(IntX.Parse(x.ToString(), 16), IntX.Parse(y.ToString(), 16));
        }

        public CustomComparer()
        {
            _comparer = new Comparer(System.Globalization.CultureInfo.CurrentCulture);
        }
    }
}
