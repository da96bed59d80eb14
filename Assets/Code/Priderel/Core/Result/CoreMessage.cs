using Priderel.Interfaces.PresentationInterfaces;
using Priderel.Interfaces.ResultInterfaces;

namespace Priderel.Core.Result
{
	/// <summary>
	/// The common part of the messages a result carries; each kind of message asks the formatter for its own presentation.
	/// </summary>
	public abstract class CoreMessage : ICoreMessage
	{
		public virtual string Message { get; set; }

		public virtual string ImageTooltip { get; set; }

		public virtual string Image { get; set; }

		public virtual int? RelevantQualityId { get; set; }

		public virtual string Headline { get; set; }

		public virtual string Script
		{
			get { return string.Empty; }
		}

		public virtual string RenderScript()
		{
			return Script;
		}

		/// <summary>
		/// Subclasses override this to ask the formatter for their own kind of presentation; the
		/// base asks for the generic one.
		/// </summary>
		public virtual IResultPresentation GetPresentation(IResultFormatter formatter)
		{
			return formatter.GetResult(this);
		}

		public override string ToString()
		{
			// Falls back to the type name, so this never returns null even when Message is unset.
			return Message ?? GetType().Name;
		}
	}
}
