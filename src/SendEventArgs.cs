using System;

/// <summary>
/// Raised after a package was sent.
/// </summary>
public class SendEventArgs : EventArgs
{
}
