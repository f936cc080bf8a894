/*
 * Builds the byte form of a route link: the link class as two bytes, then the fixed 18-byte
 * subclass block, then the identifier text in the default encoding. The only constructor uses
 * class line and an empty identifier, so RawData is 2 + 18 + 0 = 20 bytes.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace PelnoTia.GPSToolKit.Garmin.Routes
{
    class D210_RouteLink
    {
        public enum LinkClass { line = 0, link = 1, net = 2, direct = 3, snap = 255 };
        LinkClass m_class;
        string m_ident;
        byte[] m_subclass = new byte[] { 0, 0, 0, 0, 0, 0, 255, 255, 255, 255, 255, 255, 255, 255, 255, 255, 255,255 }; 
        public byte[] RawData;

        public D210_RouteLink()
        {
            m_class = LinkClass.line;
            m_ident = String.Empty;

            BuildRawData();
        }

        void BuildRawData()
        {
            System.Text.Encoding strEncoding = System.Text.Encoding.Default;
            // BitConverter writes the ushort in the machine's byte order, so line (0) gives two
            // zero bytes.
            byte[] ucLinkClass = BitConverter.GetBytes((ushort)m_class);
            byte[] ucIdent = strEncoding.GetBytes(m_ident);

            RawData = new byte[ucLinkClass.Length + ucIdent.Length + m_subclass.Length];
            ucLinkClass.CopyTo(RawData, 0);
            m_subclass.CopyTo(RawData, ucLinkClass.Length);
            ucIdent.CopyTo(RawData, ucLinkClass.Length + m_subclass.Length);
        }
    }
}
