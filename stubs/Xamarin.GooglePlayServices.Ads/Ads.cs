// Stand-in for the Google Play services ad service (Android.Gms.Ads): no ad network is reached.
// Loading an ad marks it loaded and tells its listener; showing an interstitial writes it to the
// device's log.
using System.Collections.Generic;
using Android.Content;
using Android.Runtime;
using Android.Widget;

namespace Android.Gms.Ads
{
	public class AdListener : Java.Lang.Object
	{
		public virtual void OnAdLoaded() { }
		public virtual void OnAdClosed() { }
		public virtual void OnAdOpened() { }
	}

	public class AdSize : Java.Lang.Object
	{
		public static readonly AdSize SmartBanner = new AdSize();
	}

	public class AdRequest : Java.Lang.Object
	{
		public const string DeviceIdEmulator = "B3EEABB8EE11C2BE770B684D95219ECB";

		AdRequest(List<string> testDevices) { TestDevices = testDevices; }

		public IReadOnlyList<string> TestDevices { get; }

		public class Builder : Java.Lang.Object
		{
			readonly List<string> testDevices = new List<string>();

			public Builder AddTestDevice(string deviceId)
			{
				testDevices.Add(deviceId);
				return this;
			}

			public AdRequest Build() => new AdRequest(testDevices);
		}
	}

	/// <summary>A banner.</summary>
	public class AdView : FrameLayout
	{
		public AdView(Context context) : base(context) { }

		public AdSize AdSize { get; set; }
		public string AdUnitId { get; set; }
		public AdListener AdListener { get; set; }
		public bool IsLoaded { get; private set; }
		public bool IsPaused { get; private set; }

		public void LoadAd(AdRequest request)
		{
			IsLoaded = true;
			AdListener?.OnAdLoaded();
		}

		public void Pause() => IsPaused = true;

		public void Resume() => IsPaused = false;
	}

	/// <summary>A full-page ad.</summary>
	public class InterstitialAd : Java.Lang.Object
	{
		public InterstitialAd(Context context) { }

		public string AdUnitId { get; set; }
		public AdListener AdListener { get; set; }
		public bool IsLoaded { get; private set; }

		public void LoadAd(AdRequest request)
		{
			IsLoaded = true;
			AdListener?.OnAdLoaded();
		}

		public void Show()
		{
			Device.Current.Write("ad: interstitial " + AdUnitId);
			AdListener?.OnAdOpened();
		}
	}
}
