using Priderel.Core.Interfaces;

namespace Priderel.Core.Result
{
	/// <summary>
	/// Success, or failure with the reason in Message.
	/// </summary>
	public class Result : IResult
	{
		/// <summary>
		/// A new Result is a success until Failure or IsSuccess says otherwise.
		/// </summary>
		public Result()
		{
			IsSuccess = true;
		}

		public bool IsSuccess { get; set; }

		public string Message { get; set; }

		public static Result Success()
		{
			return new Result();
		}

		public static Result Failure(string message)
		{
			return new Result { IsSuccess = false, Message = message };
		}
	}
}
