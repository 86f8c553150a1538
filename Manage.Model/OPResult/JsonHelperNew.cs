using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace Manage.Model.OPResult
{
    /// <summary>
    /// Reads the JSON files that the collectors write (Islocal mode of the monitor pages).
    /// </summary>
    public static class JsonHelperNew
    {
        /// <summary>
        /// Deserializes a file holding a JSON array.
        /// </summary>
        public static List<T> LoadDeSerializeListFromFile<T>(string fileName)
        {
            return JsonConvert.DeserializeObject<List<T>>(File.ReadAllText(fileName));
        }

        /// <summary>
        /// Deserializes a file holding one JSON object.
        /// </summary>
        public static T LoadDeSerializeObjFromFile<T>(string fileName)
        {
            return JsonConvert.DeserializeObject<T>(File.ReadAllText(fileName));
        }
    }
}
