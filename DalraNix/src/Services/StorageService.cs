using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using TelraZo.Services;
using Xamarin.Essentials;

namespace DalraNix.Services;

/// <summary>
/// Key-value storage kept in one file in the app's data folder, so it outlives the process.
/// Each value is stored as serialized text; saved files go to the same folder.
/// </summary>
public class StorageService : IStorageService
{
    private const string STORAGE_FILE = "storage.json";

    private readonly ISerializerService _serializer;
    private readonly string _path;
    private readonly Dictionary<string, string> _values;

    public StorageService (ISerializerService serializer)
    {
        _serializer = serializer;
        _path = Path.Combine (FileSystem.AppDataDirectory, STORAGE_FILE);
        _values = File.Exists (_path)
            ? _serializer.Deserialize<Dictionary<string, string>> (File.ReadAllText (_path))
            : new Dictionary<string, string> ();
    }

    /// <summary>
    /// Gives default for a missing key.
    /// </summary>
    public T Get<T> (string key)
    {
        lock (_values) {
            return _values.TryGetValue (key, out var value) ? _serializer.Deserialize<T> (value) : default;
        }
    }

    public void Save<T> (T value, string key)
    {
        lock (_values) {
            _values [key] = _serializer.Serialize (value);
            Write ();
        }
    }

    public void Remove (string key)
    {
        lock (_values) {
            if (_values.Remove (key)) {
                Write ();
            }
        }
    }

    public bool Exists (string key)
    {
        lock (_values) {
            return _values.ContainsKey (key);
        }
    }

    /// <summary>
    /// Returns the saved file's full path.
    /// </summary>
    public async Task<string> SaveFileAsync (string filename, Stream stream)
    {
        var path = Path.Combine (FileSystem.AppDataDirectory, filename);
        using (var file = File.Create (path)) {
            await stream.CopyToAsync (file);
        }
        return path;
    }

    /// <summary>
    /// Returns the saved file's full path.
    /// </summary>
    public string SaveFile (string filename, Stream stream)
    {
        var path = Path.Combine (FileSystem.AppDataDirectory, filename);
        using (var file = File.Create (path)) {
            stream.CopyTo (file);
        }
        return path;
    }

    private void Write ()
    {
        File.WriteAllText (_path, _serializer.Serialize (_values));
    }
}
