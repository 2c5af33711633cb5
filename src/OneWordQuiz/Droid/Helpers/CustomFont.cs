/*
 * Loads two typefaces from the app's assets once per instance and walks a view tree recursively to
 * apply them. Which font a text view gets depends on the simple class name of the stored context.
 * In GameView, tagged text views choose a font by tag, untagged ones and edit boxes get the second
 * font in bold, and edit boxes also turn black. In any other context all text views and edit boxes
 * get the first font. Buttons always get the first font with white text.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.Graphics;
using Java.Lang;

namespace OneWordQuiz.Droid.Helpers
{
    public class CustomFont
    {
        private Context context;
        private Typeface font;
        private Typeface fontTextView;
        public CustomFont(Context context)
        {
            this.context = context;
            // The paths are relative to the assets folder, and both fonts are loaded eagerly, so
            // construction fails if either file is absent.
            font = Typeface.CreateFromAsset(context.Assets, "Fonts/KeepCalm-Medium.ttf");
            fontTextView = Typeface.CreateFromAsset(context.Assets, "Fonts/underwood_champion.ttf");
        }

        public void SetFont(ViewGroup parent)
        {
            for (int i = 0; i < parent.ChildCount; i++)
            {
                var child = parent.GetChildAt(i);

                // Matching exact Java class names keeps Button, a TextView subclass, out of this
                // branch. Any other subclass, such as a library-specific TextView, matches no
                // branch, and since it is not a ViewGroup it is left unchanged.
                if (child.Class.Name == "android.widget.TextView" || child.Class.Name == "android.widget.EditText")
                {
                    // This works only when the context passed in is the GameView activity itself.
                    // An application context never matches.
                    if (context.Class.SimpleName == "GameView")
                    {
                        if (child.Class.Name == "android.widget.TextView")
                        {
                            // A tagged TextView whose tag is neither of the two known values keeps
                            // its existing typeface.
                            if(child.Tag != null)
                            {
                                if(child.Tag.ToString() == "textViewQuestion")
                                {
                                    ((TextView)child).SetTypeface(font, TypefaceStyle.Normal);
                                }
                                else if(child.Tag.ToString() == "textview")
                                {
                                    ((TextView)child).SetTypeface(fontTextView, TypefaceStyle.Bold);
                                }
                            }
                            else
                            {
                                ((TextView)child).SetTypeface(fontTextView, TypefaceStyle.Bold);
                            }
                        }
                        else if (child.Class.Name == "android.widget.EditText")
                        {
                            ((EditText)child).SetTypeface(fontTextView, TypefaceStyle.Bold);
                            ((EditText)child).SetTextColor(Color.Black);
                        }
                    }
                    else
                    {
                        ((TextView)child).SetTypeface(font, TypefaceStyle.Normal);
                    }
                }
                else if (child.Class.Name == "android.widget.Button")
                {
                    ((Button)child).SetTypeface(font, TypefaceStyle.Normal);
                    ((Button)child).SetTextColor(Color.White);
                }
                else if (child is ViewGroup)
                {
                    // Recursion goes only into containers that matched none of the widget names
                    // above. Its depth equals the nesting depth of the layout.
                    SetFont((ViewGroup)child);
                }
            }

        }
    }
}
