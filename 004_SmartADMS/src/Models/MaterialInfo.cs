/*
 * MaterialInfo is a SQLite-mapped lookup row: a MaterialKey, its name and a unit of measure, with
 * both strings starting empty.
 */
namespace com.alvitra.SmartADMS
{
    public class MaterialInfo : IBusinessEntity
    {
        public MaterialInfo()
        {
            MaterialKey = 0;
            MaterialName = "";
            UnitOfMeasure = "";
        }

        [SQLite.PrimaryKey, SQLite.AutoIncrement]
        public int ID { get; set; }  
        public int MaterialKey { get; set; }
        public string MaterialName { get; set; }
        public string UnitOfMeasure { get; set; }
    }
}
