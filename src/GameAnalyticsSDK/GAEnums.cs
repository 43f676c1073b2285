/*
 * Analytics enumerations: error severity levels, resource flow direction, player gender, and
 * progression status (start, complete or fail).
 */
namespace GameAnalyticsSDK
{
    public enum GAErrorSeverity
    {
        Undefined, Debug, Info, Warning, Error, Critical
    }

    public enum GAResourceFlowType
    {
        Undefined, Source, Sink
    }

    public enum GAGender
    {
        Undefined, male, female
    }

#region progression enums

    public enum GAProgressionStatus
    {
        Undefined, Start, Complete , Fail
    }

#endregion
}
