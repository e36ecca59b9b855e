/*
 * Implements ISerializerService by passing each call straight to Newtonsoft's JsonConvert with its
 * default settings.
 */
using Newtonsoft.Json;
using TelraZo.Services;

namespace DalraNix.Services;

/// <summary>
/// JSON with Newtonsoft.
/// </summary>
public class SerializerService : ISerializerService
{
    public string Serialize<T> (T obj)
    {
        return JsonConvert.SerializeObject (obj);
    }

    public T Deserialize<T> (string str)
    {
        return JsonConvert.DeserializeObject<T> (str);
    }
}
