using System;
using System.Collections;

namespace PelnoTia.GPSToolKit.Garmin
{
	/// <summary>
	/// This table is used to look up command packet IDs (the second byte in the packet payload body)
	/// according the the currently supported Protocol Representation and Application Protocols.
	/// </summary>
	internal class CommandIDTable
	{
		/// <summary>
		/// These are logical command names. The numeric ID for each depends on which protocol the
		/// device reports.
		/// </summary>
		public enum Commands : int
		{
			Abort_Transfer,
			Transfer_Alm,
			Transfer_Posn,
			Transfer_Prx,
			Transfer_Rte,
			Transfer_Time,
			Transfer_Trk,
			Transfer_Wpt,
			Turn_Off_Pwr,
			Start_Pvt_Data,
			Stop_Pvt_Data,
			FlightBook_Transfer,
			Transfer_Laps,
			Transfer_Wpt_Cats
		}
  

		/// <summary>
		/// This method should be called after the device is detected and its ApplicationProtocols have been identified.
		/// </summary>
		/// <param name="SupportedProtocols"></param>
		public static void Update(SupportedApplicationProtocols SupportedProtocols)
		{
			// The table is cleared first so a different device detected later does not inherit IDs
			// from an earlier one.
			CommandIDs.Clear();


			// A010 is checked first. If a device listed both protocols, only the A010 numbering
			// would apply.
			if(SupportedProtocols.Contains(Protocols.ApplicationProtocols.A010_DeviceCommandProtocol))
			{
				//
				//	Support for protocol A010
				//
				CommandIDs.Add(Commands.Abort_Transfer, (ushort)0);
				CommandIDs.Add(Commands.Transfer_Alm, (ushort)1);
				CommandIDs.Add(Commands.Transfer_Posn, (ushort)2);
				CommandIDs.Add(Commands.Transfer_Prx, (ushort)3);
				CommandIDs.Add(Commands.Transfer_Rte, (ushort)4);
				CommandIDs.Add(Commands.Transfer_Time, (ushort)5);
				CommandIDs.Add(Commands.Transfer_Trk, (ushort)6);
				CommandIDs.Add(Commands.Transfer_Wpt, (ushort)7);
				CommandIDs.Add(Commands.Turn_Off_Pwr, (ushort)8);
				CommandIDs.Add(Commands.Start_Pvt_Data, (ushort)49);
				CommandIDs.Add(Commands.Stop_Pvt_Data, (ushort)50);
				CommandIDs.Add(Commands.FlightBook_Transfer, (ushort)92);
				CommandIDs.Add(Commands.Transfer_Laps, (ushort)117);
				CommandIDs.Add(Commands.Transfer_Wpt_Cats, (ushort)121);
			}
			else if(SupportedProtocols.Contains(Protocols.ApplicationProtocols.A011_DeviceCommandProtocol))
			{
				//
				//	Support for protocol A011
				//
				CommandIDs.Add(Commands.Abort_Transfer, (ushort)0);
				// A011 numbers the same logical commands differently and defines fewer of them.
				// Commands not added here are unsupported.
				CommandIDs.Add(Commands.Transfer_Alm, (ushort)4);
				CommandIDs.Add(Commands.Transfer_Prx, (ushort)17);
				CommandIDs.Add(Commands.Transfer_Rte, (ushort)8);
				CommandIDs.Add(Commands.Transfer_Time, (ushort)20);
				CommandIDs.Add(Commands.Transfer_Wpt, (ushort)21);
				CommandIDs.Add(Commands.Turn_Off_Pwr, (ushort)26);
			}
		}



		/// <summary>
		/// This throws when the command has no ID for the current protocol, including before Update
		/// has ever run.
		/// </summary>
		public static ushort GetCommandID(Commands Command)
		{
			if(!CommandIDs.Contains(Command))
			{
				throw new Exceptions.CommandNotSupportedException();
			}

			return (ushort)CommandIDs[Command];
		}



		/// <summary>
		/// This is static, so it holds the IDs for the most recently detected device across all
		/// instances.
		/// </summary>
		private static Hashtable CommandIDs = new Hashtable();
	}
}
