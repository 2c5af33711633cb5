using Admob.Droid;
using Android.App;
using Xunit;

namespace OneWordQuiz.Tests
{
	public class AdmobTests
	{
		[Fact]
		public void InterstitialBuiltByTheWrapperReachesTheListenerWhenLoaded()
		{
			bool loaded = false;
			var listener = new InterstitialListerner();
			listener.AdLoaded += () => loaded = true;
			var ad = AdWrapper.ConstructFullPageAdd(null, "unit");
			ad.AdListener = listener;

			Assert.Same(ad, ad.CustomBuild());
			Assert.True(loaded);
			Assert.True(ad.IsLoaded);
			Assert.Equal("unit", ad.AdUnitId);
		}
	}
}
