/*
 * Touches events and properties of Android widgets and MvvmCross types so the build-time linker
 * sees them referenced and keeps them for binding, which reaches them by reflection. The values
 * computed are irrelevant; each assignment or handler exists only so that a getter, setter or
 * event has a reference.
 */
using System;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Windows.Input;

using Android.App;
using Android.Widget;

using MvvmCross.Platform.IoC;

namespace OneWordQuiz.Droid
{
    /// <summary>
    /// This class is never used - but it ensures that the Mvx IoC linker doesn't 'tink away' necessary classes
    /// </summary>
    public class LinkerPleaseInclude
    {
        private void IncludeRelativeLayout(RelativeLayout relativeLayout)
        {
            relativeLayout.Click += (s, e) =>{};
        }

        /// <summary>
        /// Reading every NotifyCollectionChangedEventArgs property keeps them for collection
        /// bindings. The formatted string is discarded.
        /// </summary>
        public void Include(INotifyCollectionChanged changed)
        {
            changed.CollectionChanged += (s, e) =>
            {
                var test = string.Format("{0}{1}{2}{3}{4}",
                                         e.Action, e.NewItems,
                                         e.NewStartingIndex,
                                         e.OldItems, e.OldStartingIndex);
            };
        }

        public void Include(ImageButton imageButton)
        {
            // Adding 1 to the ViewStates value is arbitrary; it makes both the Visibility getter
            // and the Visibility setter referenced.
            imageButton.Visibility = imageButton.Visibility + 1;
        }

        public void Include(LinearLayout linearLayout)
        {
            linearLayout.Visibility = linearLayout.Visibility + 1;
        }

        public void Include(EditText editText)
        {
            editText.Visibility = editText.Visibility + 1;
        }

        public void Include(Button button)
        {
            // The handler reads and writes Text, so the Click event and both Text accessors are
            // kept.
            button.Click +=
                (sender, args) => { button.Text = button.Text ?? ""; };
        }

        public void Include(CheckBox checkBox)
        {
            // Toggling Checked inside CheckedChange references the event and both accessors of
            // Checked.
            checkBox.CheckedChange +=
                (sender, args) => { checkBox.Checked = !checkBox.Checked; };
        }

        public void Include(Switch @switch)
        {
            @switch.CheckedChange +=
                (sender, args) => { @switch.Checked = !@switch.Checked; };
        }

        public void Include(Android.Views.View view)
        {
            view.Click += (sender, e) => { view.ContentDescription = view.ContentDescription ?? ""; };
        }

        public void Include(TextView text)
        {
            text.TextChanged +=
                (sender, args) => { text.Text = text.Text ?? ""; };
            // Hint is also referenced outside the handler, which keeps its getter and setter.
            text.Hint = text.Hint ?? "";
        }

        public void Include(CheckedTextView text)
        {
            text.TextChanged +=
                (sender, args) => { text.Text = text.Text ?? ""; };
            text.Hint = text.Hint ?? "";
        }

        public void Include(CompoundButton cb)
        {
            cb.CheckedChange +=
                (sender, args) =>
            {
                cb.Checked = !cb.Checked;
            };
        }

        public void Include(SeekBar sb)
        {
            // References ProgressChanged and both Progress accessors; the +1 carries no meaning.
            sb.ProgressChanged +=
                (sender, args) => { sb.Progress = sb.Progress + 1; };
        }

        public void Include(Activity act)
        {
            act.Title = act.Title ?? "";
        }

        public void Include(ICommand command)
        {
            // The handler references CanExecuteChanged, CanExecute and Execute, the members that
            // command bindings use.
            command.CanExecuteChanged += (sender, args) =>
            {
                if (command.CanExecute(null))
                    command.Execute(null);
            };
        }

        public void Include(MvxPropertyInjector injector)
        {
            // The constructor call keeps MvxPropertyInjector's parameterless constructor from
            // being removed.
            injector = new MvxPropertyInjector();
        }

        public void Include(INotifyPropertyChanged changed)
        {
            // Keeps PropertyChangedEventArgs.PropertyName, which property bindings read.
            changed.PropertyChanged += (sender, e) => { var test = e.PropertyName; };
        }
    }
}
