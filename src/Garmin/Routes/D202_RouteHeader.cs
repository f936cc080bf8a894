using System;
using System.Text;

using PelnoTia.GPSToolKit.Garmin.Packets;

namespace PelnoTia.GPSToolKit.Garmin.Routes
{
	///<summary>Data structure for Garmin route headers.</summary>
	internal class D202_RouteHeader : GarminRouteHeader
	{
		///<summary>Constructor. Decodes data in the route header packet into a D202_RouteHeader object.</summary>
		///<param name="p">The packet.</param>
		public D202_RouteHeader(RouteHeaderPacket p)
		{
			// The packet bytes are kept as received, so RawData still includes the terminating
			// zero and anything after it.
			RawData = p.RawData;

			Encoding encoding = Encoding.Default;
			// The name ends at the first zero byte. If there is no zero byte, the whole packet is
			// read as the name.
			int loc = Array.IndexOf(p.RawData, (byte)0, 0);

			if (loc < 0) 
			{
				Name = encoding.GetString(p.RawData);
			}
			else
			{
				Name = encoding.GetString(p.RawData, 0, loc);
			}
		}
		///<summary>Constructor. Initializes a new D202_RouteHeader with no name.</summary>
		public D202_RouteHeader()
		{
			// The built RawData is a single zero byte, which is an empty name plus its terminator.
			Name = string.Empty;
			BuildRawData();
		}
		///<summary>Constructor. Initializes a new D202_RouteHeader with the specified name.</summary>
		///<param name="Name">The desired route name.</param>
		public D202_RouteHeader(string Name)
		{
			this.Name = Name;
			BuildRawData();
		}
		///<summary>Builds a byte array in the proper format to send to the GPS (in RawData) from the header data.</summary>
		private void BuildRawData()
		{
			Encoding encoding = Encoding.Default;
			byte[] TempByteArray;
			TempByteArray = encoding.GetBytes(Name);
			// One extra byte for the zero terminator. For example, a 5-byte name gives a 6-byte
			// RawData.
			RawData = new byte[TempByteArray.Length + 1];
			TempByteArray.CopyTo(RawData, 0);
			RawData[TempByteArray.Length] = 0;
		}
	}
}
