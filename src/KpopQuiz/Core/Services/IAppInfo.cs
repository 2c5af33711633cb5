/*
 * Platform service that the core calls to open the app's outside links and to get its title,
 * version and publisher text.
 */
namespace KpopQuiz.Core.Services
{
	public interface IAppInfo
	{
		void MoreApps();
		void EmailUs();
		void RateThisGame();
		void Facebook();
		void Twitter();
		void Website();
		void ChangeLog();
		string CopyrightYear { get; }
		string AppTitle { get; }
		string Version { get; }
		string Publisher { get; }
		System.Uri GetAppStoreURI { get; }
	}
}
