using System;

/// <summary>
/// The TCP client used by SpNetManager.
/// </summary>
public interface INet
{
	/// <summary>
	/// Drops any earlier connection and clears what was received, without raising events.
	/// </summary>
	void Init();

	void Connect(string ipaddress, int port);

	/// <summary>
	/// Raises the events that are waiting, then returns the next received package, or null.
	/// </summary>
	NetPackage Loop();

	/// <summary>
	/// Sends one whole framed package (see NetPackage.ToBytes).
	/// </summary>
	void Send(byte[] buffer);

	void Close();

	bool Connected { get; }
}
