// Stands in for com.starmicronics.stario.StarPrinterStatus and PortInfo (StarIO SDK, Java side): plain value classes.
using Java.Interop.JavaSide;

namespace StarIO
{
    [JavaClass("com/starmicronics/stario/StarPrinterStatus")]
    internal sealed class StarPrinterStatus
    {
        [JavaMember("<init>.()V")]
        public StarPrinterStatus() { }

        [JavaMember("blackMarkError.Z")] public bool blackMarkError;
        [JavaMember("compulsionSwitch.Z")] public bool compulsionSwitch;
        [JavaMember("coverOpen.Z")] public bool coverOpen;
        [JavaMember("cutterError.Z")] public bool cutterError;
        [JavaMember("etbAvailable.Z")] public bool etbAvailable;
        [JavaMember("etbCounter.I")] public int etbCounter;
        [JavaMember("headThermistorError.Z")] public bool headThermistorError;
        [JavaMember("headUpError.Z")] public bool headUpError;
        [JavaMember("mechError.Z")] public bool mechError;
        [JavaMember("offline.Z")] public bool offline;
        [JavaMember("overTemp.Z")] public bool overTemp;
        [JavaMember("pageModeCmdError.Z")] public bool pageModeCmdError;
        [JavaMember("peelerPaperPresent.Z")] public bool peelerPaperPresent;
        [JavaMember("presenterPaperJamError.Z")] public bool presenterPaperJamError;
        [JavaMember("presenterPaperPresent.Z")] public bool presenterPaperPresent;
        [JavaMember("presenterState.I")] public int presenterState;
        [JavaMember("raw.[B")] public byte[] raw;
        [JavaMember("rawLength.I")] public int rawLength;
        [JavaMember("receiptBlackMarkDetection.Z")] public bool receiptBlackMarkDetection;
        [JavaMember("receiptPaperEmpty.Z")] public bool receiptPaperEmpty;
        [JavaMember("receiptPaperNearEmptyInner.Z")] public bool receiptPaperNearEmptyInner;
        [JavaMember("receiptPaperNearEmptyOuter.Z")] public bool receiptPaperNearEmptyOuter;
        [JavaMember("receiveBufferOverflow.Z")] public bool receiveBufferOverflow;
        [JavaMember("slipBOF.Z")] public bool slipBOF;
        [JavaMember("slipCOF.Z")] public bool slipCOF;
        [JavaMember("slipPaperPresent.Z")] public bool slipPaperPresent;
        [JavaMember("slipTOF.Z")] public bool slipTOF;
        [JavaMember("stackerFull.Z")] public bool stackerFull;
        [JavaMember("unrecoverableError.Z")] public bool unrecoverableError;
        [JavaMember("validationPaperPresent.Z")] public bool validationPaperPresent;
        [JavaMember("voltageError.Z")] public bool voltageError;

        [JavaMember("clone.()Ljava/lang/Object;")]
        public object Clone()
        {
            var copy = (StarPrinterStatus)MemberwiseClone();
            copy.raw = (byte[])raw?.Clone();
            return copy;
        }
    }

    [JavaClass("com/starmicronics/stario/PortInfo")]
    internal sealed class PortInfo
    {
        readonly string portName, macAddress, modelName, usbSerialNumber;

        [JavaMember("<init>.(Ljava/lang/String;Ljava/lang/String;Ljava/lang/String;Ljava/lang/String;)V")]
        public PortInfo(string portName, string macAddress, string modelName, string usbSerialNumber)
        {
            this.portName = portName;
            this.macAddress = macAddress;
            this.modelName = modelName;
            this.usbSerialNumber = usbSerialNumber;
        }

        [JavaMember("getPortName.()Ljava/lang/String;")] public string GetPortName() => portName;
        [JavaMember("getMacAddress.()Ljava/lang/String;")] public string GetMacAddress() => macAddress;
        [JavaMember("getModelName.()Ljava/lang/String;")] public string GetModelName() => modelName;
        [JavaMember("getUSBSerialNumber.()Ljava/lang/String;")] public string GetUSBSerialNumber() => usbSerialNumber;
    }
}
