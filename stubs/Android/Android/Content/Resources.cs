// Stand-in for Android.Content.Res.Resources on the phone stand-in: strings and colours from res/values, drawables as named objects.
using System;
using Android.Graphics;
using Android.Graphics.Drawables;
using AndroidStandIn;

namespace Android.Content.Res
{
    public class Resources : Java.Lang.Object
    {
        readonly ResourceTables _tables;
        internal Resources (ResourceTables tables) { _tables = tables; }

        public string GetString (int id) => _tables.String (id);
        public Color GetColor (int id) => new Color (_tables.Color (id));
        /// <summary>
        /// Gives only a named object; Android loads the actual image.
        /// </summary>
        public Drawable GetDrawable (int id) => new Drawable (_tables.Name (id) ?? throw NotFound (id));

        internal static Exception NotFound (int id) => new NotFoundException ($"Resource ID #0x{id:x}");

        public class NotFoundException : Exception
        {
            public NotFoundException (string message) : base (message) { }
        }
    }
}
