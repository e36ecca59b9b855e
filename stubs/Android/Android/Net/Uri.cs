// Stand-in for Android.Net on the phone stand-in: Uri parsed with System.Uri where it can be, kept as text otherwise.
namespace Android.Net
{
    public sealed class Uri : Java.Lang.Object
    {
        readonly string _text;
        readonly System.Uri _uri;

        Uri (string text)
        {
            _text = text ?? "";
            System.Uri.TryCreate (_text, System.UriKind.Absolute, out _uri);
        }

        public static Uri Parse (string uriString) => new Uri (uriString);

        public string Scheme => _uri?.Scheme ?? (_text.IndexOf (':') > 0 ? _text.Substring (0, _text.IndexOf (':')) : null);
        public string Host => _uri != null && _uri.HostNameType != System.UriHostNameType.Unknown ? _uri.Host : null;
        /// <summary>-1 when the URI names no port, as on Android.</summary>
        public int Port => _uri == null || _uri.IsDefaultPort || _uri.Port < 0 ? -1 : _uri.Port;
        public override string ToString () => _text;
    }
}
