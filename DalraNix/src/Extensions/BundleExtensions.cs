using Android.OS;
using Newtonsoft.Json;

namespace DalraNix.Extensions;

/// <summary>
/// Passes model objects between screens in a Bundle, as JSON text.
/// </summary>
public static class BundleExtensions
{
    public static void PutDataObject (this Bundle bundle, string key, object value)
    {
        bundle.PutString (key, JsonConvert.SerializeObject (value));
    }

    /// <summary>
    /// Gives a new copy of the object, or default when the key holds nothing.
    /// </summary>
    public static T GetDataObject<T> (this Bundle bundle, string key)
    {
        var json = bundle.GetString (key);
        return json == null ? default : JsonConvert.DeserializeObject<T> (json);
    }
}
