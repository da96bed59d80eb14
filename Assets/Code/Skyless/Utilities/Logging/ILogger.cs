/*
 * Declares a logger with three message levels: plain, error and warning.
 */
namespace Skyless.Assets.Code.Skyless.Utilities.Logging
{
	public interface ILogger
	{
		void Log(string message);
		void LogError(string message);
		void LogWarning(string message);
	}
}
