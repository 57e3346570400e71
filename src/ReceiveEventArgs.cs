using System;

/// <summary>
/// Raised when bytes arrived; they may hold part of a package, one, or several.
/// </summary>
public class ReceiveEventArgs : EventArgs
{
}
