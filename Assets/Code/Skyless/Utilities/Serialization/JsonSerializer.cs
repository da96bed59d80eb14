/*
 * Converts objects to and from indented JSON text with Newtonsoft.Json, using one shared settings
 * object, and reads or writes whole files through IFileHelper.
 */
using System.IO;
using Newtonsoft.Json;

namespace Skyless.Assets.Code.Skyless.Utilities.Serialization
{
    // Paths are local to the file helper's folder (absolute paths pass through).
    public class JsonSerializer : IJsonSerializer
    {
        private readonly IFileHelper _fileHelper;
        private readonly JsonSerializerSettings _settings;

        public JsonSerializer(IFileHelper fileHelper)
        {
            _fileHelper = fileHelper;
            // Ignore drops a property that would refer back to an object already being written
            // instead of throwing; Replace makes deserialization overwrite collections that a
            // constructor filled rather than add to them.
            _settings = new JsonSerializerSettings
            {
                ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
                ObjectCreationHandling = ObjectCreationHandling.Replace
            };
        }

        public string FileExtension
        {
            get { return ".json"; }
        }

        public string Serialize<T>(T data)
        {
            return JsonConvert.SerializeObject(data, Formatting.Indented, _settings);
        }

        public T Deserialize<T>(string json)
        {
            return JsonConvert.DeserializeObject<T>(json, _settings);
        }

        public T DeserializeFromStream<T>(string path)
        {
            using (var reader = new StreamReader(_fileHelper.Open(path)))
            {
                // The whole file is read into one string before parsing.
                return Deserialize<T>(reader.ReadToEnd());
            }
        }

        public void SerializeToStream<T>(string path, T data)
        {
            // The writer is disposed at the end of the block, which flushes the text and closes
            // the file.
            using (var writer = new StreamWriter(_fileHelper.Create(path)))
            {
                writer.Write(Serialize(data));
            }
        }
    }
}
