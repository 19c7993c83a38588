/*
 * Registers with `TypeManager` a lookup function that maps Java class names in one package to
 * managed type names, resolving them to `Type` objects on demand.
 */
using System;
using System.Linq;
using Android.Runtime;

namespace Java.Interop {
	internal class __TypeRegistrations {

		static string[] package_com_starmicronics_stario_mappings;

		public static void RegisterPackages ()
		{
			TypeManager.RegisterPackages (
					new string[]{"com/starmicronics/stario"},
					new Converter<string, Type>[]{lookup_com_starmicronics_stario_package}
			);
		}

		static Type Lookup (string[] mappings, string javaType)
		{
			var managedType = TypeManager.LookupTypeMapping (mappings, javaType);
			// No mapping for the Java name yields null rather than an exception.
			if (managedType == null)
				return null;
			return Type.GetType (managedType);
		}

		static Type lookup_com_starmicronics_stario_package (string klass)
		{
			// The table is built on the first lookup and reused; each entry has the form
			// "javaName:ManagedName".
			if (package_com_starmicronics_stario_mappings == null) {
				package_com_starmicronics_stario_mappings = new string[]{
					"com/starmicronics/stario/StarProxiPRNTManagerCallback$StarDeviceType:Com.Starmicronics.Stario.StarProxiPRNTManagerCallbackStarDeviceType"
				};
			}
			return Lookup (package_com_starmicronics_stario_mappings, klass);
		}

	}
}
