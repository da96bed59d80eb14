/*
 * Holds a tooltip's message, inner text, script and CSS class. The constructors fill the first
 * one, two or three of these. ToString gives the message in parentheses on a new line.
 */
namespace Priderel.Core.Help
{
  public class HelpTooltip
  {
    private string _message, _inner, _script, _cssClass;

    public HelpTooltip(string message)
    {
      Message = message;
      // The one-argument constructor gives the inner text "[?]". The two-argument one leaves
      // Script null, and no constructor sets Css_class.
      Inner = "[?]";
    }

    public HelpTooltip(string message, string inner)
    {
      Message = message;
      Inner = inner;
    }
    
    public HelpTooltip(string message, string inner, string script)
    {
      Message = message;
      Inner = inner;
      Script = script;
    }

    public string Script
    {
      get { return _script; }
      set { _script = value; }
    }

    public string Inner
    {
      get { return _inner; }
      set { _inner = value; }
    }

    public string Message
    {
		get { return _message; }
		set { _message = value; }
	}

    public string Css_class
    {
		get { return _cssClass; }
		set { _cssClass = value; }
	}

	public override string ToString() {
		return "\n(" + Message + ")";	
	}
  }
}
