/*
 * Exception with a fixed message, thrown when raw bytes are null or match no known packet ID.
 */
using System;

namespace PelnoTia.GPSToolKit.Garmin.Exceptions
{
    #region InvalidPacketException
    class InvalidPacketException : ApplicationException
    {
        public InvalidPacketException()
            : base("Invalid packet")
        {
        }
    }
    #endregion
}
