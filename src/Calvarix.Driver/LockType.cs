/*
 * Declares the two lock kinds, AppDomain (value 0) and Machine (1).
 */
using System;

namespace Calvarix.Driver
{
    public enum LockType
    {
        AppDomain,
        Machine
	}
}
