using System;
using System.Threading;

using PelnoTia.GPSToolKit.Garmin.Exceptions;

namespace PelnoTia.GPSToolKit.Garmin.LinkProtocol.PhysicalProtocol
{
    /// <summary>Physical Protocol</summary>
    internal class GarminSerial
    {
        internal SerialPort SerialPort;

        ///<summary>OnRawPacketReceivedEventArgs.  Contains the event args for a raw Garmin packet being received.</summary>
        public class OnRawPacketReceivedEventArgs
        {
            public byte[] RawPacket;
			///<summary>Initializes new OnRawPacketReceivedEventArgs with the specified packet.</summary>
            public OnRawPacketReceivedEventArgs(byte[] p)
			{
				RawPacket = p;
			}
        }
        public delegate void OnRawPacketReceivedHandler(object sender, OnRawPacketReceivedEventArgs e);
        public event OnRawPacketReceivedHandler OnRawPacketReceived;

        /// <summary>Mutex for handling data received mutual exclusion.</summary>
        private Mutex DataReceivedMutex = new Mutex();
        ///<summary>Constructor.  Instantiates a new version of the garmin serial port class.</summary>
        public GarminSerial()
        {
            SerialPort = new SerialPort();
            SerialPort.DataReceived += new EventHandler(OnDataReceived);
        }

        ///<summary>Handles data being received event for serial port by raising raw packet received event.</summary>
        private void OnDataReceived(object sender, EventArgs e)
        {
            try
            {
                byte[] packet = null;
                // Packets are read until the receive queue is empty. The handler is raised once
                // per packet read.
                while (SerialPort.BytesUsedRQ() > 0)
                {
                    packet = ReadPacket();
					if (OnRawPacketReceived != null)
					{
                    OnRawPacketReceived(this, new OnRawPacketReceivedEventArgs(packet));
					}
                }
            }
            catch (Exception Ex)
            {
                // An empty queue ends the loop normally. Any other failure discards everything
                // left in the receive queue.
                if (Ex.GetType() != typeof(NoDataInReceiveQueueException))
                {
                    SerialPort.ClearRQ();
                }
            }
        }
        /// <summary>Iterates through characters in the receive queue (starting from the current position), and builds a packet and sends to protocol processor for validation. Should only be called by "OnDataReceived".</summary>
        private byte[] ReadPacket()
        {
            try
            {
                // This allows only one packet read at a time. ReleaseMutex in the finally block
                // must stay paired with this wait.
                DataReceivedMutex.WaitOne();
                // Read packet bytes up through the packet length -- first byte should be DLE (16) and the third should be the packet length
                byte[] DLE_Packet = SerialPort.ReadBinary(3, 500);
                // The header must start with DLE (0x10). An empty read means the queue is drained,
                // which is a different case from bad framing.
                if (DLE_Packet.Length == 0 || DLE_Packet[0] != (byte)ASCIIValues.DLE)
                {
                    if (DLE_Packet.Length == 0)
                    {
                        throw new NoDataInReceiveQueueException();
                    }
                    else
                    {
                        throw new InvalidPacketException();
                    }
                }
                int PacketLen = DLE_Packet[2];
                // Total size is DLE, ID and length, then PacketLen data bytes, then checksum, DLE
                // and ETX. That is PacketLen plus 6. For example, a length of 4 gives 10 bytes.
                byte[] Packet = new byte[PacketLen + 6];

                DLE_Packet.CopyTo(Packet, 0);
                // ByteCount is the index of the last byte filled, so the header takes 0 to 2.
                int ByteCount = 2;

                bool DDLE_Read = false;
                do
                {
                    DLE_Packet = SerialPort.ReadBinary(1, 500);
                    if (DLE_Packet.Length != 1)
                    {
                        throw new InvalidPacketException();
                    }
                    // A 0x10 inside the body is sent twice. The second copy is skipped so that
                    // only one is stored. The trailing DLE is exempt from this.
                    if (ByteCount < Packet.Length - 2 && DLE_Packet[0] == (byte)ASCIIValues.DLE && Packet[ByteCount] == (byte)ASCIIValues.DLE)
                    {
                        if (DDLE_Read)
                        {
                            DDLE_Read = false;
                        }
                        else
                        {
                            DDLE_Read = true;
                            // The duplicate DLE is consumed without being stored.
                            continue;
                        }
                    }
                    Packet[++ByteCount] = DLE_Packet[0];
                    DDLE_Read = false;
                } while (ByteCount < Packet.Length - 1);

                // Is this end of packet, more to read, and not EOF?
                if (Packet[Packet.Length-2] != (byte)ASCIIValues.DLE || Packet[Packet.Length-1] != (byte)ASCIIValues.ETX)
                {
                    throw new InvalidPacketException();
                }
                return Packet;
            }
            finally
            {
                DataReceivedMutex.ReleaseMutex();
            }
        }
        public void SendPacket(byte[] p)
        { SerialPort.WriteBinary(p); }
    }
}
