namespace Calvarix.Visa
{
    /// <summary>Specifies the state of a control line.</summary>
    public enum LineState
    {
    }
}
