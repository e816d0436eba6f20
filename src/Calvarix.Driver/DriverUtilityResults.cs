namespace Calvarix.Driver
{
    /// <summary>
    /// Result of ICalvarixDriverUtility.ErrorQuery.
    /// </summary>
    public class ErrorQueryResult
    {
    }

    /// <summary>
    /// Result of ICalvarixDriverUtility.SelfTest.
    /// </summary>
    public class SelfTestResult
    {
    }
}
