namespace Calvarix.Visa
{
    /// <summary>Specifies a remote/local (REN) control mode.</summary>
    public enum RemoteLocalMode
    {
    }
}
