using System;

/// <summary>
/// Thrown by cpymngr when the device or the licence does not allow unlocking locations.
/// </summary>
public class InvalidLicenseException : Exception
{
    public InvalidLicenseException(string message) : base(message)
    {
    }
}
