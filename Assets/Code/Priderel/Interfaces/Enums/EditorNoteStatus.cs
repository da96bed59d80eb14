using System.ComponentModel;

namespace Priderel.Interfaces.Enums
{
	/// <summary>
	/// The Description text, not the colour name, carries the label: Red is "Urgent change" and
	/// Green is "Minor change". Open is 0, so unset notes read as Open.
	/// </summary>
	public enum EditorNoteStatus
	{
        /// <summary>
        /// No colour
        /// </summary>
        [Description(@"Open")]
        Open    = 0,
        
        /// <summary>
        /// Red
        /// </summary>
        [Description(@"Urgent change")]
        Red     = 1,
        
        /// <summary>
        /// Some amber of some sort
        /// </summary>
        [Description(@"Significant change")]
        Orange  = 2,
        
        /// <summary>
        /// Green or amber or whatever
        /// </summary>
        [Description(@"Minor change")]
        Green   = 3,

        /// <summary>
        /// Black
        /// </summary>
        [Description(@"Closed")]
        Closed  = 4
	}
}
