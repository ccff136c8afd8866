/*
 * A static entry point to the server, backed by one IBackend that Init creates from a provider,
 * URL and timeout. Init must run first: InvokeAsync, the session-identifier members and the
 * SessionIdentifier getter throw until it has. Init also installs a fresh id sequence into
 * Command, so commands get increasing ids. Device-change errors go to a settable processor.
 * Received result packets can be observed through the PacketSniffer event.
 */
using System;
using UnityEngine;

using NorleTia;
using System.Runtime.CompilerServices;
using JetBrains.Annotations;
using MiniJSON;

namespace NorleTia.Network {
/// <summary>
/// Сетевая служба, которая используется для взаимодействия приложения с сервером.
/// </summary>
public class NetworkService {
	/// <summary>
	/// Для обработки ошибок
	/// </summary>
	private static IDeviceChangeErrorProcessor _deviceChangeErrorHandler;

	/// <summary>
	/// Global setting shared by all callers. Leaving it null makes ProcessDeviceChange report an
	/// error instead of handling the change.
	/// </summary>
	public static IDeviceChangeErrorProcessor deviceChangeErrorHandler {
		get { return _deviceChangeErrorHandler; }

		set { _deviceChangeErrorHandler = value; }
	}

	/// <summary>
	/// With no handler, an Error result with ERR_NO_PARAM goes to onError and true is returned.
	/// Otherwise the handler's own result and return value decide.
	/// </summary>
	internal static bool ProcessDeviceChange(BackEndResult result, Action<BackEndResult> onError) {
		if (deviceChangeErrorHandler == null) {
			onError.Fire(
				new BackEndResult(
					CommandStatus.Error,
					CommandCode.ERR_NO_PARAM,
					"Device change handler not set."
				));
			return true;
		}
		return deviceChangeErrorHandler.Process(result, onError);
	}

	/// <summary>
	/// Установить провайдер бэкэнда, адрес сервера и таймаут.
	///
	/// Повторная инициализация разрешена только при allowReinit.
	/// </summary>
	public static void Init(IBackendProvider provider, string url, int timeout = 15000, bool allowReinit = false) {
		if (provider == null) {
			throw new ArgumentNullException("provider");
		}
		// A second Init throws unless allowReinit is set; with it, the old backend is replaced,
		// along with its session identifier.
		if (_backend != null && !allowReinit) {
			throw new System.InvalidOperationException("Already initialized.");
		}
		
		_backend = provider.Create(url, timeout);
		// Each Init installs a new IdSequence, but its counter is static. Ids therefore keep
		// rising across re-initialisation instead of restarting at 1.
		Command.SetupIdGenerator(new IdSequence());
	}

	private static IBackend _backend = null;

	private class IdSequence : ISequentalIdGenerator {
		private static long _nextId = 0;

		/// <summary>
		/// Pre-increment, so the first id handed out is 1, then 2, and so on.
		/// </summary>
		public long GetNextId() {
			return ++_nextId;
		}
	}

	/// <summary>
	/// Отправить список комманд асинхронно.
	///
	/// Формат возвращаемого результата описан в BackEndResult.
	/// </summary>
	public static IBackendAsyncResult InvokeAsync(
		CommandsPack commands, 
		Action<BackEndResult> onResult, 
		bool commandTypeAsync
	) {
		if (_backend == null) throw new System.InvalidOperationException("Call Init first");
		return _backend.InvokeAsync(commands, onResult, commandTypeAsync);
	}

	public static void SetupSessionIdentifier(string sid) {
		if (_backend == null) throw new System.InvalidOperationException("Call Init first");
		_backend.SessionIdentifier = sid;
	}

	/// <summary>
	/// Unlike the session methods, this one silently does nothing before Init rather than throwing.
	/// </summary>
	public static void SetupUserIdentifier(string uid)
	{
		if (_backend != null)
			_backend.UserIdentifier = uid;

	}

	public static void ResetSessionIdentifier() {
		if (_backend == null) throw new System.InvalidOperationException("Call Init first");
		_backend.SessionIdentifier = null;
	}

	public static string SessionIdentifier
	{
		get
		{
			if (_backend == null) throw new System.InvalidOperationException("Call Init first");
			return _backend.SessionIdentifier;
		}
	}

	/// <summary>
	/// False before Init, and also when the session id is null or empty; after
	/// ResetSessionIdentifier it is false again.
	/// </summary>
	public static bool IsSessionIntialized
	{
		get
		{
			if (_backend == null)
				return false;
			return !string.IsNullOrEmpty(_backend.SessionIdentifier);
		}
	}

	public static bool IsInitialized { get { return _backend != null; } }

	public static bool isServerMaintenance = false;

	/// <summary>
	/// Event.
	/// Usage: For debugger while developing
	/// </summary>
	public static event Action<CommandsResult> PacketSniffer;

	/// <summary>
	/// Passes each received result pack to every PacketSniffer subscriber.
	/// </summary>
	internal static void OnPacket(CommandsResult commandsResult) {
		PacketSniffer.Fire(commandsResult);
	}

} // class NetworkService
} // namespace
