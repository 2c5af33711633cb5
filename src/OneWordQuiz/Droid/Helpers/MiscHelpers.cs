/*
 * Registers the app's raw sound resources by name with the sound manager from the MvvmCross
 * container, and loads bitmap resources at reduced size. Loading takes two passes over one options
 * object. GetBitmapOptionsOfImageAsync decodes only the image's dimensions.
 * LoadScaledDownBitmapForDisplayAsync then uses those dimensions to pick a power-of-two sample
 * size and decodes the real pixels. Both bitmap passes read resources through the current top
 * activity, so they need an activity on screen.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.Graphics;
using KpopQuiz.Core.Services;
using MvvmCross.Platform;
using MvvmCross.Platform.Droid.Platform;

namespace OneWordQuiz.Droid.Helpers
{
    public class MiscHelpers
    {
        public void LoadAllSounds()
        {
            // Keys are the names callers use later to play a sound, and values are raw resource
            // ids. A duplicate key would throw while the dictionary is built.
            var soundDictionary = new Dictionary<string, int>()
            {
                {"click", Resource.Raw.click},
                {"correct", Resource.Raw.correct},
                {"wrong", Resource.Raw.wrong},
                {"swish", Resource.Raw.swish},
                {"back", Resource.Raw.back},
                {"start", Resource.Raw.start},
                {"angelic", Resource.Raw.angelic},
                {"freecoins", Resource.Raw.freecoins},
                {"ting", Resource.Raw.ting}
            };
            Mvx.Resolve<ISoundManager>().LoadAllSounds(soundDictionary);
        }

        public async Task<BitmapFactory.Options> GetBitmapOptionsOfImageAsync(int resId)
        {
            // The result will be null because InJustDecodeBounds == true.
            BitmapFactory.Options options = new BitmapFactory.Options();
            options.InJustDecodeBounds = true;
            // With bounds-only decoding no pixel memory is allocated, and the dimensions land in
            // options.OutWidth and OutHeight.
            Bitmap result = await BitmapFactory.DecodeResourceAsync(CurrentActivity.Resources, resId, options);

            int imageHeight = options.OutHeight;
            int imageWidth = options.OutWidth;

            Mvx.Trace("Original Size= {0}x{1}", imageWidth, imageHeight);

            return options;
        }

        /// <summary>
        /// Example: a 2000×1000 image requested at 300×200 has halves of 1000 and 500. The loop
        /// doubles to 2 (500 &gt; 200, 1000 &gt; 300), then to 4 (250 &gt; 200, 500 &gt; 300), then
        /// stops at 4 because 125 is not &gt; 200. The decode is 500×250, still no smaller than the
        /// request. Images already within the request keep a size of 1.
        /// </summary>
        private int calculateInSampleSize(BitmapFactory.Options options, int reqWidth, int reqHeight)
        {
            // Raw height and width of image
            float height = options.OutHeight;
            float width = options.OutWidth;
            double inSampleSize = 1D;

            if (height > reqHeight || width > reqWidth)
            {
                int halfHeight = (int)(height / 2);
                int halfWidth = (int)(width / 2);

                // Calculate the largest inSampleSize value that is a power of 2 and keeps both
                // height and width larger than the requested height and width.
                while ((halfHeight / inSampleSize) > reqHeight
                        && (halfWidth / inSampleSize) > reqWidth)
                {
                    inSampleSize *= 2;
                }
            }

            Mvx.Trace("InSampleSize {0}", (int)inSampleSize);

            return (int)inSampleSize;
        }

        /// <summary>
        /// The options must come from GetBitmapOptionsOfImageAsync for the same resource, because
        /// their dimensions choose the sample size. This call changes InSampleSize and
        /// InJustDecodeBounds on the caller's object, so reusing it for another bounds-only pass
        /// needs those reset.
        /// </summary>
        public async Task<Bitmap> LoadScaledDownBitmapForDisplayAsync(BitmapFactory.Options options, int resId, int reqWidth, int reqHeight)
        {
            // Calculate inSampleSize
            options.InSampleSize = calculateInSampleSize(options, reqWidth, reqHeight);

           // Decode bitmap with inSampleSize set
           options.InJustDecodeBounds = false;
           return await BitmapFactory.DecodeResourceAsync(CurrentActivity.Resources, resId, options);
        }

        /// <summary>
        /// Resolved on every read, so it is whichever activity is on top when a decode runs, not
        /// when this helper was created.
        /// </summary>
        protected Android.App.Activity CurrentActivity
        {
            get { return Mvx.Resolve<IMvxAndroidCurrentTopActivity>().Activity; }
        }
    }
}
