/*
 * Makes StartViewModel the first screen that MvvmCross shows when the app starts.
 */
using MvvmCross.Core.ViewModels;
using KpopQuiz.Core.ViewModels;

namespace KpopQuiz.Core
{
	public class App : MvxApplication
	{
		public override void Initialize()
		{
			RegisterAppStart<StartViewModel>();
		}
	}
}
