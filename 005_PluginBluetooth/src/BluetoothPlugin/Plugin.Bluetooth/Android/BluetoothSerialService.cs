using System;
using System.IO;
using System.Threading;
using Android.Bluetooth;
using Android.Content;
using Android.OS;
using Java.Util;

namespace Plugin.Bluetooth
{
    /// <summary>
    /// Connects to a Bluetooth serial device (Serial Port Profile over RFCOMM) and reads it on its own thread.
    /// Reports to the Handler: MESSAGE_STATE_CHANGE (Arg1 = state), MESSAGE_READ / MESSAGE_WRITE (Obj = bytes),
    /// MESSAGE_DEVICE_NAME / MESSAGE_TOAST (Data = device name / text).
    /// </summary>
    public class BluetoothSerialService
    {
        // Serial Port Profile service id
        static readonly UUID SerialPortUuid = UUID.FromString("00001101-0000-1000-8000-00805f9b34fb");

        // Connection states
        public const int STATE_NONE = 0;       // doing nothing
        public const int STATE_LISTEN = 1;     // listening for incoming connections
        public const int STATE_CONNECTING = 2; // initiating an outgoing connection
        public const int STATE_CONNECTED = 3;  // connected to a remote device

        readonly Handler handler;
        readonly int bufferLength;
        ConnectThread connectThread;
        ConnectedThread connectedThread;
        int state;

        public BluetoothSerialService(Context context, Handler handler, int bufferLength)
        {
            this.handler = handler;
            this.bufferLength = bufferLength > 0 ? bufferLength : 1024;
            state = STATE_NONE;
        }

        public int State
        {
            get { lock (this) return state; }
        }

        void SetState(int value)
        {
            state = value;
            handler.ObtainMessage(BluetoothImplementation.MESSAGE_STATE_CHANGE, value, -1).SendToTarget();
        }

        /// <summary>Starts connecting to the device; the outcome is reported to the Handler.</summary>
        public void Connect(BluetoothDevice device)
        {
            lock (this)
            {
                connectThread?.Cancel();
                connectThread = null;
                connectedThread?.Cancel();
                connectedThread = null;

                connectThread = new ConnectThread(this, device);
                SetState(STATE_CONNECTING);
                connectThread.Start();
            }
        }

        /// <summary>Closes the connection.</summary>
        public void Stop()
        {
            lock (this)
            {
                connectThread?.Cancel();
                connectThread = null;
                connectedThread?.Cancel();
                connectedThread = null;
                SetState(STATE_NONE);
            }
        }

        /// <summary>Sends bytes to the connected device.</summary>
        public void Write(byte[] buffer)
        {
            ConnectedThread connected;
            lock (this)
            {
                if (state != STATE_CONNECTED)
                    return;
                connected = connectedThread;
            }
            connected.Write(buffer);
        }

        void Connected(ConnectThread from, BluetoothSocket socket, BluetoothDevice device)
        {
            lock (this)
            {
                if (connectThread != from)
                {
                    socket.Close();
                    return;
                }
                connectThread = null;

                var msg = handler.ObtainMessage(BluetoothImplementation.MESSAGE_DEVICE_NAME);
                msg.Data.PutString(BluetoothImplementation.DEVICE_NAME, device.Name);
                handler.SendMessage(msg);
                SetState(STATE_CONNECTED);

                connectedThread = new ConnectedThread(this, socket);
                connectedThread.Start();
            }
        }

        void ConnectionFailed(ConnectThread from)
        {
            lock (this)
            {
                if (connectThread != from)
                    return;
                connectThread = null;
                Toast("Unable to connect device");
                SetState(STATE_NONE);
            }
        }

        void ConnectionLost(ConnectedThread from)
        {
            lock (this)
            {
                if (connectedThread != from)
                    return;
                connectedThread = null;
                Toast("Device connection was lost");
                SetState(STATE_NONE);
            }
        }

        void Toast(string text)
        {
            var msg = handler.ObtainMessage(BluetoothImplementation.MESSAGE_TOAST);
            msg.Data.PutString(BluetoothImplementation.TOAST, text);
            handler.SendMessage(msg);
        }

        /// <summary>Opens the RFCOMM socket to the device's serial port.</summary>
        class ConnectThread
        {
            readonly BluetoothSerialService service;
            readonly BluetoothDevice device;
            BluetoothSocket socket;

            public ConnectThread(BluetoothSerialService service, BluetoothDevice device)
            {
                this.service = service;
                this.device = device;
            }

            public void Start()
            {
                new Thread(Run) { IsBackground = true, Name = "ConnectThread" }.Start();
            }

            void Run()
            {
                try
                {
                    socket = device.CreateRfcommSocketToServiceRecord(SerialPortUuid);
                    socket.Connect();
                }
                catch (Exception e)
                {
                    Console.WriteLine("Bluetooth serial connect failed: {0}", e.Message);
                    socket?.Close();
                    service.ConnectionFailed(this);
                    return;
                }
                service.Connected(this, socket, device);
            }

            public void Cancel()
            {
                socket?.Close();
            }
        }

        /// <summary>Reads the connected device until the socket closes.</summary>
        class ConnectedThread
        {
            readonly BluetoothSerialService service;
            readonly BluetoothSocket socket;
            readonly Stream input;
            readonly Stream output;

            public ConnectedThread(BluetoothSerialService service, BluetoothSocket socket)
            {
                this.service = service;
                this.socket = socket;
                input = socket.InputStream;
                output = socket.OutputStream;
            }

            public void Start()
            {
                new Thread(Run) { IsBackground = true, Name = "ConnectedThread" }.Start();
            }

            void Run()
            {
                var buffer = new byte[service.bufferLength];
                try
                {
                    while (true)
                    {
                        int count = input.Read(buffer, 0, buffer.Length);
                        if (count <= 0)
                            break;
                        var bytes = new byte[count];
                        Array.Copy(buffer, bytes, count);
                        service.handler.ObtainMessage(BluetoothImplementation.MESSAGE_READ, count, -1, bytes).SendToTarget();
                    }
                }
                catch (Exception e)
                {
                    Console.WriteLine("Bluetooth serial read ended: {0}", e.Message);
                }
                service.ConnectionLost(this);
            }

            public void Write(byte[] buffer)
            {
                try
                {
                    output.Write(buffer, 0, buffer.Length);
                    service.handler.ObtainMessage(BluetoothImplementation.MESSAGE_WRITE, -1, -1, buffer).SendToTarget();
                }
                catch (IOException e)
                {
                    Console.WriteLine("Bluetooth serial write failed: {0}", e.Message);
                }
            }

            public void Cancel()
            {
                socket.Close();
            }
        }
    }
}
