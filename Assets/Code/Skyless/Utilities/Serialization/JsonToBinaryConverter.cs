/*
 * Converts every content kind in a fixed order, each by reading its JSON collection and writing it
 * straight back as binary under the same slug. The first exception stops the run, is logged, and
 * becomes a failed Result carrying its message; otherwise the result is a success.
 */
using System;
using Skyless.Assets.Code.Skyless.Utilities.Logging;

namespace Skyless.Assets.Code.Skyless.Utilities.Serialization
{
    // Turns the content's <slug>.json files in the data directory into the <slug>.bytes files that the repositories load.
    public class JsonToBinaryConverter : IJsonToBinaryConverter
    {
        private readonly IJsonSerializationService _jsonSerializationService;
        private readonly IBinarySerializationService _binarySerializationService;
        private readonly ILogger _logger;

        public JsonToBinaryConverter(IJsonSerializationService jsonSerializationService, IBinarySerializationService binarySerializationService, ILogger logger)
        {
            _jsonSerializationService = jsonSerializationService;
            _binarySerializationService = binarySerializationService;
            _logger = logger;
        }

        public global::Priderel.Core.Result.Result ConvertAll()
        {
            try
            {
                // Kinds converted before a failure keep their new binary files, while the later
                // ones keep whatever files they already had.
                _binarySerializationService.SerializeQualities("qualities", _jsonSerializationService.DeserializeQualities("qualities"));
                _binarySerializationService.SerializeAreas("areas", _jsonSerializationService.DeserializeAreas("areas"));
                _binarySerializationService.SerializeEvents("events", _jsonSerializationService.DeserializeEvents("events"));
                _binarySerializationService.SerializeExchanges("exchanges", _jsonSerializationService.DeserializeExchanges("exchanges"));
                // Personae use the slug "personas" on both sides, so both the JSON and the binary
                // file are named from "personas".
                _binarySerializationService.SerializePersonae("personas", _jsonSerializationService.DeserializePersonae("personas"));
                _binarySerializationService.SerializeSettings("settings", _jsonSerializationService.DeserializeSettings("settings"));
                _binarySerializationService.SerializeDomiciles("domiciles", _jsonSerializationService.DeserializeDomiciles("domiciles"));
                _binarySerializationService.SerializeProspects("prospects", _jsonSerializationService.DeserializeProspects("prospects"));
                _binarySerializationService.SerializeBargains("bargains", _jsonSerializationService.DeserializeBargains("bargains"));
            }
            catch (Exception e)
            {
                // Only the exception's message is kept, in both the log and the result; its type
                // and stack trace are dropped.
                _logger.LogError("Content conversion failed: " + e.Message);
                return global::Priderel.Core.Result.Result.Failure(e.Message);
            }

            // Reached only when all nine kinds were written.
            return global::Priderel.Core.Result.Result.Success();
        }
    }
}
