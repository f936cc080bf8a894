using PelnoTia.GPSToolKit.Garmin.Exceptions;

namespace PelnoTia.GPSToolKit.Garmin.Packets
{
	/// <summary>
	/// Base of the Garmin packets: the packet ID and the data bytes of one packet.
	/// </summary>
	internal abstract class GarminPacket
	{
		/// <summary>
		/// The data bytes of the packet, without ID, size, checksum and frame bytes.
		/// </summary>
		public byte[] RawData;

		/// <summary>
		/// The ID of this type of packet under the link protocol of the device, from
		/// PacketIDTable. Packets with a fixed ID override it.
		/// </summary>
		public virtual byte PacketID
		{
			get
			{
				return PacketIDTable.GetPacketID(this.GetType());
			}
		}

		/// <summary>
		/// Takes the data bytes from a whole received frame: DLE, ID, size, data, checksum, DLE,
		/// ETX, with stuffed DLE bytes already removed. The frame is size + 6 bytes long, and its
		/// ID, size, data and checksum add up to 0 (mod 256).
		/// </summary>
		protected void SetRawData(byte[] packet)
		{
			int size = packet[2];
			if (packet.Length != size + 6)
			{
				throw new InvalidPacketLengthException();
			}
			byte byteSum = 0;
			for (int i = 1; i < size + 4; i++)
			{
				byteSum += packet[i];
			}
			if (byteSum != 0)
			{
				throw new InvalidChecksumException();
			}
			RawData = new byte[size];
			System.Array.Copy(packet, 3, RawData, 0, size);
		}
	}
}
