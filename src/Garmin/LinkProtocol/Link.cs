using PelnoTia.GPSToolKit.Garmin.Exceptions;
using System;
using System.Collections.Generic;
using System.Threading;
using PelnoTia.GPSToolKit.Garmin.LinkProtocol.PhysicalProtocol;
using System.Collections;
using PelnoTia.GPSToolKit.Garmin.Packets;

namespace PelnoTia.GPSToolKit.Garmin.LinkProtocol
{
    /// <summary>
    /// 
    /// Controls communication between the Appliation Layer and the Physical Layer for 
    /// the GPSGPSToolKit.NET.
    /// Responsibilities of the Link Layer:
    /// 
    /// 1.) Validates incoming data packets
    /// 2.) Sends appropriate acknolegements of received packets
    /// 3.) Requests a packet to be sent (which requires an Ack)
    /// 4.) Repeats requests when the sent packet is not Ack'ed or Nak'ed
    /// 
    /// The link layer need an OnPacketReceived Event to satisfy responsibility #1.
    /// The link layer needs to have an SendAckNak Method to satisfy responsibility #2.
    /// The link layer needs to have SendPacket methods to satisfy responsibilities #3/#4.
    /// 
    /// </summary>
    class Link
    {

        #region Variables

        /// <summary>
        /// Filled on the serial receive thread and drained by SendPacket's waiting thread, so it is
        /// synchronized; holds only Ack and Nak packets.
        /// </summary>
        Queue AckNakQueue = Queue.Synchronized(new Queue());
        AutoResetEvent AckNakReceived = new AutoResetEvent(false);


        internal GarminSerial m_GarminSerial;

        #endregion

        #region Constructors
        public Link()
        {
            m_GarminSerial = new GarminSerial();
            m_GarminSerial.OnRawPacketReceived += new GarminSerial.OnRawPacketReceivedHandler(OnRawPacketReceived);
        }
        #endregion

        #region Private Event/Delegate Methods
        #region OnRawPacketReceived
        /// <summary>
        /// Runs for every framed packet from GarminSerial. Acks and Naks wake a pending SendPacket;
        /// every other packet is acknowledged at once by its own ID.
        /// </summary>
        void OnRawPacketReceived(object sender, GarminSerial.OnRawPacketReceivedEventArgs e)
        {
            //try to catch failures when the receiver in undergoing maintenence...

            try
            {
                // An unknown ID or a bad packet throws here and is swallowed below, so that packet
                // is neither acknowledged nor raised as an event.
                GarminPacket p = CreatePacket(e.RawPacket);
                if (p.GetType() == typeof(AckPacket) || p.GetType() == typeof(NakPacket))
                {
                    //send to the AckNak queue and signal the Event...
                    AckNakQueue.Enqueue(p);
                    AckNakReceived.Set();
                }
                else
                {
                    // This is the plain send without waiting, so acknowledging never blocks on the
                    // send mutex or waits for an answer.
                    SendPacket(new AckPacket(p.PacketID)); //Send Ack
                }
                //Received a ProtocolArrayPacket - update the table!
                if (p.GetType() == typeof(ProtocolArrayPacket))
                {
                    // The protocol table is updated before subscribers see the packet, so their
                    // later lookups already use the new IDs.
                    PacketIDTable.Update((ProtocolArrayPacket)p);
                }

                if (OnPacketReceived != null)
                    OnPacketReceived(this, new OnPacketReceivedEventArgs(p));

            }
            catch 
            {
                //don't do anything here.
            }
            
        }
        #endregion

