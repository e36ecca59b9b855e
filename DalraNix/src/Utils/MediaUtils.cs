using System;
using Android.Database;
using Android.OS;
using Android.Media;
using Android.Content;
using Android.Provider;
using Android.Graphics;
using Android.Runtime;
using Android.Net;
using Android.Content.Res;
using Java.IO;

namespace DalraNix.Utils;

public static class MediaUtils
{
    /// <summary>
    /// Turns a document URI into a file path via MediaStore; returns null when the id has no ':'
    /// part. The open cursor is closed on every path.
    /// </summary>
    public static string GetPathToImage (ContentResolver resolver, Android.Net.Uri uri)
    {       
        ICursor cursor = null;
        try {
            cursor = resolver.Query (uri, null, null, null, null);
            cursor.MoveToFirst ();

            String document_id = cursor.GetString (0);
            // Keeps the part after ':' in the document id, which is used as the MediaStore row id.
            document_id = document_id.Split (':') [1];
            cursor.Close ();
            cursor = resolver.Query (MediaStore.Images.Media.ExternalContentUri, null, "_id = ? ", new String [] { document_id }, null);
            cursor.MoveToFirst ();
            string path = cursor.GetString (cursor.GetColumnIndex (MediaStore.Images.Media.InterfaceConsts.Data));
            cursor.Close ();

            return path;
        } catch (System.IndexOutOfRangeException) {
            return null;
        } finally {
            cursor?.Close ();
        }
    }

    /// <summary>
    /// The sizes computed below are never applied, so the input bitmap is always returned
    /// unchanged.
    /// </summary>
    public static Bitmap CreateBoundBitmap (this Bitmap bitmap, int width, int height)
    {

        if (width > bitmap.Width || height > bitmap.Height) {
            double ratio = (double)bitmap.Width / width;

            //////calculate ratio for width
            double newWidth = width / ratio;
            double newHeight = height / ratio;


            if (newHeight > height) {



                ////calculate height ratio
                // we have to resize the height acccording to the above width now

                // calculate the ratio of the new height and the old height
                double heightRatio = newHeight / height;

                newHeight = newHeight / heightRatio;

                ///// we will have to resize the width again to keep the width and height proportional
                newWidth = newWidth / heightRatio;
            }
        }

        return bitmap;
    }

    /// <summary>
    /// Decodes with a coarse integer sample size, then rotates using EXIF data.
    /// </summary>
    public static Bitmap LoadAndResizeBitmap (this string fileName, int width, int height)
    {
        ////////DECODE BITMAP WITH INBOUNDJUSTDECODEBOUNDS = TRUE


        // First we get the dimensions of the file on disk
        BitmapFactory.Options options = new BitmapFactory.Options { InJustDecodeBounds = true };
        // With InJustDecodeBounds set, only the dimensions are read and no pixels are allocated.
        BitmapFactory.DecodeFile (fileName, options);

        int outHeight = options.OutHeight;
        int outWidth = options.OutWidth;

        int inSampleSize = 1;

        // A zero or negative width or height loads the image at full size.
        if (width > 0 && height > 0) {
            if (outHeight > height || outWidth > width) {
                // Divides the shorter side by its target, for example 3000x4000 with height 1000
                // gives 3000/1000 = 3.
                inSampleSize = outWidth > outHeight ? outHeight / height : outWidth / width;
            }
        }


        /////SET NEW HEIGHT AND WIDTH

        // Now we will load our image, passing in the inSampleSize estimate
        options.InSampleSize = inSampleSize;

        // Now we're loading the file again, with the options we just determined
        options.InJustDecodeBounds = false;
        Bitmap resizedBitmap = BitmapFactory.DecodeFile (fileName, options);

        /////FOR PHOTOS OF HUMANS WE PREFER ANDROID SAMPLING METHOD, IMG RESIZE METHOD IS SLOW AND OFTEN
        ////BLURS IMAGES 

        //// rotate camera bitmap to original sense if it was taken by camera causing
        //// image rotation to 90 degree

        // Check orientation
        Matrix mtx = new Matrix ();
        // EXIF is read from the file, not from the decoded bitmap.
        Android.Media.ExifInterface exif = new Android.Media.ExifInterface (fileName);
        string orientation = exif.GetAttribute (Android.Media.ExifInterface.TagOrientation);

        //https://developer.android.com/reference/android/media/ExifInterface#TAG_ORIENTATION
        //https://stackoverflow.com/questions/15898074/getattributetagorientation-is-always-returning-null
        if (orientation != null) {
            switch (orientation) {

            //This bitmap is in right rotation probably
            case "1": //ORIENTATION_NORMAL

                break;
            case "6"://ORIENTATION_ROTATE_90  This is probably camera photo 
                mtx.PreRotate (90);                
                resizedBitmap = Bitmap.CreateBitmap (resizedBitmap, 0, 0, resizedBitmap.Width, resizedBitmap.Height, mtx, false);
                mtx.Dispose ();
                mtx = null;
                break;
            default:
                // 3 and 8 are turned by 180 and 270 degrees; 2, 4, 5 and 7 are the mirror images
                // of 1, 3, 6 and 8, so they are turned as those are and then flipped left to right.
                mtx.PreRotate (orientation == "3" || orientation == "4" ? 180 : orientation == "5" ? 90 : orientation == "7" || orientation == "8" ? 270 : 0);
                if (orientation == "2" || orientation == "4" || orientation == "5" || orientation == "7")
                    mtx.PostScale (-1, 1);
                resizedBitmap = Bitmap.CreateBitmap (resizedBitmap, 0, 0, resizedBitmap.Width, resizedBitmap.Height, mtx, false);
                mtx.Dispose ();
                mtx = null;
                break;
            }
        }
        // With no orientation tag the image is kept as it was decoded.
        return resizedBitmap;

    }
}
