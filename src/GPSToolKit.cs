using System;

namespace PelnoTia.GPSToolKit
{
	/// <summary>Holds the constant and the delegate that the whole library shares.</summary>
	public class GPSToolKit
	{
		/// <summary>The value a measurement reports while it holds no valid data.</summary>
		public const short DATA_NOT_VALID = -1;

		/// <summary>Handles the FileComplete event, raised when an NMEA file has been read to its end.</summary>
		public delegate void FileCompleteHandler(object sender, EventArgs e);
	}
}
