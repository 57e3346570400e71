using System;

/// <summary>
/// Raised when a connection is made.
/// </summary>
public class ConnEventArgs : EventArgs
{
}
