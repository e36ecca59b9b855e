using Android.Content;
using Newtonsoft.Json;

namespace DalraNix.Extensions;

/// <summary>
/// Passes model objects in an Intent's extras, as JSON text.
/// </summary>
public static class IntentExtensions
{
    public static void PutObjectExtra (this Intent intent, string name, object value)
    {
        intent.PutExtra (name, JsonConvert.SerializeObject (value));
    }

    /// <summary>
    /// Gives a new copy of the object, or default when the extra is missing.
    /// </summary>
    public static T GetObjectExtra<T> (this Intent intent, string name)
    {
        var json = intent.GetStringExtra (name);
        return json == null ? default : JsonConvert.DeserializeObject<T> (json);
    }
}
