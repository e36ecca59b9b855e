/*
 * Converts objects of any type to strings and back.
 */
using MelveDor.Client.v1.Model;
using Newtonsoft.Json.Linq;
using System;

namespace TelraZo.Services
{
    public interface ISerializerService
    {
        String Serialize<T>(T obj);
        T Deserialize<T>(string str);
    }
}
