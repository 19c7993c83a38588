// Stands in for com.starmicronics.stario.StarBluetoothManager (StarIO SDK, Java side): a Star Bluetooth printer's
// own settings. They start as devices.json says ("bluetooth" of the printer) and, once applied, are kept in
// <data>/printers/<port name made file-safe>.bluetooth.json, so a later manager loads them back.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using Android.App;
using Java.Interop.JavaSide;

namespace StarIO
{
    [JavaClass("com/starmicronics/stario/StarBluetoothManager")]
    internal sealed class StarBluetoothManager
    {
        static readonly string[] settingNames = { "deviceName", "iOSPortName", "pinCode", "security", "autoConnect", "discoveryPermission", "pairingPermission", "diagnosticMode" };

        readonly string portName, portSettings;
        readonly int timeoutMillis;
        readonly StarDeviceType deviceType;
        Printer printer;
        bool opened, loaded;
        Dictionary<string, JsonElement> settings = new Dictionary<string, JsonElement>();

        [JavaMember("<init>.(Ljava/lang/String;Ljava/lang/String;ILcom/starmicronics/stario/StarBluetoothManager$StarDeviceType;)V")]
        public StarBluetoothManager(string portName, string portSettings, int timeoutMillis, StarDeviceType deviceType)
        {
            this.portName = portName;
            this.portSettings = portSettings;
            this.timeoutMillis = timeoutMillis;
            this.deviceType = deviceType;
        }

        [JavaMember("getPortName.()Ljava/lang/String;")] public string GetPortName() => portName;
        [JavaMember("getPortSettings.()Ljava/lang/String;")] public string GetPortSettings() => portSettings;
        [JavaMember("getTimeoutMillis.()I")] public int GetTimeoutMillis() => timeoutMillis;
        [JavaMember("getDeviceType.()Lcom/starmicronics/stario/StarBluetoothManager$StarDeviceType;")] public StarDeviceType GetDeviceType() => deviceType;
        [JavaMember("isOpened.()Z")] public bool IsOpened() => opened;

        /// <summary>Connects to a Bluetooth printer of devices.json.</summary>
        [JavaMember("open.()V")]
        public void Open()
        {
            var p = Printer.Find(portName);
            if (p == null || p.Interface != "BT:" || p.BluetoothDefaults.ValueKind != JsonValueKind.Object)
                throw new StarIOPortException("Failed to open port");
            printer = p;
            opened = true;
        }

        [JavaMember("close.()V")]
        public void Close()
        {
            opened = false;
            loaded = false;
        }

        string SettingsFile => printer.DataPath(".bluetooth.json");

        /// <summary>Reads the printer's settings: the ones last applied, else those it came with.</summary>
        [JavaMember("loadSetting.()V")]
        public void LoadSetting()
        {
            CheckOpened();
            var values = new Dictionary<string, JsonElement>();
            foreach (var p in printer.BluetoothDefaults.EnumerateObject())
                values[p.Name] = p.Value.Clone();
            if (File.Exists(SettingsFile))
            {
                using (var doc = JsonDocument.Parse(File.ReadAllText(SettingsFile)))
                {
                    foreach (var p in doc.RootElement.EnumerateObject())
                        values[p.Name] = p.Value.Clone();
                }
            }
            settings = values;
            loaded = true;
        }

        /// <summary>Writes the settings to the printer. The PIN code must be 4-16 letters or digits when the
        /// security is PINCODE; the device name 1-16 printable characters.</summary>
        [JavaMember("apply.()V")]
        public void Apply()
        {
            CheckOpened();
            if (!loaded)
                throw new StarIOPortException("loadSetting has not been called.");
            string name = Text("deviceName");
            if (Supported("deviceName") && (string.IsNullOrEmpty(name) || name.Length > 16 || name.Any(c => c < 0x20 || c > 0x7E)))
                throw new StarIOPortException("Invalid device name.");
            if (Security() == StarBluetoothSecurity.PINCODE)
            {
                string pin = Text("pinCode");
                if (pin == null || pin.Length < 4 || pin.Length > 16 || !pin.All(char.IsAsciiLetterOrDigit))
                    throw new StarIOPortException("Invalid PIN code.");
            }
            using (var stream = new FileStream(SettingsFile, FileMode.Create, FileAccess.Write))
            using (var writer = new Utf8JsonWriter(stream, new JsonWriterOptions { Indented = true }))
            {
                writer.WriteStartObject();
                foreach (var kv in settings.Where(kv => settingNames.Contains(kv.Key)))
                {
                    writer.WritePropertyName(kv.Key);
                    kv.Value.WriteTo(writer);
                }
                writer.WriteEndObject();
            }
        }

        void CheckOpened()
        {
            if (!opened)
                throw new StarIOPortException("The port is not open.");
        }

        // A setting the printer has (listed in its devices.json "bluetooth") is supported.
        bool Supported(string name) => printer != null && printer.BluetoothDefaults.ValueKind == JsonValueKind.Object && printer.BluetoothDefaults.TryGetProperty(name, out _);

