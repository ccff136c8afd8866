using System;
using System.Collections;
using System.Collections.Generic;
using NorleTia;
using NorleTia.JSON;

namespace NorleTia.Network
{

/// <summary>
///    Этот класс представляет собой пакет из команд, которые отпаравляются на сервер.
///    Сами команды строятся как подклассы клаccа Command.
///  </summary>
public class CommandsPack : JsonArray {
	public
	CommandsPack() :
	base() {
	}

	public
	CommandsPack(IList data) :
	base(data) {
	}

	public
	CommandsPack(Command a) {
		Add(a);
	}

	public
	CommandsPack(Command a, Command b) {
		Add(a, b);
	}

	public
	CommandsPack(params Command[] a) {
		Add(a);
	}

	/// <summary>
	/// Добавить новую команду. Добавлять разрешено только классу Command.
	/// </summary>
	public new int Add(object value) {
		// Anything that is not a Command is rejected with ArgumentException before it reaches the
		// array.
		if (!(value is Command)) {
			throw new ArgumentException("Try add not a command in the commands pack.");
		}
		return base.Add(value);
	}

	public void Add(Command a) {
		base.Add(a);
	}

	public void Add(Command a, Command b) {
		Add(a);
		Add(b);
	}

	public void Add(Command a, Command b, Command c) {
		Add(a);
		Add(b);
		Add(c);
	}

	public void Add(Command a, Command b, Command c, Command d) {
		Add(a);
		Add(b);
		Add(c);
		Add(d);
	}

	public void Add(params Command[] arr) {
		foreach (Command a in arr) {
			Add(a);
		}
	}

	/// <summary>
	/// Accepts startIndex == Count only when count is 0. With Count 5, (3, 2) passes and (3, 3)
	/// throws.
	/// </summary>
	void check_range(int startIndex, int count) {
		if (startIndex < 0) {
			throw new ArgumentOutOfRangeException("startIndex", startIndex.ToString());
		}

		if (startIndex > Count) {
			throw new ArgumentOutOfRangeException("startIndex", startIndex.ToString() + " > " + Count);
		}

		if (startIndex + count > Count) {
			throw new ArgumentOutOfRangeException("count", "startIndex + count = " + startIndex.ToString() + " > " + Count);
		}
	}

	/// <summary>
	/// Возвращает диапозон команд из данного пака, но не удаляет их. Удаление необходимо проводить через RemoveRange
	/// </summary>
	public CommandsPack Range(int startIndex, int count) {
		check_range(startIndex, count);

		// The result holds the same elements in the same order. This pack is left unchanged.
		List<object> list = new List<object>(count);
		for (int i = startIndex + count, j = startIndex; j < i; j++) {
			list.Add(this[j]);
		}

		return new CommandsPack(list);
	}

	/// <summary>
	/// Удаляет диапозон команд из данного пака.
	/// </summary>
	public void RemoveRange(int startIndex, int count) {
		check_range(startIndex, count);

		// Each RemoveAt shifts the later items down, so the next one to remove is always at
		// startIndex.
		for (int i = 0; i < count; i++) {
			RemoveAt(startIndex);
		}
	}

	/// <summary>
	/// Сохраняет пак в файл на диск (/sdcard на андроиде)
	/// </summary>
	public void Save(string file)
	{
		// A null or empty path throws. A failure while writing is only logged, so the caller is
		// not told that nothing was saved.
		if (file.IsNullOrEmpty()) {
			throw new ArgumentNullException("file");
		}

		try {
			System.IO.File.WriteAllText(file, ToString());
		} catch (Exception e) {
			Log.WriteException(e);
		}

		return;
	}

	/// <summary>
	/// Загружает пак из файла
	/// </summary>
	public static CommandsPack Load(string file) {
		// A missing file, JSON that parses to null, and any read or parse error all give an empty
		// pack, never null.
		if (file.IsNullOrEmpty()) {
			throw new ArgumentNullException("file");
		}

		if (!System.IO.File.Exists(file)) {
			return new CommandsPack();
		}

		try {
			string json = System.IO.File.ReadAllText(file);
			var result = MiniJSON.Json.Deserialize(json);

			if (result != null) {
				return new CommandsPack((IList)result);
			}
		} catch (Exception e) {
			Log.WriteException(e);
		}
		return new CommandsPack();
	}
}
}
