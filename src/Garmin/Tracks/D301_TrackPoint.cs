/*
 * Converts between a Garmin D301 track point record and a TrackPoint. One constructor decodes a
 * received packet's raw bytes, and the other encodes a TrackPoint into RawData through
 * BuildRawData, using the same field order. ToTrackPoint rebuilds a TrackPoint from the stored
 * semicircle position, seconds count and altitude. Depth is carried only in the raw record.
 */
using System;

using PelnoTia.GPSToolKit.Garmin.Packets;

namespace PelnoTia.GPSToolKit.Garmin.Tracks
{
	///<summary>Track point data (protocol D301).</summary>
	///<remarks>It is possible for altitude to not be properly set using this data prococol.  When in doubt, use D302.</remarks>
	internal class D301_TrackPoint : GarminTrackPoint
	{
		private float m_alt = UNKNOWN_VALUE;
		private float m_dpth = UNKNOWN_VALUE;

		public D301_TrackPoint(TrackPointDataPacket p)
		{
			m_Position = new GarminPosition(BitConverter.ToInt32(p.RawData,0), BitConverter.ToInt32(p.RawData,4));
			m_GarminTime = BitConverter.ToUInt32(p.RawData, 8);
			// Both all-ones time patterns mean no time and are stored as 0, which ToTrackPoint
			// turns into the base date itself.
			if (m_GarminTime == 0x7FFFFFFF || m_GarminTime == 0xFFFFFFFF) 
			{
				m_GarminTime = 0;
			}
			m_alt = BitConverter.ToSingle(p.RawData, 12);
			m_dpth = BitConverter.ToSingle(p.RawData, 16);
			m_NewTrackSegment = BitConverter.ToBoolean(p.RawData, 20);
		}
		public D301_TrackPoint(TrackPoint TrkPoint)
		{
			m_Position = new GarminPosition(TrkPoint.Position);
			m_NewTrackSegment = TrkPoint.NewTrackSegment;
			m_GarminTime = 0;
			// Altitude is copied only when it is valid. Otherwise m_alt and m_dpth keep
			// UNKNOWN_VALUE, so the encoded record carries the unknown marker.
			if (TrkPoint.Position.Altitude.IsValid)
			{
				m_alt = (float)TrkPoint.Position.Altitude.ValueInMeters;
			}
			BuildRawData();
		}
		private void BuildRawData()
		{
			byte [] TempLat, TempLon, TempGarminTime, TempAlt, TempDpth;
			TempLat = BitConverter.GetBytes(m_Position.LatitudeInSemicircles);
			TempLon = BitConverter.GetBytes(m_Position.LongitudeInSemicircles);
			TempGarminTime = BitConverter.GetBytes(m_GarminTime);
			TempAlt = BitConverter.GetBytes(m_alt);
			TempDpth = BitConverter.GetBytes(m_dpth);
			RawData = new byte[TempLat.Length + TempLon.Length + TempGarminTime.Length + TempAlt.Length + TempDpth.Length + 1];
			int j = 0;
			TempLat.CopyTo(RawData, j);
			j = j + TempLat.Length;
			TempLon.CopyTo(RawData, j);
			j = j + TempLat.Length;
			TempGarminTime.CopyTo(RawData, j);
			j = j + TempLat.Length;
			TempAlt.CopyTo(RawData, j);
			j = j + TempLat.Length;
			TempDpth.CopyTo(RawData, j);
			j = j + TempLat.Length;
			// The segment flag takes the final byte, after the five numeric fields, which matches
			// where the decoding constructor reads it at offset 20.
			RawData[j] = Convert.ToByte(m_NewTrackSegment);
		}
		public override TrackPoint ToTrackPoint()
		{
			TrackPoint trkPt = new TrackPoint(m_Position.Latitude, m_Position.Longitude, m_NewTrackSegment);
			DateTime GarminT0 = new DateTime(1989,12,31,0,0,0);
			// m_GarminTime counts seconds from this base, so 86400 gives the following midnight.
			trkPt.TrackDateTime = GarminT0.AddSeconds(m_GarminTime);
			//set the altitude
			if (Math.Abs(m_alt-UNKNOWN_VALUE) > FLOAT_COMPARISON_TOLERANCE)
			{
				trkPt.Position.Altitude = new Altitude(m_alt);
			}
			return (trkPt);
		}
	}
}
