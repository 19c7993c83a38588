/*
 * Holds one Bluetooth LE device or beacon as a bindable object and turns its fields back into
 * advertisement bytes. Every property setter stores its value and then raises PropertyChanged with
 * the property's name, so bound views see each write, even when the value has not changed.
 * GetAdvertisementBytes reads the current property values and builds a frame chosen by BeaconType.
 * For Unknown it hands back RAW unchanged. Multi-byte numbers are written most significant byte
 * first, and the string fields are converted through BluetoothHelpers.
 */
using System;
using System.ComponentModel;

namespace Plugin.Bluetooth.Abstractions
{
public class BluetoothLEDevice : INotifyPropertyChanged
{
// Basic
private string _GUID;
private bool _IsConnectable;
private string _Address;
private string _Name;

// iBeacon constants:
private int _Major;
private int _Minor;
private string _iBeaconName;

// Data
private int _Rssi;
private double _Distance;
private string _NativeDevice;
private int _TXPower;
private string _Services;
private string _State;
private DateTime _LastRead;
private TypeOfBeacon _BeaconType;
private int _Length;
private int _Type;
private int _MfgID;
private int _MfgRsvd;
private int _URLScheme;
private string _URL;
private int _Version;
private string _ETLM;
private string _SALT;
private string _MIC;
private int _VBATT;
private float _TEMP;
private int _ADV_CNT;
private int _SEC_CNT;
private string _NID;
private string _BID;
private int _RFU1;
private int _RFU2;
private string _EID;
private byte[] _RAW;

// Beacon Constants
public enum TypeOfBeacon
{
Unknown = 0, iBeacon, AltBeacon, EddyStoneUID, EddyStoneEID, EddyStoneURL, EddyStoneTLMEncrypted, EddyStoneTLMUnEncrypted, GenericService
}

/// <summary>
/// The defaults go through the setters, but nothing can be subscribed during construction, so no
/// handler runs. RAW is never set here and stays null. Major -1 and Minor -999 become 0xFFFF and
/// 64537 once GetAdvertisementBytes casts them to UInt16.
/// </summary>
public BluetoothLEDevice()
{
GUID = "Unk";
IsConnectable = false;
Address = "";
Name = "";
NativeDevice = "";
Rssi = 0;
Services = "";
State = "";

Major = -1;
Minor = -999;
iBeaconName = "";
TXPower = 0;
Distance = 0;

// DateTime.Today is local midnight, not the current time.
LastRead = DateTime.Today;

BeaconType = TypeOfBeacon.Unknown;

Length = 0;
Type = 0;

MfgID = -1;
MfgRsvd = 0;
URLScheme = 0;
URL = "";
Version = 0;
ETLM = "";
SALT = "";
MIC = "";
VBATT = 0;
TEMP = 0;
ADV_CNT = 0;
SEC_CNT = 0;
NID = "";
BID = "";
RFU1 = 0;
RFU2 = 0;
EID = "";
}

public string GUID
{
get { return _GUID; }
set
{
_GUID = value;
OnPropertyChanged("GUID");
}
}

public bool IsConnectable
{
get { return _IsConnectable; }
set
{
_IsConnectable = value;
OnPropertyChanged("IsConnectable");
}
}

public string Address
{
get { return _Address; }
set
{
_Address = value;
OnPropertyChanged("Address");
}
}

public string Name
{
get { return _Name; }
set
{
_Name = value;
OnPropertyChanged("Name");
}
}

public int Major
{
get { return _Major; }
set
{
_Major = value;
OnPropertyChanged("Major");
}
}

public int Minor
{
get { return _Minor; }
set
{
_Minor = value;
OnPropertyChanged("Minor");
}
}

public string iBeaconName
{
get { return _iBeaconName; }
set
{
_iBeaconName = value;
OnPropertyChanged("iBeaconName");
}
}

public int Rssi
{
get { return _Rssi; }
set
{
_Rssi = value;
OnPropertyChanged("Rssi");
}

}

public double Distance
{
get { return _Distance; }
set
{
_Distance = value;
OnPropertyChanged("Distance");
}
}

public string NativeDevice
{
get { return _NativeDevice; }
set
{
_NativeDevice = value;
OnPropertyChanged("NativeDevice");
}
}

public int TXPower
{
get { return _TXPower; }
set
{
_TXPower = value;
OnPropertyChanged("TXPower");
}
}
public string Services
{
get { return _Services; }
set
{
_Services = value;
OnPropertyChanged("Services");
}
}

public string State
{
get { return _State; }
set
{
_State = value;
OnPropertyChanged("State");
}
}

public DateTime LastRead
{
get { return _LastRead; }
set
{
_LastRead = value;
OnPropertyChanged("LastRead");
}
}

public TypeOfBeacon BeaconType
{
get { return _BeaconType; }
set
{
_BeaconType = value;
OnPropertyChanged("BeaconType");
}
}

public int Length
{
get { return _Length; }
set
{
_Length = value;
OnPropertyChanged("Length");
}

}

public int Type
{
get { return _Type; }
set
{
_Type = value;
OnPropertyChanged("Type");
}
}

public int MfgID
{
get { return _MfgID; }
set
{
_MfgID = value;
OnPropertyChanged("MfgID");
}
}

public int MfgRsvd
{
get { return _MfgRsvd; }
set
{
_MfgRsvd = value;
OnPropertyChanged("MfgRsvd");
}
}

public int URLScheme
{
get { return _URLScheme; }
set
{
_URLScheme = value;
OnPropertyChanged("URLScheme");
}
}
public string URL
{
get { return _URL; }
set
{
_URL = value;
OnPropertyChanged("URL");
}
}

public int Version
{
get { return _Version; }
set
{
_Version = value;
OnPropertyChanged("Version");
}
}
public string ETLM
{
get { return _ETLM; }
set
{
_ETLM = value;
OnPropertyChanged("ETLM");
}
}
public string SALT
{
get { return _SALT; }
set
{
_SALT = value;
OnPropertyChanged("SALT");
}
}

public string MIC
{
get { return _MIC; }
set
{
_MIC = value;
OnPropertyChanged("MIC");
}
}

public int VBATT
{
get { return _VBATT; }
set
{
_VBATT = value;
OnPropertyChanged("VBATT");
}
}

public float TEMP
{
get { return _TEMP; }
set
{
_TEMP = value;
OnPropertyChanged("TEMP");
}
}

public int ADV_CNT
{
get { return _ADV_CNT; }
set
{
_ADV_CNT = value;
OnPropertyChanged("ADV_CNT");
}
}

public int SEC_CNT
{
get { return _SEC_CNT; }
set
{
_SEC_CNT = value;
OnPropertyChanged("SEC_CNT");
}
}

public string NID
{
get { return _NID; }
set
{
_NID = value;
OnPropertyChanged("NID");
}
}

public string BID
{
get { return _BID; }
set
{
_BID = value;
OnPropertyChanged("BID");
}
}

public int RFU1
{
get { return _RFU1; }
set
{
_RFU1 = value;
OnPropertyChanged("RFU1");
}
}

public int RFU2
{
get { return _RFU2; }
set
{
_RFU2 = value;
OnPropertyChanged("RFU2");
}
}

public string EID
{
get { return _EID; }
set
{
_EID = value;
OnPropertyChanged("EID");
}
}

public byte[] RAW
{
get { return _RAW; }
set
{
_RAW = value;
OnPropertyChanged("RAW");
}
}

public event PropertyChangedEventHandler PropertyChanged;
/// <summary>
/// Every caller passes its own property name, so the null default is never used inside this class.
/// </summary>
void OnPropertyChanged(string propertyName = null)
{
PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
}

public byte[] GetAdvertisementBytes()
{
// RAW may still be null here if no caller has assigned it since construction.
if (BeaconType == TypeOfBeacon.Unknown)
return RAW;
byte[] data = new byte[0];
byte[] id;
byte[] types;
// Every conversion below runs before the switch for each known type. A value that Convert,
// Guid.Parse or the helpers reject therefore fails the call, whichever frame is being built.
byte[] companyBytes = System.BitConverter.GetBytes((UInt16)MfgID);
byte[] majorNumberBytes = System.BitConverter.GetBytes((UInt16)Major);
byte[] minorBytes = System.BitConverter.GetBytes((UInt16)Minor);
// Convert.ToSByte throws OverflowException outside -128..127. On a little-endian host, byte 0 of
// the resulting short is the two's-complement byte. For example, TXPower -59 gives C5 FF, and the
// frames copy only the 0xC5.
byte[] powerOut = System.BitConverter.GetBytes((short)Convert.ToSByte(TXPower));
// These int fields give 4 bytes each, but the UInt16 casts above keep only the low 16 bits, so
// VBATT 70000 becomes 4464.
byte[] ADVCNT = System.BitConverter.GetBytes(ADV_CNT);
byte[] SECCNT = System.BitConverter.GetBytes(SEC_CNT);
byte[] RFU1Bytes = System.BitConverter.GetBytes(RFU1);
byte[] RFU2Bytes = System.BitConverter.GetBytes(RFU2);
byte[] VBATTBytes = System.BitConverter.GetBytes((UInt16)VBATT);
byte[] VERBytes = System.BitConverter.GetBytes(Version);
// BitConverter follows host order. Reversing makes each value most significant byte first: Major
// 258 goes from 02 01 to 01 02.
if (BitConverter.IsLittleEndian)
{
Array.Reverse(companyBytes);
Array.Reverse(majorNumberBytes);
Array.Reverse(minorBytes);
Array.Reverse(VERBytes);
Array.Reverse(VBATTBytes);
Array.Reverse(ADVCNT);
Array.Reverse(SECCNT);
Array.Reverse(RFU1Bytes);
Array.Reverse(RFU2Bytes);
}

// manufacturer reserved to byte
byte[] Rsvd1Out = new byte[] { Convert.ToByte(MfgRsvd) };
// URLScheme
byte[] byteURLScheme = new byte[] { (byte)URLScheme };

// Actual URL data
byte[] byteURLBytes = BluetoothHelpers.GetEddyStoneUrlBytes(URL);
// Embedded info
byte[] byteTLM = BluetoothHelpers.StringToByteArray(ETLM);
byte[] byteSALT = BluetoothHelpers.StringToByteArray(SALT);
byte[] byteMIC = BluetoothHelpers.StringToByteArray(MIC);
byte[] byteNID = BluetoothHelpers.StringToByteArray(NID);
byte[] byteBID = BluetoothHelpers.StringToByteArray(BID);
byte[] byteEID = BluetoothHelpers.StringToByteArray(EID);
// iBeacon GUID, big-endian as on the air
byte[] byteGUIDBytes = BeaconType == TypeOfBeacon.iBeacon || BeaconType == TypeOfBeacon.AltBeacon ? BluetoothHelpers.StringToByteArray(Guid.Parse(GUID).ToString("N")) : null;

//TEMP and TEMP_D
var ints = (int)Math.Truncate(TEMP);
int fracts = (int)((TEMP - ints) * 256);
byte[] tempOut = new byte[] { (byte)Convert.ToSByte(ints), (byte)fracts };

// Each case copies fixed-size slices. A converted source array shorter than its slice makes
// Array.Copy throw, and any extra bytes are ignored.
switch (BeaconType)
{
case TypeOfBeacon.AltBeacon:
// AltBeacon code
id = new byte[] { 0xBE, 0xAC, };

// Packet
data = new byte[24];
// Layout is 2 id bytes, 16 GUID bytes, 2 for major, 2 for minor, 1 power byte and 1 reserved byte.
// Unlike the iBeacon frame, no company bytes come first.
Array.Copy(id, 0, data, 0, 2);
Array.Copy(byteGUIDBytes, 0, data, 2, 16);
Array.Copy(majorNumberBytes, 0, data, 18, 2);
Array.Copy(minorBytes, 0, data, 20, 2);
Array.Copy(powerOut, 0, data, 22, 1); // reference RSSI (2's com)
Array.Copy(Rsvd1Out, 0, data, 23, 1); // mfg resvd
break;

case TypeOfBeacon.EddyStoneEID:
// Eddystone
id = new byte[] { 0xAA, 0xFE };
types = new byte[] { 0x30 }; // EID

// Packet
data = new byte[12]; // minLength is 12
Array.Copy(id, 0, data, 0, 2);
Array.Copy(types, 0, data, 2, 1);
Array.Copy(powerOut, 0, data, 3, 1);

// byteEID must hold at least 8 bytes.
Array.Copy(byteEID, 0, data, 4, 8);
break;

case TypeOfBeacon.EddyStoneTLMEncrypted:
// Eddystone
id = new byte[] { 0xAA, 0xFE };
types = new byte[] { 0x20 }; // TLM

// The version byte at offset 3, 0x01 here and 0x00 in the unencrypted case, is the only header
// difference between the two TLM frames.
byte[] ver = new byte[] { 0x01 };

// Packet
data = new byte[20];
Array.Copy(id, 0, data, 0, 2);
Array.Copy(types, 0, data, 2, 1);
Array.Copy(ver, 0, data, 3, 1);
// The 16 bytes after the header come straight from ETLM, SALT and MIC, which need at least 12, 2
// and 2 bytes.
Array.Copy(byteTLM, 0, data, 4, 12);
Array.Copy(byteSALT, 0, data, 16, 2);
Array.Copy(byteMIC, 0, data, 18, 2);
break;

case TypeOfBeacon.EddyStoneTLMUnEncrypted:
// Eddystone
id = new byte[] { 0xAA, 0xFE };
types = new byte[] { 0x20 }; // TLM

byte[] verUn = new byte[] { 0x00 };

// Packet
data = new byte[16];
Array.Copy(id, 0, data, 0, 2);
Array.Copy(types, 0, data, 2, 1);
Array.Copy(verUn, 0, data, 3, 1);
// The four values follow at offsets 4, 6, 8 and 12, all big-endian after the reversal above.
Array.Copy(VBATTBytes, 0, data, 4, 2);
Array.Copy(tempOut, 0, data, 6, 2);
Array.Copy(ADVCNT, 0, data, 8, 4);
Array.Copy(SECCNT, 0, data, 12, 4);
break;

case TypeOfBeacon.EddyStoneUID:
// Eddystone
id = new byte[] { 0xAA, 0xFE };
types = new byte[] { 0x00 }; // UID frame

// Packet
data = new byte[22];
Array.Copy(id, 0, data, 0, 2);
Array.Copy(types, 0, data, 2, 1);
Array.Copy(powerOut, 0, data, 3, 1);
// NID must supply at least 10 bytes and BID at least 6. The two reserved slots take only the first
// byte of each 4-byte array.
Array.Copy(byteNID, 0, data, 4, 10);
Array.Copy(byteBID, 0, data, 14, 6);
Array.Copy(RFU1Bytes, 0, data, 20, 1);
Array.Copy(RFU2Bytes, 0, data, 21, 1);
break;

case TypeOfBeacon.EddyStoneURL:
// Eddystone
id = new byte[] { 0xAA, 0xFE };
types = new byte[] { 0x10 }; // URL Type

// Packet
data = new byte[5 + byteURLBytes.Length];
Array.Copy(id, 0, data, 0, 2);
Array.Copy(types, 0, data, 2, 1);
Array.Copy(powerOut, 0, data, 3, 1);
Array.Copy(byteURLScheme, 0, data, 4, 1);
Array.Copy(byteURLBytes, 0, data, 5, byteURLBytes.Length);
break;

case TypeOfBeacon.iBeacon:
// iBeacon type and length
id = new byte[] { 0x02, 0x15, };

// Packet
data = new byte[25];
// Company bytes come first. Because MfgID defaults to -1, an unset company becomes FF FF.
Array.Copy(companyBytes, 0, data, 0, 2);//company
Array.Copy(id, 0, data, 2, 2);
Array.Copy(byteGUIDBytes, 0, data, 4, 16); //iBeacon GUID
Array.Copy(majorNumberBytes, 0, data, 20, 2); //major
Array.Copy(minorBytes, 0, data, 22, 2); // minor
Array.Copy(powerOut, 0, data, 24, 1); // reference rssi

break;
}

// data starts as an empty array, so GenericService, or any BeaconType without a case, returns zero
// bytes rather than null.
return data;
}

}
}
