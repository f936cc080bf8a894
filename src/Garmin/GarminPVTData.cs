using System;
using PelnoTia.GPSToolKit.Garmin.Packets;

namespace PelnoTia.GPSToolKit.Garmin
{
	/// <summary>
	/// Decodes a D800 position, velocity and time record.
	/// </summary>
	internal class GarminPVTData
	{
		/// <summary>
		/// Week numbers count days from this date (UTC).
		/// </summary>
		private static DateTime GarminEpoch = new DateTime(1989, 12, 31, 0, 0, 0, DateTimeKind.Utc);

		private float m_alt;
		private float m_epe;
		private float m_eph;
		private float m_epv;
		private ushort m_fix;
		private double m_tow;
		private GarminPosition m_posn;
		private float m_east;
		private float m_north;
		private float m_msl_hght;
		private short m_leap_scnds;
		private uint m_wn_days;

		/// <summary>
		/// Layout, little-endian: alt 0, epe 4, eph 8, epv 12, fix 16, tow 18, lat 26 and lon 34
		/// (radians), east 42, north 46, up 50, msl_hght 54, leap_scnds 58, wn_days 60.
		/// </summary>
		public GarminPVTData(PVTDataPacket p)
		{
			m_alt = BitConverter.ToSingle(p.RawData, 0);
			m_epe = BitConverter.ToSingle(p.RawData, 4);
			m_eph = BitConverter.ToSingle(p.RawData, 8);
			m_epv = BitConverter.ToSingle(p.RawData, 12);
			m_fix = BitConverter.ToUInt16(p.RawData, 16);
			m_tow = BitConverter.ToDouble(p.RawData, 18);
			m_posn = new GarminPosition(BitConverter.ToDouble(p.RawData, 26), BitConverter.ToDouble(p.RawData, 34), true);
			m_east = BitConverter.ToSingle(p.RawData, 42);
			m_north = BitConverter.ToSingle(p.RawData, 46);
			m_msl_hght = BitConverter.ToSingle(p.RawData, 54);
			m_leap_scnds = BitConverter.ToInt16(p.RawData, 58);
			m_wn_days = BitConverter.ToUInt32(p.RawData, 60);
		}

		/// <summary>
		/// The record as PVTData: the altitude above mean sea level, the time in UTC, the speed
		/// over ground and the true course from the east and north velocities.
		/// </summary>
		public PVTData ToPVTData()
		{
			Position position = new Position(m_posn.Latitude, m_posn.Longitude, m_alt + m_msl_hght);
			DateTime time = GarminEpoch.AddDays(m_wn_days).AddSeconds(m_tow - m_leap_scnds);
			Speed speed = new Speed(SpeedMeasurement.MetersPerSecToKPH(Math.Sqrt(m_east * m_east + m_north * m_north)));
			double course = Math.Atan2(m_east, m_north) * 180.0 / Math.PI;
			if (course < 0)
			{
				course += 360.0;
			}
			ExtendedFixData fixData = new ExtendedFixData();
			fixData.EstimatedPositionError = m_epe;
			fixData.EstimatedHorizontalError = m_eph;
			fixData.EstimatedVerticalError = m_epv;
			fixData.FixMode = (ExtendedFixData.FixModeValue)m_fix;
			return new PVTData(position, time, new Angle(course), speed, fixData);
		}
	}
}
