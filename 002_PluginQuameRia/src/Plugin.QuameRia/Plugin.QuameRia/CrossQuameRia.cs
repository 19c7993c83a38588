/*
 * Hands out one shared IQuameRia through Current, which is created on first access by
 * CreateQuameRia. If that creation yields null, Current throws the NotImplementedException built
 * by NotImplementedInReferenceAssembly.
 */
using System;
using Plugin.QuameRia.Abstractions;

namespace Plugin.QuameRia
{
  /// <summary>
  /// Cross platform QuameRia implemenations
  /// </summary>
  public class CrossQuameRia
  {
    /// <summary>
    /// PublicationOnly lets concurrent first readers each run the factory, but only one result is
    /// stored and returned to all of them. An exception from the factory is not cached, so the next
    /// read tries again.
    /// </summary>
    static Lazy<IQuameRia> Implementation = new Lazy<IQuameRia>(() => CreateQuameRia(), System.Threading.LazyThreadSafetyMode.PublicationOnly);

    /// <summary>
    /// Current implementation to use
    /// </summary>
    public static IQuameRia Current
    {
      get
      {
        var ret = Implementation.Value;
        if (ret == null)
        {
          throw NotImplementedInReferenceAssembly();
        }
        return ret;
      }
    }

    static IQuameRia CreateQuameRia()
    {
      return new QuameRiaImplementation();
    }

    internal static Exception NotImplementedInReferenceAssembly()
    {
      return new NotImplementedException("This functionality is not implemented in the portable version of this assembly.  You should reference the NuGet package from your main application project in order to reference the platform-specific implementation.");
    }
  }
}
