/*
 * Android side of IUserInteraction. Each call resolves the top activity through MvvmCross and
 * builds an AlertDialog on that activity's UI thread. Button taps and cancellation become a
 * completed task for ConfirmAsync or a callback for Alert. The message and title may name string
 * resources; button labels are shown as given.
 */
using System;
using System.Threading.Tasks;
using Android.App;
using KpopQuiz.Core.Services.UserInteraction;
using MvvmCross.Platform;
using MvvmCross.Platform.Droid.Platform;

namespace OneWordQuiz.Droid
{
	/// <summary>Alert dialogs on the top activity; a title or message that names a string resource shows that string.</summary>
	public class UserInteraction : IUserInteraction
	{
		Activity CurrentActivity
		{
			get { return Mvx.Resolve<IMvxAndroidCurrentTopActivity>().Activity; }
		}

		string text(Activity activity, string nameOrText)
		{
			// GetIdentifier gives 0 when no string resource has this name, so plain text such as
			// "Quit?" is shown as is, while a resource name is replaced by that resource's text.
			int id = activity.Resources.GetIdentifier(nameOrText, "string", activity.PackageName);
			return id == 0 ? nameOrText : activity.Resources.GetString(id);
		}

		public Task<bool> ConfirmAsync(string message, string title = "", string okButton = "OK", string cancelButton = "Cancel")
		{
			// Whichever comes first (positive, negative or cancel) sets the result; TrySetResult
			// ignores any later call instead of throwing.
			var tcs = new TaskCompletionSource<bool>();
			var activity = CurrentActivity;
			activity.RunOnUiThread(() =>
			{
				var dialog = new AlertDialog.Builder(activity)
					.SetMessage(text(activity, message))
					.SetTitle(text(activity, title))
					.SetPositiveButton(okButton, (s, e) => tcs.TrySetResult(true))
					.SetNegativeButton(cancelButton, (s, e) => tcs.TrySetResult(false))
					.Create();
				// Closing the dialog without a button, for example with the back key, counts as
				// Cancel, so the task still completes, with false.
				dialog.CancelEvent += (s, e) => tcs.TrySetResult(false);
				dialog.Show();
			});
			return tcs.Task;
		}

		public void Alert(string message, Action done = null, string title = "", string okButton = "OK")
		{
			var activity = CurrentActivity;
			activity.RunOnUiThread(() =>
			{
				var dialog = new AlertDialog.Builder(activity)
					.SetMessage(text(activity, message))
					.SetTitle(text(activity, title))
					.SetPositiveButton(okButton, (s, e) => done?.Invoke())
					.Create();
				// done runs on cancel as well, so the caller's continuation runs however the alert
				// is closed.
				dialog.CancelEvent += (s, e) => done?.Invoke();
				dialog.Show();
			});
		}
	}
}
