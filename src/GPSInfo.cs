namespace PelnoTia.GPSToolKit
{
	///<summary>Stores firmware information about a GPS device.</summary>
	public class GPSInfo
	{
		/// <summary>
		/// Values are fixed at construction. There are no setters.
		/// </summary>
		private int m_ProductID;
		private int m_SoftwareVersion;
		private string m_ProductDescription;
		///<summary>Constructor. Instantiates a new GPSInfo and sets all properties.</summary>
		///<param name="ProductID">The desired product ID.</param>
		///<param name="SoftwareVersion">The desired software version.</param>
		///<param name="ProductDescription">The desired Product Description.</param>
		public GPSInfo(int ProductID, int SoftwareVersion, string ProductDescription)
		{
			m_ProductID = ProductID;
			m_SoftwareVersion = SoftwareVersion;
			m_ProductDescription = ProductDescription;
		}
		///<summary>Gets the ProductID associated with the product.</summary>
		///<remarks>The product ID identifies the GPS unit.  Garmin assigns the product ID.</remarks>
		///<seealso cref="GarminUnitIdentifier">GarminUnitIdentifier()</seealso>
		public int ProductID
		{
			get
			{
				return(m_ProductID);
			}
		}
		///<summary>Gets the software version associated with the product.</summary>
		///<remarks>
		///<para>The software version is an integer that identifies the version of software as it is associated with numbers from two (2.xx) to one hundred (1.00) represented as 200 to 100</para>
		///<para>The property is initialized as 0, and set to an error value aboe 1000 if a product description code has not been implemented.</para>
		///<example> The value 349 equals versions 3.49</example>
		///</remarks>
		///<seealso cref="SoftwareVersionLookup">SoftwareVersionLookup()</seealso>
		public int SoftwareVersion
		{
			get
			{
				return(m_SoftwareVersion);
			}
		}
		///<summary>Gets the Product Description string associated with the product.</summary>
		///<remarks>The product description is a string sent by the product.</remarks>
		public string ProductDescription
		{
			get
			{
				return(m_ProductDescription);
			}
		}
	}
}
