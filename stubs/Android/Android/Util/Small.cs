// Stand-in for Android.Util, Android.Database, Android.Provider and Android.Media on the phone stand-in: layout attributes, an empty media store.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Android.Util
{
    public interface IAttributeSet
    {
        /// <summary>The raw XML value (e.g. "@string/x" stays as written); null when absent.</summary>
        string GetAttributeValue (string namespaceUri, string name);
        int GetAttributeResourceValue (string namespaceUri, string attribute, int defaultValue);
    }
}

namespace Android.Database
{
    public interface ICursor : IDisposable
    {
        bool MoveToFirst ();
        string GetString (int columnIndex);
        int GetColumnIndex (string columnName);
        void Close ();
    }

    sealed class EmptyCursor : Java.Lang.Object, ICursor
    {
        public bool MoveToFirst () => false;
        public string GetString (int columnIndex) => throw new IndexOutOfRangeException ("Index 0 requested, with a size of 0");
        public int GetColumnIndex (string columnName) => -1;
        public void Close () { }
    }
}

namespace Android.Provider
{
    public static class MediaStore
    {
        public static class Images
        {
            public static class Media
            {
                public static Android.Net.Uri ExternalContentUri { get; } = Android.Net.Uri.Parse ("content://media/external/images/media");
                public static class InterfaceConsts
                {
                    public const string Data = "_data";
                }
            }
        }
    }
}

namespace Android.Media
{
    /// <summary>Reads no EXIF data: every tag is absent.</summary>
    public class ExifInterface : Java.Lang.Object
    {
        public const string TagOrientation = "Orientation";
        public ExifInterface (string filename) { }
        public string GetAttribute (string tag) => null;
    }
}