        StarBluetoothSettingCapability Capability(string name) => Supported(name) ? StarBluetoothSettingCapability.SUPPORT : StarBluetoothSettingCapability.NOSUPPORT;

        string Text(string name) => settings.TryGetValue(name, out var v) && v.ValueKind == JsonValueKind.String ? v.GetString() : null;
        bool Flag(string name) => settings.TryGetValue(name, out var v) && v.ValueKind == JsonValueKind.True;

        void Set(string name, string value)
        {
            if (!Supported(name))
                throw new StarIOPortException(name + " is not supported by this printer.");
            settings[name] = JsonSerializer.SerializeToElement(value);
        }

        void Set(string name, bool value)
        {
            if (!Supported(name))
                throw new StarIOPortException(name + " is not supported by this printer.");
            settings[name] = JsonSerializer.SerializeToElement(value);
        }

        StarBluetoothSecurity Security()
        {
            string s = Text("security");
            return s == null ? null : StarBluetoothSecurity.Values().FirstOrDefault(v => v.EnumName == s);
        }

        [JavaMember("getBluetoothDeviceName.()Ljava/lang/String;")] public string GetBluetoothDeviceName() => Text("deviceName");
        [JavaMember("setBluetoothDeviceName.(Ljava/lang/String;)V")] public void SetBluetoothDeviceName(string value) => Set("deviceName", value);
        [JavaMember("getiOSPortName.()Ljava/lang/String;")] public string GetiOSPortName() => Text("iOSPortName");
        [JavaMember("setiOSPortName.(Ljava/lang/String;)V")] public void SetiOSPortName(string value) => Set("iOSPortName", value);
        [JavaMember("getPinCode.()Ljava/lang/String;")] public string GetPinCode() => Text("pinCode");
        [JavaMember("setPinCode.(Ljava/lang/String;)V")] public void SetPinCode(string value) => Set("pinCode", value);
        [JavaMember("getAutoConnect.()Z")] public bool GetAutoConnect() => Flag("autoConnect");
        [JavaMember("setAutoConnect.(Z)V")] public void SetAutoConnect(bool value) => Set("autoConnect", value);
        [JavaMember("getDiscoveryPermission.()Z")] public bool GetDiscoveryPermission() => Flag("discoveryPermission");
        [JavaMember("setDiscoveryPermission.(Z)V")] public void SetDiscoveryPermission(bool value) => Set("discoveryPermission", value);
        [JavaMember("getPairingPermission.()Z")] public bool GetPairingPermission() => Flag("pairingPermission");
        [JavaMember("setPairingPermission.(Z)V")] public void SetPairingPermission(bool value) => Set("pairingPermission", value);
        [JavaMember("getBluetoothDiagnosticMode.()Z")] public bool GetBluetoothDiagnosticMode() => Flag("diagnosticMode");
        [JavaMember("setBluetoothDiagnosticMode.(Z)V")] public void SetBluetoothDiagnosticMode(bool value) => Set("diagnosticMode", value);

        [JavaMember("getSecurityType.()Lcom/starmicronics/stario/StarBluetoothManager$StarBluetoothSecurity;")]
        public StarBluetoothSecurity GetSecurityType() => Security();

        [JavaMember("setSecurityType.(Lcom/starmicronics/stario/StarBluetoothManager$StarBluetoothSecurity;)V")]
        public void SetSecurityType(StarBluetoothSecurity value) => Set("security", value?.EnumName);

        const string Cap = "()Lcom/starmicronics/stario/StarBluetoothManager$StarBluetoothSettingCapability;";
        [JavaMember("getBluetoothDeviceNameCapability." + Cap)] public StarBluetoothSettingCapability DeviceNameCapability() => Capability("deviceName");
        [JavaMember("getiOSPortNameCapability." + Cap)] public StarBluetoothSettingCapability IOSPortNameCapability() => Capability("iOSPortName");
        [JavaMember("getPinCodeCapability." + Cap)] public StarBluetoothSettingCapability PinCodeCapability() => Capability("pinCode");
        [JavaMember("getSecurityTypeCapability." + Cap)] public StarBluetoothSettingCapability SecurityTypeCapability() => Capability("security");
        [JavaMember("getAutoConnectCapability." + Cap)] public StarBluetoothSettingCapability AutoConnectCapability() => Capability("autoConnect");
        [JavaMember("getDiscoveryPermissionCapability." + Cap)] public StarBluetoothSettingCapability DiscoveryPermissionCapability() => Capability("discoveryPermission");
        [JavaMember("getPairingPermissionCapability." + Cap)] public StarBluetoothSettingCapability PairingPermissionCapability() => Capability("pairingPermission");
        [JavaMember("getBluetoothDiagnosticModeCapability." + Cap)] public StarBluetoothSettingCapability DiagnosticModeCapability() => Capability("diagnosticMode");
    }
}
