/*
 * Resolves a colour resource for a context into an Android Color value.
 */
using Android.Content;
using Android.Graphics;

namespace DalraNix.Utils;

public class ColourUtils
{
    public static Color GetColor (Context ctx, int colourResId)
    {
        return new Color (AndroidX.Core.Content.ContextCompat.GetColor (ctx, colourResId));
    }
}
