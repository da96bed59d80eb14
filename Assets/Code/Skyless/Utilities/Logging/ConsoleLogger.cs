/*
 * Forwards each ILogger level to the matching Unity console call, passing the message through
 * unchanged.
 */
namespace Skyless.Assets.Code.Skyless.Utilities.Logging
{
	public class ConsoleLogger : ILogger
	{
		public void Log(string message)
		{
			UnityEngine.Debug.Log(message);
		}

		public void LogError(string message)
		{
			UnityEngine.Debug.LogError(message);
		}

		public void LogWarning(string message)
		{
			UnityEngine.Debug.LogWarning(message);
		}
	}
}
