/*
 * First screen; its play command opens level selection.
 */
using MvvmCross.Core.ViewModels;

namespace KpopQuiz.Core.ViewModels
{
	public class StartViewModel : MvxViewModel
	{
		public IMvxCommand PlayCommand
		{
			get { return new MvxCommand(() => ShowViewModel<LevelsViewModel>()); }
		}
	}
}
