/*
 * Holds a settable product identifier for the shared in-app purchase interface and nothing else.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using KpopQuiz.Core.Services;

namespace OneWordQuiz.Droid.Helpers
{
    public class InAppPurchase : IInAppPurchase
    {
        public string ProductId { get; set; }
    }
}
