using System;

namespace PelnoTia.GPSToolKit.Garmin.Packets
{
	/// <summary>
	/// Packet sending a device command; its data is the command's ID under the device's command
	/// protocol.
	/// </summary>
	internal class CommandDataPacket : GarminPacket
	{
		public CommandDataPacket(CommandIDTable.Commands Command)
		{
			RawData = BitConverter.GetBytes(CommandIDTable.GetCommandID(Command));
		}
	}
}
