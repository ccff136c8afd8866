/*
 * Read-only view of one command warning held as a JSON object, exposing its numeric code and its
 * message text.
 */
using NorleTia.JSON;

namespace NorleTia.Network {

/// <summary>
/// ПРедупреждение о выполнении команды
/// </summary>
public class CommandWarning : JsonObject
{
	private const string FIELD_CODE = "code";
	private const string FIELD_MESSAGE = "message";

	public CommandWarning(System.Collections.IDictionary data) :
		base(data) {
	}

	/// <summary>
	/// The value is unboxed straight to long, so any other stored type makes the cast throw.
	/// </summary>
	public long code { get { return (long)this[FIELD_CODE]; } }
	public string message { get { return (string)this[FIELD_MESSAGE]; } }
}
}
