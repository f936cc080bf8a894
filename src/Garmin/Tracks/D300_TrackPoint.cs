/*
 * Converts a track point between its 13-byte wire form and TrackPoint. Latitude and longitude are
 * 32-bit semicircle integers at offsets 0 and 4, a 32-bit seconds count sits at offset 8, and a
 * new-segment flag at offset 12. ToTrackPoint turns the seconds into a DateTime counted from a
 * fixed epoch.
 */
using System;
using System.Collections.Generic;
using System.Text;
using PelnoTia.GPSToolKit.Garmin.Packets;

namespace PelnoTia.GPSToolKit.Garmin.Tracks
{
    class D300_TrackPoint: GarminTrackPoint
    {
            public D300_TrackPoint(TrackPointDataPacket p)
            {
                m_Position = new GarminPosition(BitConverter.ToInt32(p.RawData,0),BitConverter.ToInt32(p.RawData,4));
                m_GarminTime = BitConverter.ToUInt32(p.RawData, 8);
                // Both values are treated as no time and stored as 0, which ToTrackPoint turns
                // into the epoch itself.
                if (m_GarminTime == 0x7FFFFFFF || m_GarminTime == 0xFFFFFFFF)
                    m_GarminTime = 0;
                m_NewTrackSegment = BitConverter.ToBoolean(p.RawData, 12);
            }
        public D300_TrackPoint(TrackPoint TrkPoint)
        {
            m_Position = new GarminPosition(TrkPoint.Position);
            m_NewTrackSegment = TrkPoint.NewTrackSegment;
            // The TrackPoint's own time is not carried over, so every point built this way is
            // written with time 0.
            m_GarminTime = 0;

            BuildRawData();
        }
        void BuildRawData()
        {
            byte[] latitudeBytes = BitConverter.GetBytes(m_Position.LatitudeInSemicircles);
            byte[] longitudeBytes = BitConverter.GetBytes(m_Position.LongitudeInSemicircles);
            byte[] gtimeBytes = BitConverter.GetBytes(m_GarminTime);
            // 4 + 4 + 4 + 1 = 13 bytes, matching the offsets the packet constructor reads.
            RawData = new byte[latitudeBytes.Length + longitudeBytes.Length + gtimeBytes.Length + 1];
            
            int ndx = 0;
            latitudeBytes.CopyTo(RawData,ndx);
            ndx += latitudeBytes.Length;
            longitudeBytes.CopyTo(RawData,ndx);
            // Each step adds latitudeBytes.Length, which is 4 like the other two arrays, so the
            // offsets come out as 0, 4, 8 and 12.
            ndx += latitudeBytes.Length;
            gtimeBytes.CopyTo(RawData,ndx);
            ndx += latitudeBytes.Length;
            // Convert.ToByte writes true as 1 and false as 0.
            RawData[ndx] = Convert.ToByte(m_NewTrackSegment);

        }

        public override TrackPoint ToTrackPoint()
        {
            TrackPoint trkpt = new TrackPoint(m_Position.Latitude, m_Position.Longitude, m_NewTrackSegment);
            System.DateTime GarminEpoc = new DateTime(1989,12,31,0,0,0);
            // For example, m_GarminTime 3600 gives one hour after the epoch.
            trkpt.TrackDateTime = GarminEpoc.AddSeconds(m_GarminTime);
            return trkpt;
        }

    }
}
