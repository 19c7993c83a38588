/*
 * Contractor is a SQLite-mapped lookup row whose auto-increment ID is separate from its
 * ContractorKey. ContractorsResponse pairs a list of these rows with a ServiceResponse status, and
 * its constructor fills both so they start non-null.
 */
using System.Collections.Generic;

namespace com.alvitra.SmartADMS
{
    public class Contractor : IBusinessEntity
    {
        public Contractor()
        {
            ContractorKey = 0;
            ContractorName = "";
        }

        [SQLite.PrimaryKey, SQLite.AutoIncrement]
        public int ID { get; set; }
        public int ContractorKey { get; set; }
        public string ContractorName { get; set; }
    }

    public class ContractorsResponse
    {
        public ContractorsResponse()
        {
            this.Contractors = new List<Contractor>();
            this.Response = new ServiceResponse();
        }
        public List<Contractor> Contractors { get; set; }
        public ServiceResponse Response { get; set; }
    }
}
