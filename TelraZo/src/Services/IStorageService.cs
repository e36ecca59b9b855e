/*
 * Key-value store for typed values, with Exists for checking presence and helpers that save
 * streams as files. UserService_Ctmr calls Exists before Get for the booked flag.
 */
using System.IO;
using Newtonsoft.Json;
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
    }    
}
