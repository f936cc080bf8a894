using System;

namespace PelnoTia.GPSToolKit.Exceptions
{
	/// <summary>
	/// Exception thrown when a transfer to or from the attached device times out.
	/// </summary>
	public class TransferTimeoutException : System.ApplicationException
	{
		/// <summary>
		/// Every overload uses a fixed message, so callers can tell these cases apart by type only.
		/// </summary>
		public TransferTimeoutException() : base("Transfer timed out.") {}
	}

	
   
	/// <summary>
	/// Exception thrown when attempts to read the available system ports fails.
	/// </summary>
	public class SystemPortsException : System.ApplicationException
	{
		/// <summary>
		/// The message tells the caller that opening a port directly with Open() may still work.
		/// </summary>
		public SystemPortsException() : base("Unable to automatically detect system ports.  You may still be able to open a port directly using the Open() method.") {}
	}
   
  

   
	/// <summary>
	/// Exception thrown when the GPS device information is not available.
	/// </summary>
	public class DeviceInfoNotAvailableException : System.ApplicationException
	{
		public DeviceInfoNotAvailableException() : base("GPS device information not available") {}
	}


   
   
	/// <summary>
	/// Exception thrown when the requested protocol or data type is not supported.
	/// </summary>
	public class ProtocolNotSupportedException : System.ApplicationException
	{
		/// <summary>
		/// The device's protocol list is appended to the message to help diagnose which protocols
		/// are missing.
		/// </summary>
		internal ProtocolNotSupportedException(Garmin.SupportedApplicationProtocols sp) : 
			base("GPS ToolKit does not currently support this protocol/data type.  The GPS device supports the following protocols:\n" + 
			sp.ListProtocols()) {}
	}
}