        #region CreatePacket
        /// <summary>
        /// Maps byte 1, the packet ID in the frame, to a packet class through the current
        /// PacketIDTable; the first match wins.
        /// </summary>
        public GarminPacket CreatePacket(byte[] packet)
        {
            if (packet == null)
                throw new InvalidPacketException();

            // Throws IndexOutOfRange on an array shorter than two bytes; OnRawPacketReceived's
            // catch hides it.
            byte PacketID = packet[1];
            if (PacketID == PacketIDTable.GetPacketID(typeof(AckPacket)))
                return new AckPacket(packet);
            if (PacketID == PacketIDTable.GetPacketID(typeof(NakPacket)))
                return new NakPacket(packet);
            if (PacketID == PacketIDTable.GetPacketID(typeof(ProductDataPacket)))
                return new ProductDataPacket(packet);
            if (PacketID == PacketIDTable.GetPacketID(typeof(ProtocolArrayPacket)))
                return new ProtocolArrayPacket(packet);
            if (PacketID == PacketIDTable.GetPacketID(typeof(RecordsPacket)))
                return new RecordsPacket(packet);
            if (PacketID == PacketIDTable.GetPacketID(typeof(WaypointDataPacket)))
                return new WaypointDataPacket(packet);
            if (PacketID == PacketIDTable.GetPacketID(typeof(TransferCompletePacket)))
                return new TransferCompletePacket(packet);
            if (PacketID == PacketIDTable.GetPacketID(typeof(RouteHeaderPacket)))
                return new RouteHeaderPacket(packet);
            if (PacketID == PacketIDTable.GetPacketID(typeof(RouteWaypointDataPacket)))
                return new RouteWaypointDataPacket(packet);
            if (PacketID == PacketIDTable.GetPacketID(typeof(RouteLinkPacket)))
                return new RouteLinkPacket(packet);
            if (PacketID == PacketIDTable.GetPacketID(typeof(TrackHeaderPacket)))
                return new TrackHeaderPacket(packet);
            if (PacketID == PacketIDTable.GetPacketID(typeof(TrackPointDataPacket)))
                return new TrackPointDataPacket(packet);
            if (PacketID == PacketIDTable.GetPacketID(typeof(PVTDataPacket)))
                return new PVTDataPacket(packet);

            throw new InvalidPacketException();
        }
        #endregion


        #endregion

        #region Public Event/Delegate Methods

        #region OnPacketRecieved
        public class OnPacketReceivedEventArgs
        {
            public GarminPacket Packet;
            public OnPacketReceivedEventArgs(GarminPacket p)
            {
                Packet = p;
            }
        }
        public delegate void OnPacketReceivedHandler(object sender, OnPacketReceivedEventArgs e);
        public event OnPacketReceivedHandler OnPacketReceived;
        #endregion

        #endregion

        #region Private Methods

        #region SendPacket
        /// <summary>
        /// 
        /// SendPacket
        /// Builds a serial packet, then sends it out
        /// 
        /// </summary>
        /// <param name="p">Garmin Packet to send</param>
        void SendPacket(GarminPacket p)
        {
            m_GarminSerial.SendPacket(BuildSerialPacket(p));
        }
        #endregion
        #region SendAck
        void SendAck(GarminPacket p)
        {
            AckPacket Ack = new AckPacket((byte)p.GetType().GetField("PacketID").GetValue(null));
            SendPacket(Ack);
        }
        #endregion
        #region WasPacketAckReceived
        /// <summary>
        /// Drains the queue up to the first Ack or Nak for this request's ID and drops unrelated
        /// replies along the way. A matching Nak counts as not acknowledged.
        /// </summary>
        bool WasPacketAckReceived(GarminPacket requestPacket)
        {

            while (AckNakQueue.Count > 0)
            {
                GarminPacket p = (GarminPacket)AckNakQueue.Dequeue();
                if (p.GetType() == typeof(AckPacket))
                {
                    AckPacket ap = (AckPacket)p;
                    if (requestPacket.PacketID == ap.AckPacketID)
                    {
                        return true;
                    }
                }
                else if (p.GetType() == typeof(NakPacket))
                {
                    NakPacket np = (NakPacket)p;
                    if (requestPacket.PacketID == np.NakPacketID)
                    {
                        return false;
                    }
                }

            }
            return false;
        }
        #endregion
        #endregion

