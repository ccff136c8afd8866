/*
 * Holds the immutable pair that identifies a solver request, the request token and the game id.
 * Both must be non-empty, or the constructor throws ArgumentException naming the failing
 * parameter.
 */
using System;
using JetBrains.Annotations;

namespace M3.AI.API {
	public sealed class Token {
		public Token([NotNull] string token, [NotNull] string gameId) {
			if (string.IsNullOrEmpty(token)) {
				throw new ArgumentException("Value cannot be null or empty.", "token");
			}
			if (string.IsNullOrEmpty(gameId)) {
				throw new ArgumentException("Value cannot be null or empty.", "gameId");
			}

			this.token = token;
			this.gameId = gameId;
		}

		public string token { get; private set; }
		public string gameId { get; private set; }
	}
}
