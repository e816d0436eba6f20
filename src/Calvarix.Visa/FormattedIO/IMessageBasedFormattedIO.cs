namespace Calvarix.Visa.FormattedIO
{
    /// <summary>Formatted I/O on a message-based session.</summary>
    public interface IMessageBasedFormattedIO
    {
    }
}
