using System.Collections.Generic;
using Priderel.Interfaces.ResultInterfaces;

namespace Priderel.Core.Result
{
	/// <summary>
	/// The outcome of a game action: whether it succeeded and the messages (quality changes, challenge rolls...) it produced.
	/// Secondary messages are those about another possessor than the one acting.
	/// </summary>
	public class CoreResultInfo
	{
		private readonly List<ICoreMessage> _messages = new List<ICoreMessage>();
		private readonly List<ICoreMessage> _secondaryMessages = new List<ICoreMessage>();

		public CoreResultInfo()
		{
		}

		public CoreResultInfo(bool success)
		{
			Success = success;
		}

		public bool Success { get; set; }

		/// <summary>Succeeded, but at a price (a challenge passed only on a second chance, say)</summary>
		public bool CompromisedSuccess { get; set; }

		/// <summary>Adds the message; a null message (no change) is ignored</summary>
		public void AddMessage(ICoreMessage message)
		{
			if (message != null)
			{
				_messages.Add(message);
			}
		}

		public void AddSecondaryMessage(ICoreMessage message)
		{
			if (message != null)
			{
				_secondaryMessages.Add(message);
			}
		}

		public IEnumerable<ICoreMessage> GetMessages()
		{
			// The live list is handed out, not a copy: later messages appear in it, and adding
			// while it is being enumerated throws.
			return _messages;
		}

		public IEnumerable<ICoreMessage> GetSecondaryMessages()
		{
			return _secondaryMessages;
		}

		/// <summary>Takes on the other result's messages, keeping this result's success</summary>
		public CoreResultInfo Append(CoreResultInfo other)
		{
			// Appending a result to itself does nothing rather than doubling its messages.
			if (other != null && other != this)
			{
				_messages.AddRange(other._messages);
				_secondaryMessages.AddRange(other._secondaryMessages);
				// Compromise carries over: if either result was compromised, so is the combined
				// one. Success is never taken from the other.
				CompromisedSuccess = CompromisedSuccess || other.CompromisedSuccess;
			}

			return this;
		}
	}
}
