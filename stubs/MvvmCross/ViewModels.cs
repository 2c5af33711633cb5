// Working replacement for MvvmCross (core part): view models with property change, commands,
// navigation by view model and the application with its start.
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using MvvmCross.Core.Views;
using MvvmCross.Platform;

namespace MvvmCross.Core.ViewModels
{
	public interface IMvxViewModel : INotifyPropertyChanged
	{
	}

	public abstract class MvxViewModel : IMvxViewModel
	{
		public event PropertyChangedEventHandler PropertyChanged;

		protected void RaisePropertyChanged([CallerMemberName] string whichProperty = "")
			=> PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(whichProperty));

		protected bool ShowViewModel<TViewModel>() where TViewModel : IMvxViewModel
			=> Mvx.Resolve<IMvxViewDispatcher>().ShowViewModel(typeof(TViewModel));

		protected bool Close(IMvxViewModel viewModel) => Mvx.Resolve<IMvxViewDispatcher>().Close(viewModel);
	}

	public interface IMvxCommand : ICommand
	{
	}

	public class MvxCommand : IMvxCommand
	{
		readonly Action execute;
		readonly Func<bool> canExecute;

		public MvxCommand(Action execute, Func<bool> canExecute = null)
		{
			this.execute = execute;
			this.canExecute = canExecute;
		}

		public event EventHandler CanExecuteChanged;

		public bool CanExecute(object parameter) => canExecute == null || canExecute();

		public void Execute(object parameter) => execute();
	}

	public class MvxCommand<T> : IMvxCommand
	{
		readonly Action<T> execute;

		public MvxCommand(Action<T> execute) { this.execute = execute; }

		public event EventHandler CanExecuteChanged;

		public bool CanExecute(object parameter) => true;

		public void Execute(object parameter) => execute((T)parameter);
	}

	public interface IMvxAppStart
	{
		void Start();
	}

	public class MvxAppStart<TViewModel> : IMvxAppStart where TViewModel : IMvxViewModel
	{
		public void Start() => Mvx.Resolve<IMvxViewDispatcher>().ShowViewModel(typeof(TViewModel));
	}

	public interface IMvxApplication
	{
		void Initialize();
	}

	public abstract class MvxApplication : IMvxApplication
	{
		public virtual void Initialize() { }

		protected void RegisterAppStart<TViewModel>() where TViewModel : IMvxViewModel
			=> Mvx.RegisterSingleton<IMvxAppStart>(new MvxAppStart<TViewModel>());
	}
}

namespace MvvmCross.Core.Views
{
	using MvvmCross.Core.ViewModels;

	/// <summary>Shows the view of a view model, and closes it.</summary>
	public interface IMvxViewDispatcher
	{
		bool ShowViewModel(Type viewModelType);
		bool Close(IMvxViewModel viewModel);
	}
}
