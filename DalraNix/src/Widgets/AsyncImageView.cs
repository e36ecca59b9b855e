using System;
using System.Net.Http;
using Android.Content;
using Android.Graphics;
using Android.Util;
using Android.Widget;

namespace DalraNix.Widgets;

/// <summary>
/// An image loaded from a URL over HTTP; a placeholder shows until the download has finished.
/// </summary>
public class AsyncImageView : ImageView
{
    private static readonly HttpClient _http = new HttpClient ();

    /// <summary>
    /// Shown while loading when no loading image is set, and when there is no image to load.
    /// </summary>
    public static int DefaultImageResourceID { get; set; }

    private int _loadingImageResId;
    private string _url;

    public AsyncImageView (Context context) : base (context)
    {
    }

    public AsyncImageView (Context context, IAttributeSet attrs) : base (context, attrs)
    {
    }

    public void SetLoadingImageResource (int resId)
    {
        _loadingImageResId = resId;
    }

    /// <summary>
    /// Shows the loading image, downloads the URL and then shows the image from it. A missing URL
    /// or a failed download shows the default image. Only the latest URL asked for is shown.
    /// </summary>
    public async void LoadImageFromURL (string url)
    {
        _url = url;
        if (string.IsNullOrEmpty (url)) {
            ShowResource (DefaultImageResourceID);
            return;
        }

        ShowResource (_loadingImageResId != 0 ? _loadingImageResId : DefaultImageResourceID);
        try {
            byte[] data;
            using (var response = await _http.GetAsync (url)) {
                response.EnsureSuccessStatusCode ();
                data = await response.Content.ReadAsByteArrayAsync ();
            }
            if (_url == url) {
                SetImageBitmap (BitmapFactory.DecodeByteArray (data, 0, data.Length));
            }
        } catch (Exception) {
            if (_url == url) {
                ShowResource (DefaultImageResourceID);
            }
        }
    }

    private void ShowResource (int resId)
    {
        if (resId != 0) {
            SetImageResource (resId);
        }
    }
}
