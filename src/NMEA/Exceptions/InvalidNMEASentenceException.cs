/*
 * Internal error with a fixed message for a bad NMEA 0183 sentence or read.
 */
using System;

namespace PelnoTia.GPSToolKit.NMEA.Exceptions
{
	internal class InvalidNMEASentenceException : System.ApplicationException
	{
		public InvalidNMEASentenceException() : base("Invalid NMEA 0183 sentence received.") {}
	}
}
