using Priderel.Core.Interfaces;

namespace Priderel.Core.Result
{
	/// <summary>
	/// Success with its Content, or failure with the reason in Message. A new Result is a success until said otherwise.
	/// </summary>
	public class Result<T> : IResult
	{
		public Result()
		{
			IsSuccess = true;
		}

		public bool IsSuccess { get; set; }

		public bool IsCompromisedSuccess { get; set; }

		public string Message { get; set; }

		public T Content { get; set; }

		public static Result<T> Success()
		{
			return new Result<T>();
		}

		public static Result<T> Success(T content)
		{
			// Content may be null and still count as a success.
			return new Result<T> { Content = content };
		}

		public static Result<T> Failure(string message)
		{
			return new Result<T> { IsSuccess = false, Message = message };
		}

		/// <summary>A result stands for its success: if (result) ...</summary>
		public static implicit operator bool(Result<T> result)
		{
			// A null result converts to false, so a missing result reads as failure;
			// IsCompromisedSuccess plays no part.
			return result != null && result.IsSuccess;
		}
	}
}
