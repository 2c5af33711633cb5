/*
 * Slides the rows of a container in from the left, farther and slower the lower each row sits.
 * Every child that is not an ImageView is cast to LinearLayout and gets its own translate
 * animation keyed to its index. A row is made visible only when its animation starts, so rows can
 * begin hidden without flashing into place.
 */
using Android.Content;
using Android.Views;
using Android.Widget;
using Android.Views.Animations;

namespace OneWordQuiz.Droid.Helpers
{
    public class ButtonAnimation
    {
        private Context context;
        private ViewGroup layout;

        public ButtonAnimation(Context context, ViewGroup layout)
        {
            this.context = context;
            this.layout = layout;
        }

        public void AnimateLayout(bool firstlaunch = false)
        {
            for (var i = 0; i < layout.ChildCount; i++)
            {

                var child = layout.GetChildAt(i);
                // The match is on the exact Java class name. Every other child, including image
                // subclasses, must be a LinearLayout or the cast throws.
                if (child.Class.Name != "android.widget.ImageView")
                {
                    var layoutLevel = (LinearLayout)child;
                    createLayoutAnimation(layoutLevel, i, firstlaunch);
                }
            }
        }

        private void createLayoutAnimation(LinearLayout layoutLevel, int count, bool firstlaunch = false)
        {
            // Example for index 2 in a 300-pixel-wide layout: the row starts 900 pixels left of
            // its place and travels for 750 ms. It waits 1000 ms on first launch, else 250 ms.
            // Width is zero until the container has been laid out, and then the row does not move.
            Animation animation = new TranslateAnimation(-(layout.Width * (count + 1)), 0, 0, 0);
            animation.Duration = (count + 1) * 250;
            animation.SetInterpolator(context, Android.Resource.Animation.AnticipateOvershootInterpolator);
            if (firstlaunch) { animation.StartOffset = 1000; } else { animation.StartOffset = 250; }
            animation.AnimationStart += (sender, e) => { layoutLevel.Visibility = ViewStates.Visible; };
            layoutLevel.StartAnimation(animation);
        }
    }
}
