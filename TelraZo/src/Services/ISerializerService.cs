/*
 * Turns any object into a string and reads it back as a given type.
 */
namespace TelraZo.Services
{
    public interface ISerializerService
    {
        string Serialize<T>(T obj);

        T Deserialize<T>(string str);
    }
}
