namespace PelnoTia.GPSToolKit.Garmin
{
	/// <summary>
	/// Valid values for DLE and ETX bytes
	/// </summary>
	public enum ASCIIValues : byte
	{
		/// <summary>
		/// 0x10 byte
		/// </summary>
		DLE = 0x10, 
		/// <summary>
		/// x03 byte
		/// </summary>
		ETX = 0x03
	};
}
