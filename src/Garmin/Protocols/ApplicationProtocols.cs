/*
 * Numeric identifiers for Garmin application protocols, data types and link protocols. Each value
 * equals the number in its member's name: A200 is 0xC8, or 200, and D310 is 0x136, or 310.
 */
namespace PelnoTia.GPSToolKit.Garmin.Protocols
{
	/// <summary>
	/// Valid Garmin Data Values
	/// </summary>
	internal enum ApplicationProtocols
	{
		/// <summary>
		/// The hex values follow the same rule: 0x0A and 0x0B are 10 and 11, and 0x38A below is
		/// 906.
		/// </summary>
		A010_DeviceCommandProtocol = 0x0A,
		A011_DeviceCommandProtocol = 0x0B,
		A100_WaypointTransferProtocol = 0x64,
		A101_WaypointCategoryTransferProtocol = 0x65,
		A200_RouteTransferProtocol = 0xC8,
		A201_RouteTransferProtocol = 0xC9,
		A300_TrackLogTransferProtocol = 0x12C,
		A301_TrackLogTransferProtocol = 0x12D,
		A302_TrackLogTransferProtocol = 0x12E,
		A400_ProximityWaypointTransferProtocol = 0x190,
		A500_AlmanacTransferProtocol = 0x1F4,
		A600_DateAndTimeInitializationProtocol = 0x258,
		A700_PositionInitializationProtocol = 0x2BC,
		A800_PVTProtocol = 0x320,
		A906_LapTransferProtocol = 0x38A
	};

	/// <summary>
	/// More Valid Garmin Data Values
	/// </summary>
	public enum DataTypes
	{
		/// <summary>
		/// Data type numbers reuse protocol numbers: D100 and A100 are both 0x64, so only the enum
		/// type tells them apart. This enum is public, while the other two are internal.
		/// </summary>
		D100_WptType = 0x64,
		D101_WptType = 0x65,
		D102_WptType = 0x66,
		D103_WptType = 0x67,
		D104_WptType = 0x68,
		D105_WptType = 0x69,
		D106_WptType = 0x6A,
		D107_WptType = 0x6B,
		D108_WptType = 0x6C, //F11, taken from the latest protocol on the Garmin site... and it works.
		D109_WptType = 0x6D, //New, F12
		D110_WptType = 0x6E, //New, F12
		D120_WptCatType = 0x78,
		D150_WptType = 0x96,
		D151_WptType = 0x97,
		D152_WptType = 0x98,
		D154_WptType = 0x9A,
		D155_WptType = 0x9B,
		D200_RteHeaderType = 0xC8,
		D201_RteHeaderType = 0xC9,
		D202_RteHeaderType = 0xCA,
		D210_RteLinkType = 0xD2,
		D300_TrkPointType = 0x12C,
		D301_TrkPointType = 0x12D,
		D302_TrkPointType = 0x12E,
		D310_TrkHdrType = 0x136,
		D311_TrkHdrType = 0x137,
		D312_TrkHdrType = 0x138,
		D400_PrxWptType = 0x190,
		D403_PrxWptType = 0x193,
		D450_PrxWptType = 0x1C2,
		D500_AlmanacType = 0x1F4,
		D501_AlmanacType = 0x1F5,
		D550_AlmanacType = 0x226,
		D551_AlmanacType = 0x227,
		D600_DateTimeType = 0x258,
		D650_FlightBookRecordType = 0x28A,
		D700_PositionType = 0x2BC,
		D800_PvtDataType = 0x320,
		D906_LapType = 0x38A
	};

	/// <summary>
	/// The link protocols follow the same rule, with L001 as 1 and L002 as 2.
	/// </summary>
	internal enum LinkProtocols
	{
		L001_LinkProtocol1 = 0x01,
		L002_LinkProtocol2 = 0x02
	};
}
