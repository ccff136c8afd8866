/*
 * Typed get and set access to a JSON object's named fields. Getters take a default value, which is
 * null, zero or false unless given. GetObjectOrArray alone has none.
 */
namespace NorleTia {
	public interface IObject {
		string GetString(string field, string defaultValue = null);
		long GetInt64(string field, long defaultValue = 0L);
		bool GetBoolean(string field, bool defaultValue = false);
		double GetDouble(string field, double defaultValue = 0.0);
		IObject GetObject(string field, IObject defaultValue = null);
		IArray GetArray(string field, IArray defaultValue = null);
		ObjectOrArray GetObjectOrArray(string field);

		void SetString(string field, string value);
		void SetInt64(string key, long data);
		void SetBoolean(string field, bool value);
		void SetDouble(string field, double value);
		void SetObject(string field, IObject value);
		void SetArray(string field, IArray value);
	}
}
