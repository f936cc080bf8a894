using PelnoTia.GPSToolKit.Garmin.Packets;
using PelnoTia.GPSToolKit.Garmin.Protocols;

namespace PelnoTia.GPSToolKit.Garmin
{
	/// <summary>
	/// The protocols and data types a device reports in its protocol array.
	/// </summary>
	internal class SupportedApplicationProtocols
	{
		private ProtocolArrayPacket m_ProtocolArray;

		public SupportedApplicationProtocols(ProtocolArrayPacket p)
		{
			m_ProtocolArray = p;
		}

		/// <summary>
		/// True when the array has an 'A' entry with the protocol's number.
		/// </summary>
		public bool Contains(ApplicationProtocols Protocol)
		{
			return Contains((byte)'A', (int)Protocol);
		}

		/// <summary>
		/// True when the array has a 'D' entry with the data type's number.
		/// </summary>
		public bool Contains(DataTypes DataType)
		{
			return Contains((byte)'D', (int)DataType);
		}

		private bool Contains(byte Tag, int Number)
		{
			foreach (ProtocolData data in m_ProtocolArray.ProtocolDataArray)
			{
				if (data.Tag == Tag && data.Data == Number)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// The entries of the array as text, e.g. "P000 L001 A010 A100 D108".
		/// </summary>
		public string ListProtocols()
		{
			string list = string.Empty;
			foreach (ProtocolData data in m_ProtocolArray.ProtocolDataArray)
			{
				list += (char)data.Tag + data.Data.ToString("000") + " ";
			}
			return list.Trim();
		}
	}
}
