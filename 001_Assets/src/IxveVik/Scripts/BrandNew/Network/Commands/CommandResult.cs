/*
 * Wraps a JSON array of per-command result dictionaries; GetResultById returns the first entry
 * whose "id" equals the given value, wrapped as a CommandResult, or null.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using NorleTia.JSON;

namespace NorleTia.Network
{

public class CommandsResult : JsonArray {
	private const string FIELD_ID = "id";

	public CommandsResult(IList data) :
		base(data) {
	}

	public CommandResult GetResultById(long id) {
		foreach (IDictionary dict in this) {
			if (dict.Contains(FIELD_ID) && ((long)dict [FIELD_ID]) == id) {
				return new CommandResult(dict);
			}
		}
		return null;
	}
}

}
