/// <summary>
/// The server's answer to every method: "OK" or an error key the client localises, and the data as JSON text.
/// </summary>
public class RequestResult
{
	public string ErrorKey;

	public string Data;
}
