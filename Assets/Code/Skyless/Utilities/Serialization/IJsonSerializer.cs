/*
 * Declares generic conversion of objects to and from JSON strings, and reading or writing them at
 * a path.
 */
namespace Skyless.Assets.Code.Skyless.Utilities.Serialization
{
	public interface IJsonSerializer
	{
		string Serialize<T>(T data);
		T Deserialize<T>(string json);
		T DeserializeFromStream<T>(string path);
		void SerializeToStream<T>(string path, T data);

		string FileExtension { get; }
	}
}
