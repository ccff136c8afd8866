using System.Collections.Generic;
using System.Globalization;

namespace NorleTia.Text
{
	/// <summary>
	/// Предоставляет текущую локаль
	/// </summary>
	public interface ILocaleProvider
	{
		/// <summary>
		/// Возможные локали
		/// </summary>
		IList<string> locales { get; }
		CultureInfo GetCulture(string locale);
		/// <summary>
		/// Callers in this code treat a null result as a missing locale or key.
		/// </summary>
		string GetText(string locale, string key);

		/// <summary>
		/// Ключи независимо от локали
		/// </summary>
		IList<string> keys { get; }
	}
}
