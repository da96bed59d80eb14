/*
 * Joins ISerializationService and IDeserializationService under one type, adding no members.
 */
namespace Skyless.Assets.Code.Skyless.Utilities.Serialization
{
    public interface IBinarySerializationService : ISerializationService, IDeserializationService
    {
    }
}
