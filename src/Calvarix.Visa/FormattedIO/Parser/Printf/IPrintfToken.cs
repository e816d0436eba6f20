/*
 * Describes a parsed printf token by its token kind and .NET data type.
 */
using System;

#pragma warning disable 1591

namespace Calvarix.Visa.FormattedIO.Parser.Printf
{
    public interface IPrintfToken
    {
        PrintfTokenType TokenType { get; set; }
        Type DataType { get; set; }
    }
}
