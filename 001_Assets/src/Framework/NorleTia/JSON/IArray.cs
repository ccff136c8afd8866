/*
 * Read access to a JSON array by index: raw value, object, array or either.
 */
using System.Collections;

namespace NorleTia {
	public interface IArray : IEnumerable {
		int Count { get; }
		object GetAt(int index);
		IObject GetObject(int index);
		IArray GetArray(int index);
		ObjectOrArray GetObjectOrArray(int index);
	}
}