        #region Public Methods
        #region SendPacket
        /// <summary>
        /// 
        /// SendPacket
        /// 
        /// Builds and sends a serial packet using the SendPacket method.
        /// It waits for a reply (Ack/Nak) or if none is received within a set time, it tries sending again
        /// until the specified number of retries is met. Once that number is met, it returns false, implying
        /// communication failure.
        /// </summary>
        /// <param name="Request">Packet to Send</param>
        /// <param name="TimeoutMsecs">Timeout between send retries</param>
        /// <param name="numRetries">number of send retries</param>
        /// <returns></returns>
        public bool SendPacket(GarminPacket Request, int TimeoutMsecs, int numRetries)
        {
            
            int i = 0;
            try
            {
                // Only one request at a time waits on the shared Ack/Nak queue and event, so
                // replies cannot be claimed by another sender.
                m_SendPacketMutex.WaitOne();
                do
                {
                    //This is just used for responses from commands.
                    //For the initial ack
                    //2 times @ 2 seconds each - the receiver should respond within
                    //100-200 msecs.  
                    SendPacket(Request);
                    //Stall for the first two seconds.  If we receive a packet that's not an ack/nak, try
                    //again.  This is so the current operation is not disturbed, BUT may extend the 
                    //Total wait time (numRetries * TimeoutMsecs * 2).
                    int msecsLeft = 0;
                    int Tick = Environment.TickCount;
                    // Time left is measured from this send, so waking on an unrelated Ack or Nak
                    // keeps the same deadline instead of restarting it.
                    while ((msecsLeft = TimeoutMsecs - (Environment.TickCount - Tick)) >= 0)
                        if (AckNakReceived.WaitOne(msecsLeft, true)) //If we got the AckNak for the correct packet, we're done!
                            if (!WasPacketAckReceived(Request))
                                continue;
                            else
                                return true;
                        else
                            break;
                } while (++i <= numRetries);
                return false;
            }
            finally
            {
                m_SendPacketMutex.ReleaseMutex();
            }
        }

        System.Threading.Mutex m_SendPacketMutex = new System.Threading.Mutex();

        public bool SendPacket(GarminPacket Request, int TimeoutMsecs)
        {
            // Uses two retries, so up to three sends in all.
            return SendPacket(Request, TimeoutMsecs, 2);
        }


        #endregion

        #region BuildSerialPacket
        /// <summary>
        /// Frame layout: 0x10, ID, size, data, checksum, 0x10, 0x03. For one data byte 0x05 and ID
        /// 0x0A the frame is 10 0A 01 05 F0 10 03.
        /// </summary>
        protected virtual byte[] BuildSerialPacket(GarminPacket p)
        {
            byte PacketID = p.PacketID;
            if (p.RawData == null)
                p.RawData = new byte[0];
            byte[] Packet = new byte[p.RawData.Length + 6];
            Packet[0] = (byte)ASCIIValues.DLE;
            Packet[1] = PacketID;
            // The size byte holds only the low eight bits, so data longer than 255 bytes gives a
            // wrong size.
            Packet[2] = (byte)p.RawData.Length;
            p.RawData.CopyTo(Packet, 3);
            Packet[p.RawData.Length + 3] = CalculateChecksum(PacketID, p.RawData);
            Packet[p.RawData.Length + 4] = (byte)ASCIIValues.DLE;
            Packet[p.RawData.Length + 5] = (byte)ASCIIValues.ETX;

            int numStuff = 0;
            // Only size, data and checksum are counted. The leading DLE and the closing DLE/ETX
            // stay single or the receiver could not find the frame edges.
            for (int i = 2; i < (Packet.Length - 2); i++)
            {
                if (Packet[i] == (byte)ASCIIValues.DLE)
                {
                    numStuff++;
                }
            }

            if (numStuff > 0)
            {
                byte[] Packet2 = new byte[Packet.Length + (numStuff)];
                Packet2[0] = Packet[0];

                int ii = 1;
                int jj = 1;
                // Each 0x10 in the stuffed range is written twice, so the receiver can tell data
                // from the closing 0x10 0x03.
                while (ii < (Packet.Length - 2))
                {
                    Packet2[jj] = Packet[ii];
                    if (Packet2[jj] == (byte)ASCIIValues.DLE)
                        Packet2[++jj] = (byte)ASCIIValues.DLE; //extra!
                    ii++;
                    jj++;
                }
                // Copies the closing DLE and ETX unchanged.
                Packet2[jj++] = Packet[ii++];
                Packet2[jj++] = Packet[ii++];
                Packet = Packet2;

            }
            return Packet;
        }
        #endregion

        #endregion

        #region Private Methods: Helper
        #region CalculateChecksum
        /// <summary>
        /// Two's complement of the byte sum of ID, length and data, so all of them plus the
        /// checksum add to zero mod 256. Example: ID 0x0A, length 1, data 0x05 gives sum 0x10 and
        /// checksum 0xF0.
        /// </summary>
        private byte CalculateChecksum(byte PacketID, byte[] Data)
        {
            if (Data == null)
                Data = new byte[0];
            byte byteSum = PacketID;
            byteSum += (byte)Data.Length;
            foreach (byte b in Data)
                byteSum += b;
            return (byte)(~byteSum + 1);
        }
        #endregion

        #endregion
    }
}
