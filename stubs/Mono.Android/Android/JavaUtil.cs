// Stands in for java.util.UUID and java.io.IOException as the Android Bluetooth socket calls use them.
using System;

namespace Java.Util
{
    public sealed class UUID
    {
        readonly Guid uuid;

        UUID(Guid uuid)
        {
            this.uuid = uuid;
        }

        /// <summary>Parses "xxxxxxxx-xxxx-xxxx-xxxx-xxxxxxxxxxxx" (any case).</summary>
        public static UUID FromString(string name) => new UUID(Guid.ParseExact(name, "D"));

        public override string ToString() => uuid.ToString("D");
    }
}

namespace Java.IO
{
    public class IOException : Java.Lang.Exception
    {
        public IOException(string message) : base(message)
        {
        }
    }
}
