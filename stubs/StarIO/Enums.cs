// Stands in for the Java enums of the StarIO SDK (Java side): StarBluetoothManager's security, setting capability
// and device type, and StarProxiPRNTManagerCallback's device type.
using System;
using System.Linq;
using Java.Interop.JavaSide;

namespace StarIO
{
    internal static class Enums
    {
        public static T ValueOf<T>(T[] values, string name) where T : JavaEnum =>
            values.FirstOrDefault(v => v.EnumName == name)
            ?? throw new JavaException("No enum constant " + typeof(T).Name + "." + name);
    }

    [JavaClass("com/starmicronics/stario/StarBluetoothManager$StarBluetoothSecurity")]
    internal sealed class StarBluetoothSecurity : JavaEnum
    {
        StarBluetoothSecurity(string name, int ordinal) : base(name, ordinal) { }

        [JavaMember("DISABLE.Lcom/starmicronics/stario/StarBluetoothManager$StarBluetoothSecurity;")]
        public static readonly StarBluetoothSecurity DISABLE = new StarBluetoothSecurity("DISABLE", 0);
        [JavaMember("SSP.Lcom/starmicronics/stario/StarBluetoothManager$StarBluetoothSecurity;")]
        public static readonly StarBluetoothSecurity SSP = new StarBluetoothSecurity("SSP", 1);
        [JavaMember("PINCODE.Lcom/starmicronics/stario/StarBluetoothManager$StarBluetoothSecurity;")]
        public static readonly StarBluetoothSecurity PINCODE = new StarBluetoothSecurity("PINCODE", 2);

        [JavaMember("values.()[Lcom/starmicronics/stario/StarBluetoothManager$StarBluetoothSecurity;")]
        public static StarBluetoothSecurity[] Values() => new[] { DISABLE, SSP, PINCODE };

        [JavaMember("valueOf.(Ljava/lang/String;)Lcom/starmicronics/stario/StarBluetoothManager$StarBluetoothSecurity;")]
        public static StarBluetoothSecurity ValueOf(string name) => Enums.ValueOf(Values(), name);
    }

    [JavaClass("com/starmicronics/stario/StarBluetoothManager$StarBluetoothSettingCapability")]
    internal sealed class StarBluetoothSettingCapability : JavaEnum
    {
        StarBluetoothSettingCapability(string name, int ordinal) : base(name, ordinal) { }

        [JavaMember("SUPPORT.Lcom/starmicronics/stario/StarBluetoothManager$StarBluetoothSettingCapability;")]
        public static readonly StarBluetoothSettingCapability SUPPORT = new StarBluetoothSettingCapability("SUPPORT", 0);
        [JavaMember("NOSUPPORT.Lcom/starmicronics/stario/StarBluetoothManager$StarBluetoothSettingCapability;")]
        public static readonly StarBluetoothSettingCapability NOSUPPORT = new StarBluetoothSettingCapability("NOSUPPORT", 1);

        [JavaMember("values.()[Lcom/starmicronics/stario/StarBluetoothManager$StarBluetoothSettingCapability;")]
        public static StarBluetoothSettingCapability[] Values() => new[] { SUPPORT, NOSUPPORT };

        [JavaMember("valueOf.(Ljava/lang/String;)Lcom/starmicronics/stario/StarBluetoothManager$StarBluetoothSettingCapability;")]
        public static StarBluetoothSettingCapability ValueOf(string name) => Enums.ValueOf(Values(), name);
    }

    [JavaClass("com/starmicronics/stario/StarBluetoothManager$StarDeviceType")]
    internal sealed class StarDeviceType : JavaEnum
    {
        StarDeviceType(string name, int ordinal) : base(name, ordinal) { }

        [JavaMember("StarDeviceTypeDesktopPrinter.Lcom/starmicronics/stario/StarBluetoothManager$StarDeviceType;")]
        public static readonly StarDeviceType StarDeviceTypeDesktopPrinter = new StarDeviceType("StarDeviceTypeDesktopPrinter", 0);
        [JavaMember("StarDeviceTypePortablePrinter.Lcom/starmicronics/stario/StarBluetoothManager$StarDeviceType;")]
        public static readonly StarDeviceType StarDeviceTypePortablePrinter = new StarDeviceType("StarDeviceTypePortablePrinter", 1);

        [JavaMember("values.()[Lcom/starmicronics/stario/StarBluetoothManager$StarDeviceType;")]
        public static StarDeviceType[] Values() => new[] { StarDeviceTypeDesktopPrinter, StarDeviceTypePortablePrinter };

        [JavaMember("valueOf.(Ljava/lang/String;)Lcom/starmicronics/stario/StarBluetoothManager$StarDeviceType;")]
        public static StarDeviceType ValueOf(string name) => Enums.ValueOf(Values(), name);
    }

    [JavaClass("com/starmicronics/stario/StarProxiPRNTManagerCallback$StarDeviceType")]
    internal sealed class ProxiPRNTDeviceType : JavaEnum
    {
        ProxiPRNTDeviceType(string name, int ordinal) : base(name, ordinal) { }

        [JavaMember("StarDeviceTypeDesktopPrinter.Lcom/starmicronics/stario/StarProxiPRNTManagerCallback$StarDeviceType;")]
        public static readonly ProxiPRNTDeviceType StarDeviceTypeDesktopPrinter = new ProxiPRNTDeviceType("StarDeviceTypeDesktopPrinter", 0);
        [JavaMember("StarDeviceTypePortablePrinter.Lcom/starmicronics/stario/StarProxiPRNTManagerCallback$StarDeviceType;")]
        public static readonly ProxiPRNTDeviceType StarDeviceTypePortablePrinter = new ProxiPRNTDeviceType("StarDeviceTypePortablePrinter", 1);

        [JavaMember("values.()[Lcom/starmicronics/stario/StarProxiPRNTManagerCallback$StarDeviceType;")]
        public static ProxiPRNTDeviceType[] Values() => new[] { StarDeviceTypeDesktopPrinter, StarDeviceTypePortablePrinter };

        [JavaMember("valueOf.(Ljava/lang/String;)Lcom/starmicronics/stario/StarProxiPRNTManagerCallback$StarDeviceType;")]
        public static ProxiPRNTDeviceType ValueOf(string name) => Enums.ValueOf(Values(), name);
    }
}
