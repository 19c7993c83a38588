/*
 * Defines the serial event payloads, the line-setting enums taken by
 * IBluetooth.StartReadingBluetooth, and the two delegates that type its events.
 */
using System;

namespace Plugin.Bluetooth.Abstractions
{
    public class SerialPortEventArgs : EventArgs
    {
        public byte[] RawData { get; set; }
    }

    public class SerialPortNotificationEventArgs : EventArgs
    {
        public string Message { get; set; }
    }

    public enum Serial_BaudRate
    {
        BaudRate_110 = 0,
        BaudRate_300,
        BaudRate_600,
        BaudRate_1200,
        BaudRate_2400,
        BaudRate_4800,
        BaudRate_9600,
        BaudRate_14400,
        BaudRate_19200,
        BaudRate_38400,
        BaudRate_57600,
        BaudRate_115200,
        BaudRate_128000,
        /// <summary>
        /// The members above take implicit values 0 through 12, so this is the only member whose
        /// integer value equals its baud rate. Casting any other member to int does not give a
        /// rate.
        /// </summary>
        BaudRate_256000 = 256000
    }

    public enum Serial_Parity
    {
        NONE = 0,
        ODD,
        EVEN,
        MARK,
        SPACE
    }

    public enum Serial_DataBits
    {
        /// <summary>
        /// EIGHT is 0 and FIVE is 3, so the enum value runs opposite to the bit count.
        /// </summary>
        EIGHT = 0,
        SEVEN,
        SIX,
        FIVE
    }

    public enum Serial_StopBits
    {
        ONE = 0,
        ONEPOINTFIVE,
        TWO
    }

    public delegate void SerialPortEventHandler(object sender, SerialPortEventArgs e);

    public delegate void SerialPortNotificationEventHandler(object sender, SerialPortNotificationEventArgs e);
}
