using System;

namespace PelnoTia.GPSToolKit.Garmin.Packets
{
	///<summary>Transfer Complete Packet.</summary>
	internal class TransferCompletePacket : GarminPacket
	{
		private ushort m_CommandID;

		///<summary>Constructor. Decodes a byte array containing a transfer complete packet into a TransferCompletePacket object.</summary>
		///<param name="packet">The byte array to be decoded.</param>
		public TransferCompletePacket(byte[] packet)
		{
			SetRawData(packet);
			// The command ID is the first two bytes of RawData, read in machine byte order by
			// BitConverter. RawData must hold at least two bytes.
			m_CommandID = BitConverter.ToUInt16(RawData, 0);
		}

		///<summary>Constructor. Builds a TransferCompletePacket with the given Command ID.</summary>
		///<param name="command">The desired transfer complete command ID.</param>
		public TransferCompletePacket(CommandIDTable.Commands command)
		{
			m_CommandID = CommandIDTable.GetCommandID(command);
			RawData = BitConverter.GetBytes(m_CommandID);
		}

		///<summary>Gets the command ID associated with the packet.</summary>
		public ushort CommandID { get { return ( m_CommandID ); } }
	}
}
