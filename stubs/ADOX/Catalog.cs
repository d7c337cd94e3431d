// Stand-in for ADOX (Microsoft ADO Ext. for DDL and Security, the msadox.dll COM interop): Catalog, Tables, Table.
// A plain stand-in: ADOX creates its databases through the Jet OLE DB provider, a Windows host these
// machines lack. Catalog.Create therefore fails as ADOX does where that provider is not registered, and a
// catalog's Tables are the tables of a database it could open: none.
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace ADOX
{
    /// <summary>ADOX catalog of a database.</summary>
    public class Catalog
    {
        readonly Tables m_tables = new Tables();

        /// <summary>Creates the database named by the connection string.</summary>
        public object Create(string ConnectString)
        {
            // ADODB error adErrProviderNotFound (3706)
            throw new COMException("Provider cannot be found. It may not be properly installed. (" + ConnectString + ")", unchecked((int)0x800A0E7A));
        }

        /// <summary>The connection of an existing database the catalog is opened on.</summary>
        public object ActiveConnection { get; set; }

        /// <summary>The tables of the catalog's database.</summary>
        public Tables Tables
        {
            get { return m_tables; }
        }
    }

    /// <summary>Collection of the tables of a catalog.</summary>
    public class Tables
    {
        readonly List<Table> m_list = new List<Table>();

        /// <summary>Number of tables.</summary>
        public int Count
        {
            get { return m_list.Count; }
        }

        /// <summary>A table by its index.</summary>
        public Table this[object Item]
        {
            // Only an index works here. A table name gives a FormatException, while ADOX also
            // finds a table by name.
            get { return m_list[System.Convert.ToInt32(Item)]; }
        }
    }

    /// <summary>A table of a catalog.</summary>
    public class Table
    {
        /// <summary>Table name.</summary>
        public string Name { get; set; }
    }
}
