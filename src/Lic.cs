/*
 * Enforces a 30-day trial using a start time stored in the registry. The first call creates the
 * key, records the current time in ticks and returns. Later calls compute the expiry from that
 * time, show a purchase prompt during the last five days, and after expiry show a prompt and
 * throw. If the key exists without the value, the method reports a registry problem and throws.
 */
using System;
using System.Windows.Forms;
using System.Diagnostics;
using Microsoft.Win32;

namespace PelnoTia.GPSToolKit
{
	/// <summary>
	/// Summary description for Lic.
	/// </summary>
	internal sealed class Lic
	{
		private const string DATE_VALUE_NAME = "Data";
		private const int TRIAL_PERIOD_DAYS = 30;
		private const int BEGIN_WARNING_DAYS_LEFT = 5;

		internal Lic()
		{
		}

		public static void CheckValidTrial()
		{
			// Check to see if we already have a date saved in the registry.
			// If so, make sure we are no past the trial final date.  
			// Otherwise we don't need to do anything here.

			object o;

			// The key is opened read-only, which is enough to read the stored value.
			RegistryKey rk = Registry.ClassesRoot.OpenSubKey("CLSID\\{FA0C3BFD-BA8D-4e8d-96DD-884BC85494FF}\\InprocServer32");

			// A missing key is treated as the first run: the key is created and the start ticks
			// are stored, with no expiry check.
			if (rk == null)
			{
				rk = Registry.ClassesRoot.CreateSubKey("CLSID\\{FA0C3BFD-BA8D-4e8d-96DD-884BC85494FF}\\InprocServer32");

				rk.SetValue(DATE_VALUE_NAME, DateTime.Now.Ticks);
				
				return;
			}

			if ( (o = rk.GetValue(DATE_VALUE_NAME)) != null)
			{

				DateTime System_Date = DateTime.Now;
				// The stored ticks rebuild the start time; a value that is not numeric makes
				// Convert.ToInt64 throw.
				DateTime Date_In_Registry = new DateTime(System.Convert.ToInt64(o));
			
				DateTime Expiration_Date = Date_In_Registry.AddDays(TRIAL_PERIOD_DAYS);

				// For a start at day 0, the expiry is day 30 and warnings begin after day 25.
				DateTime Notification_Date = Expiration_Date.AddDays(-1 * BEGIN_WARNING_DAYS_LEFT);
			
				if (System_Date > Expiration_Date)
				{
					// The order page opens only when OK is chosen, but expiry throws whichever
					// button is pressed.
					if (MessageBox.Show("Your GPS ToolKit.NET trial period has expired.  Would you like to purchase GPS ToolKit.NET with a 60 day money back guarantee now?", "GPS ToolKit.NET Trial Expired", MessageBoxButtons.OKCancel) == DialogResult.OK)
					{
						System.Diagnostics.Process.Start("http://order.example/cgi-bin/order.html?a1.dlg_exp+VENDOR_ID+PRODUCT_ID+ITEM_ID");
					}

					throw new ApplicationException("Trial has expired.");
				}
				else
					if (System_Date > Notification_Date)
				{
					System.TimeSpan ts = Expiration_Date - System_Date; 
				
					// TimeSpan.Days truncates, so 4 days 23 hours left shows as 4, and less than a
					// day shows as 0 days.
					long lDays = ts.Days;

					string s;
					if (lDays == 1)
						s = "day";
					else
						s = "days";
				
					string Message = "Your GPS ToolKit.NET trial period will expire in " + lDays.ToString() + " " + s + ".  Would you like to purchase GPS ToolKit.NET with a 60 day money back guarantee now?"; 
					// Unlike expiry, a warning never throws, so execution continues whichever
					// button is pressed.
					if (MessageBox.Show(Message, "GPS ToolKit.NET Trial", MessageBoxButtons.OKCancel) == DialogResult.OK)
					{
						System.Diagnostics.Process.Start("http://order.example/cgi-bin/order.html?a1.dlg_wrn+VENDOR_ID+PRODUCT_ID+ITEM_ID");
					}
				}
			}
			else
			{
				// Something is wrong with access to the registry
				MessageBox.Show("GPS ToolKit.NET cannot continue because it was not able to access the registry.  Please adjust security settings to allow GPS ToolKit.NET to read and write to the registry.\n\nNOTE: The licensed version of GPS ToolKit.NET does not require access to the registry.", "GPS ToolKit.NET Trial", MessageBoxButtons.OK);
				throw new ApplicationException("Unable to write to registry.");
			}
		}
	}
}
