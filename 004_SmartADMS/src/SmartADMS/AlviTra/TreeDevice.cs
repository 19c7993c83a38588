using Newtonsoft.Json;

namespace AlviTra
{
    // Declared by the generated parameters/response classes of the tree endpoints; the app calls none of them,
    // so no member of it is read or written.
    public class TreeDevice
    {
    }
}
