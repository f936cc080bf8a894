namespace PelnoTia.GPSToolKit.Garmin.Routes
{
	/// <summary>
	/// Base class for the device-specific route header formats.
	/// </summary>
	internal class GarminRouteHeader
	{
		/// <summary>
		/// The raw record bytes are kept alongside the name.
		/// </summary>
		public byte[] RawData;
		public string Name;
	}



	internal class D200_RouteHeader : GarminRouteHeader
	{
		public D200_RouteHeader(Packets.RouteHeaderPacket p)
		{
			// The route name is the first payload byte as a decimal number, for example byte 3
			// becomes "3".
			Name = p.RawData[0].ToString();
		}



		public D200_RouteHeader(byte RouteNumber)
		{
			// This is the same naming as when the header is read from a packet, so both directions
			// agree. The record is the route number byte alone.
			Name = RouteNumber.ToString();
			RawData = new byte[] { RouteNumber };
		}
	}
}
