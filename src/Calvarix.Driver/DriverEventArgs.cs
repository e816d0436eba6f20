using System;

namespace Calvarix.Driver
{
    /// <summary>
    /// Arguments of the Warning event of ICalvarixDriverOperation.
    /// </summary>
    public class WarningEventArgs : EventArgs
    {
    }

    /// <summary>
    /// Arguments of the Coercion event of ICalvarixDriverOperation.
    /// </summary>
    public class CoercionEventArgs : EventArgs
    {
    }

    /// <summary>
    /// Arguments of the InterchangeCheckWarning event of ICalvarixDriverOperation.
    /// </summary>
    public class InterchangeCheckWarningEventArgs : EventArgs
    {
    }
}
