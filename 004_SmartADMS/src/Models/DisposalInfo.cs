/*
 * DisposalInfo is a SQLite-mapped lookup row that pairs a DisposalKey with a display name.
 */
namespace com.alvitra.SmartADMS
{
    public class DisposalInfo : IBusinessEntity
    {
        public DisposalInfo()
        {
            DisposalKey = 0;
            DisposalName = "";
        }

        [SQLite.PrimaryKey, SQLite.AutoIncrement]
        public int ID { get; set; }
        public int DisposalKey { get; set; }
        public string DisposalName { get; set; }
    }
}
