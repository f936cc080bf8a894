using System;

namespace PelnoTia.GPSToolKit.Garmin.Exceptions
{
	/// <summary>
	/// Exception thrown when the device does not support a command.
	/// </summary>
	internal class CommandNotSupportedException : System.ApplicationException
	{
		/// <summary>
		/// Thrown by the command table when the detected protocol gives no ID for a command.
		/// </summary>
		public CommandNotSupportedException() : base("This command is not supported by the device.") {}
	}
}
