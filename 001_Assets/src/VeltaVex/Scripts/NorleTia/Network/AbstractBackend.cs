/*
 * Base for backends that send a CommandsPack. It stores session and user identifiers, and
 * BuildAddress adds query parameters to a base address: an optional stats flag, the user id, and
 * the command names joined by commas. Subclasses implement InvokeAsync and can use BuildAddress to
 * form the request URI.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace NorleTia.Network
{
	public abstract class AbstractBackend : IBackend
	{
		public abstract IBackendAsyncResult InvokeAsync(CommandsPack commands, Action<BackEndResult> onResult, bool commandTypeAsync);

		public string SessionIdentifier { get; set; }

		public string UserIdentifier { get; set; }

		private const int MAX_COMMAND_NAME = 128;

		private static string GetCommandNames(CommandsPack commands)
		{
			var builder = new StringBuilder();
			for (int i = 0; i < commands.Count; i++)
			{
				// Entries that aren't a Command, or whose name is empty, are skipped, so two named
				// commands give "A,B".
				var command = commands[i] as Command;
				if (command == null) continue;
				var typeName = command.Name;
				if (typeName.IsNullOrEmpty()) continue;
				if (builder.Length != 0) builder.Append(",");
				builder.Append(typeName);
			}
			if (builder.Length == 0) return null;
			return builder.ToString();
		}

		protected Uri BuildAddress(Uri address, CommandsPack commands, bool commandTypeAsync)
		{
			var parameters = new List<KeyValuePair<string, string>>(4);
			if (commandTypeAsync) parameters.Add(new KeyValuePair<string, string>("stats", "on"));
			if (UserIdentifier != null) parameters.Add(new KeyValuePair<string, string>("uid", UserIdentifier));
			var commandNames = GetCommandNames(commands);
			if (!commandNames.IsNullOrEmpty())
			{
				// The joined names are cut to 128 characters, which can split a name partway; a
				// 140-character list keeps only its first 128.
				if (commandNames.Length > MAX_COMMAND_NAME)
					commandNames = commandNames.Substring(0, MAX_COMMAND_NAME);
				parameters.Add(new KeyValuePair<string, string>("cmd", commandNames));
			}
			if (parameters.Count > 0)
			{
				// Setting Query on UriBuilder replaces any query the base address already had.
				var builder = new UriBuilder(address)
				{
					Query = UriQueryBuilder.BuildUriQuery(parameters, '=', '&')
				};
				address = builder.Uri;
			}
			return address;
		}
	}
}
