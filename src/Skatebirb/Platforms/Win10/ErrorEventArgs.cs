/*
 * Event payload carrying an error code and message. Both are fixed at construction, since their
 * setters are private.
 */
namespace Skatebirb.Platforms.Win10
{
public class ErrorEventArgs : System.EventArgs
{
	public string ErrorCode { get; private set; }
	public string ErrorMessage { get; private set; }
	public ErrorEventArgs(string errorCode, string errorMessage)
	{
		ErrorCode = errorCode;
		ErrorMessage = errorMessage;
	}
}
}
