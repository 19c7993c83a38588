/*
 * Contract for entities that carry a readable and writable integer ID.
 */
namespace com.alvitra.SmartADMS
{
    public interface IBusinessEntity
    {
        int ID { get; set; }
    }
}
