/*
 * Converts a route header between its 21-byte wire form and a name, with byte 0 holding the route
 * number and bytes 1 to 20 the text in the system default encoding. Reading a packet fills only
 * Name, while building from a name writes route number 0 and the name as the comment.
 */
using System;
using System.Text;
using PelnoTia.GPSToolKit.Garmin.Packets;

namespace PelnoTia.GPSToolKit.Garmin.Routes
{
    class D201_RouteHeader : GarminRouteHeader
    {
        byte RouteNum = 0;
        String m_Comment;
        public D201_RouteHeader(RouteHeaderPacket p)
        {
            System.Text.Encoding strEncoding = System.Text.Encoding.Default;
            Name = strEncoding.GetString(p.RawData, 1, 20);
        }
        public D201_RouteHeader(string Name)
        {
            RouteNum = 0;
            this.Name = Name;
            m_Comment = Name;

            BuildRawData();
        }

        void BuildRawData()
        {
            System.Text.Encoding strEncoding = System.Text.Encoding.Default;

            RawData = new byte[21];
            RawData[0] = RouteNum;
            // A longer name is cut to its first 20 characters and a shorter one is padded with
            // spaces, so "Home" is written followed by 16 spaces.
            strEncoding.GetBytes(m_Comment.PadRight(20,' '), 0, 20, RawData, 1);
        }
    }
}
