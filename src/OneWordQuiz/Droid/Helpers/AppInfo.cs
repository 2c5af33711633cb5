using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using KpopQuiz.Core.Services;
using MvvmCross.Platform;
using Android.Content.PM;
using Android.Net;
using Java.Lang;

namespace OneWordQuiz.Droid.Helpers
{
    public class AppInfo : IAppInfo
    {
        /// <summary>
        /// Holds the package record read by the constructor. Its package name builds the
        /// store-listing links, and its version name is returned by Version.
        /// </summary>
        Android.Content.PM.PackageInfo packageInfo;
        Android.Content.PM.ApplicationInfo applicationInfo;

        private Context context;

        /// <summary>
        /// The package manager is queried once here, with flags 0, so the basic records are enough.
        /// Later calls read these cached fields and never query again.
        /// </summary>
        public AppInfo(Context context)
        {
            this.context = context;
            packageInfo = context.PackageManager.GetPackageInfo(context.PackageName, 0);
            applicationInfo = context.PackageManager.GetApplicationInfo(context.PackageName, 0);
        }


        /// <summary>
        /// A market URI is handled only when a store app is installed. Otherwise StartActivity
        /// throws ActivityNotFoundException, and the catch repeats the request with a web URL for a
        /// browser. NewTask is needed because the context may not be an Activity, and Android
        /// rejects starting an activity from such a context without it.
        /// </summary>
        public void MoreApps()
        {
            try
            {

                var uri = Android.Net.Uri.Parse("market://search?q=pub:WeldeNo");

                Intent intent = new Intent(Intent.ActionView, uri);
                intent.AddFlags(ActivityFlags.NewTask);
                context.StartActivity(intent);
            }
            catch (Android.Content.ActivityNotFoundException exception)
            {
                var uri = Android.Net.Uri.Parse("http://play.google.com/store/search?q=pub:WeldeNo");
                Intent intent = new Intent(Intent.ActionView, uri);
                intent.AddFlags(ActivityFlags.NewTask);
                context.StartActivity(intent);
            }

        }

        /// <summary>
        /// The recipient goes in ExtraEmail as a one-element array. There is no catch, so the
        /// exception propagates if no installed app accepts the send intent.
        /// </summary>
        public void EmailUs()
        {
            Intent intent = new Intent(Intent.ActionSend);
            intent.AddFlags(ActivityFlags.NewTask);
            intent.PutExtra(Intent.ExtraEmail, new string[] { "support@quizpublisher.example" });
            intent.SetType("plain/text");
            context.StartActivity(intent);
        }

        /// <summary>
        /// Same two-step fallback as MoreApps, aimed at this app's own listing through the cached
        /// package name.
        /// </summary>
        public void RateThisGame()
        {
            try
            {

                var uri = Android.Net.Uri.Parse("market://details?id=" + packageInfo.PackageName);
                Intent intent = new Intent(Intent.ActionView, uri);
                intent.AddFlags(ActivityFlags.NewTask);
                context.StartActivity(intent);
            }
            catch (Android.Content.ActivityNotFoundException exception)
            {
                var uri = Android.Net.Uri.Parse("http://play.google.com/store/apps/details?id=" + packageInfo.PackageName);
                Intent intent = new Intent(Intent.ActionView, uri);
                intent.AddFlags(ActivityFlags.NewTask);
                context.StartActivity(intent);
            }
        }

        /// <summary>
        /// Like Twitter and Website, this opens one fixed web page with no fallback. An
        /// ActivityNotFoundException reaches the caller if nothing can view the URI.
        /// </summary>
        public void Facebook()
        {
            var uri = Android.Net.Uri.Parse("https://www.facebook.com/WeldeNo");
            Intent intent = new Intent(Intent.ActionView, uri);
            intent.AddFlags(ActivityFlags.NewTask);
            context.StartActivity(intent);
        }

        public void Twitter()
        {
            var uri = Android.Net.Uri.Parse("https://twitter.com/weldeno");
            Intent intent = new Intent(Intent.ActionView, uri);
            intent.AddFlags(ActivityFlags.NewTask);
            context.StartActivity(intent);
        }

        public void Website()
        {
            var uri = Android.Net.Uri.Parse("http://www.weldeno.com");
            Intent intent = new Intent(Intent.ActionView, uri);
            intent.AddFlags(ActivityFlags.NewTask);
            context.StartActivity(intent);
        }

        public string CopyrightYear
        {
            get
            {
                var endYear = DateTime.Now;
                var startYear = new DateTime(Constants.COPYRIGHT_YEAR_START, 1, 1);

                string endMessage = null;

                if (endYear.Year > startYear.Year)
                    endMessage = string.Format(" - {0}", endYear.Year.ToString());

                return string.Format("Copyright {0}{1}", startYear.Year.ToString(), endMessage);
            }

        }

        /// <summary>
        /// The label is resolved from the cached application info on each read, so a label backed
        /// by a string resource follows the current locale.
        /// </summary>
        public string AppTitle
        {
            get
            {
                return context.PackageManager.GetApplicationLabel(applicationInfo);
            }
        }

        public string Version
        {
            get
            {
                return packageInfo.VersionName;
            }
        }

        public string Publisher
        {
            get
            {
                return "WeldeNo.com";
            }
        }


        public System.Uri GetAppStoreURI
        {
            get { return null; }
        }

        /// <summary>
        /// Opens the same store listing as RateThisGame, with the same market-then-web fallback.
        /// </summary>
        public void ChangeLog()
        {
            try
            {
                var uri = Android.Net.Uri.Parse("market://details?id=" + packageInfo.PackageName);
                Intent intent = new Intent(Intent.ActionView, uri);
                intent.AddFlags(ActivityFlags.NewTask);
                context.StartActivity(intent);
            }
            catch (Android.Content.ActivityNotFoundException exception)
            {
                var uri = Android.Net.Uri.Parse("http://play.google.com/store/apps/details?id=" + packageInfo.PackageName);
                Intent intent = new Intent(Intent.ActionView, uri);
                intent.AddFlags(ActivityFlags.NewTask);
                context.StartActivity(intent);
            }
        }
    }
}
