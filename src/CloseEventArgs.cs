using System;

/// <summary>
/// Raised when the connection is closed, by Close or by the server.
/// </summary>
public class CloseEventArgs : EventArgs
{
}
