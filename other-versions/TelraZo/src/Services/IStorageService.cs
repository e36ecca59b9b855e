/*
 * Key-value store for typed values, with Exists to check a key before Get, plus file saving that
 * returns a string.
 */
using System.IO;
using System.Threading.Tasks;

namespace TelraZo.Services
{
    public interface IStorageService
    {
        T Get<T>(string key);
        void Save<T>(T value, string key);
        void Remove(string key);
        bool Exists(string key);
        Task<string> SaveFileAsync(string filename, Stream stream);
        string SaveFile(string filename, Stream stream);
        void CopyMelveDorToAppStorage(string accoutIdKey, string apiKey);
    }
}
