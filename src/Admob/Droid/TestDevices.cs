using System.Collections.Generic;

namespace Admob.Droid
{
	/// <summary>
	/// Test devices.
	/// Adding your test device to this list marks it as a TEST device
	/// so that testing does not affect production ads
	/// </summary>
	public static class TestDevices
	{
		/// <summary>
		/// Adding your own test device to this list will allow you to test ads
		/// </summary>
		private const string TestDeviceID = "TEST_DEVICE_ID_1";
		private const string TestDeviceID2 = "TEST_DEVICE_ID_2";
		private const string TestDeviceID3 = "TEST_DEVICE_ID_3";
		private const string TestDeviceID4 = "TEST_DEVICE_ID_4";
		private const string TestDeviceID5 = "TEST_DEVICE_ID_5";
		private const string TestDeviceID6 = "TEST_DEVICE_ID_6";
		private const string TestDeviceID7 = "TEST_DEVICE_ID_7";
		private const string TestDeviceID8 = "TEST_DEVICE_ID_8";
		private const string TestDeviceID9 = "TEST_DEVICE_ID_9";
		private const string TestDeviceID10 = "TEST_DEVICE_ID_10";
		private const string TestDeviceID11 = "TEST_DEVICE_ID_11";
		private const string TestDeviceID12 = "TEST_DEVICE_ID_12";
		private const string TestDeviceID13 = "TEST_DEVICE_ID_13";
		private const string TestDeviceID14 = "TEST_DEVICE_ID_14";
		private const string TestDeviceID15 = "TEST_DEVICE_ID_15";
		private const string TestDeviceID16 = "TEST_DEVICE_ID_16";
		private const string TestDeviceID17 = "TEST_DEVICE_ID_17";

		public static List<string> TestDevicesList {get;set;}

		static TestDevices ()
		{
			TestDevicesList = new List<string>();
			TestDevicesList.Add (TestDeviceID);
			TestDevicesList.Add (TestDeviceID2);
			TestDevicesList.Add (TestDeviceID3);
			TestDevicesList.Add (TestDeviceID4);
			TestDevicesList.Add (TestDeviceID5);
			TestDevicesList.Add (TestDeviceID6);
			TestDevicesList.Add (TestDeviceID7);
			TestDevicesList.Add (TestDeviceID8);
			TestDevicesList.Add (TestDeviceID9);
			TestDevicesList.Add (TestDeviceID10);
			TestDevicesList.Add (TestDeviceID11);
			TestDevicesList.Add (TestDeviceID12);
			TestDevicesList.Add (TestDeviceID13);
			TestDevicesList.Add (TestDeviceID14);
			TestDevicesList.Add (TestDeviceID15);
			TestDevicesList.Add (TestDeviceID16);
			TestDevicesList.Add (TestDeviceID17);
		}


	}
}
