/*
 * ImageSize is a SQLite-mapped pair of pixel dimensions, with both starting at zero.
 */
namespace com.alvitra.SmartADMS
{
    public class ImageSize   : IBusinessEntity
    {
        public ImageSize()
        {
            Width = 0;
            Height = 0;
        }

        [SQLite.PrimaryKey, SQLite.AutoIncrement]
        public int ID { get; set; }
        public int Width { get; set; }
        public int Height { get; set; }
    }
}
