namespace PelnoTia.GPSToolKit
{
	/// <summary>
	/// Valid methods of communication
	/// </summary>
	public enum Protocol
	{
		/// <summary>
		/// Uknown Protocol
		/// </summary>
		Unknown,
		/// <summary>
		/// NMEA 0183 Protocol
		/// </summary>
		NMEA0183,
		/// <summary>
		/// Garmin Protocol
		/// </summary>
		Garmin
	};
}
