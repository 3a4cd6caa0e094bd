/*
 * Enumerations of progression status, resource flow direction, error severity and gender, each
 * starting with Undefined at 0 before its named values.
 */
using UnityEngine;

namespace GameAnalyticsSDK
{
    public enum GAProgressionStatus
    {
        Undefined = 0,

        Start,

        Complete,

        Fail
    }

    public enum GAResourceFlowType
    {
        Undefined = 0,

        Source,

        Sink
    }

    public enum GAErrorSeverity
    {
        Undefined = 0,

        Debug,

        Info,

        Warning,

        Error,

        Critical
    }

    public enum GAGender
    {
        Undefined = 0,

        male,

        female
    }
}
