// Working replacement for the rate-this-app reminder (AuditApp): counts the app's starts and the
// time since the first in preferences, and once both are reached shows its prompt: rate (opens the
// store page), remind later, or don't remind.
using System;
using Android.App;
using Android.Content;
using AuditApp.Common;

namespace AuditApp.Common
{
	/// <summary>What the prompt asks and when; the counting itself.</summary>
	public abstract class PlaystoreAuditBase
	{
		protected const string UsesKey = "audit_uses";
		protected const string FirstUseKey = "audit_first_use";
		protected const string RemindAfterKey = "audit_remind_after";
		protected const string DontRemindKey = "audit_dont_remind";

		public TimeSpan TimeUntilPrompt { get; set; }
		public int UsesUntilPrompt { get; set; }
		public TimeSpan RemindLaterTimeToWait { get; set; }
		public string PromptTitle { get; set; }
		public string ReviewAppStoreButtonText { get; set; }
		public string DontRemindButtonText { get; set; }
		public string RemindLaterButtonText { get; set; }

		/// <summary>Raised when no store app takes the rate link.</summary>
		public event EventHandler AppStoreNotFound;

		protected void OnAppStoreNotFound() => AppStoreNotFound?.Invoke(this, EventArgs.Empty);

		/// <summary>Counts one start; true when the prompt is due.</summary>
		protected bool CountUse(ISharedPreferences prefs)
		{
			var now = DateTime.UtcNow.Ticks;
			int uses = prefs.GetInt(UsesKey, 0) + 1;
			var edit = prefs.Edit().PutInt(UsesKey, uses);
			if (!prefs.Contains(FirstUseKey))
				edit.PutLong(FirstUseKey, now);
			edit.Apply();
			return !prefs.GetBoolean(DontRemindKey, false)
				&& uses >= UsesUntilPrompt
				&& now - prefs.GetLong(FirstUseKey, now) >= TimeUntilPrompt.Ticks
				&& now >= prefs.GetLong(RemindAfterKey, 0);
		}
	}
}

namespace AuditApp.Android
{
	public class AndroidPlaystoreAudit : PlaystoreAuditBase
	{
		static AndroidPlaystoreAudit instance;
		static Context instanceFor;

		/// <summary>One for the running app.</summary>
		public static AndroidPlaystoreAudit Instance
		{
			get
			{
				if (instanceFor != Application.Context)
				{
					instance = new AndroidPlaystoreAudit();
					instanceFor = Application.Context;
				}
				return instance;
			}
		}

		static ISharedPreferences preferences(Context context) => context.GetSharedPreferences("auditapp", FileCreationMode.Private);

		/// <summary>Counts this start and shows the prompt when it is due.</summary>
		public void Run(Activity activity)
		{
			if (CountUse(preferences(activity)))
				ShowPrompt(activity);
		}

		public void ShowPrompt(Activity activity)
		{
			var prefs = preferences(activity);
			new AlertDialog.Builder(activity)
				.SetTitle(PromptTitle)
				.SetPositiveButton(ReviewAppStoreButtonText, (s, e) =>
				{
					try
					{
						activity.StartActivity(new Intent(Intent.ActionView, global::Android.Net.Uri.Parse("market://details?id=" + activity.PackageName)));
						prefs.Edit().PutBoolean(DontRemindKey, true).Apply();
					}
					catch (ActivityNotFoundException)
					{
						OnAppStoreNotFound();
					}
				})
				.SetNeutralButton(RemindLaterButtonText, (s, e) =>
					prefs.Edit().PutLong(RemindAfterKey, (DateTime.UtcNow + RemindLaterTimeToWait).Ticks).Apply())
				.SetNegativeButton(DontRemindButtonText, (s, e) =>
					prefs.Edit().PutBoolean(DontRemindKey, true).Apply())
				.Show();
		}
	}
}
