using PelnoTia.GPSToolKit.Garmin.Packets;

namespace PelnoTia.GPSToolKit.Garmin
{
	/// <summary>
	/// Who the device is, as its product data packet tells it.
	/// </summary>
	internal class GarminDeviceInfo
	{
		private ProductDataPacket m_ProductData;

		public GarminDeviceInfo(ProductDataPacket p)
		{
			m_ProductData = p;
		}

		/// <summary>
		/// The product ID, software version and description as a GPSInfo.
		/// </summary>
		public GPSInfo ToGPSInfo()
		{
			return new GPSInfo(m_ProductData.ProductID, m_ProductData.SoftwareVersion, m_ProductData.ProductDescription);
		}
	}
}
