// Stand-in for the host's Utility library, which is the maker's and can't be had: only the members
// that the plug-in calls.
namespace Utility
{
    public static class StringLookup
    {
        /// <summary>
        /// Plain stand-in for the host's hidden-string lookup: it decodes nothing and hands back a
        /// string made from the number, so the plug-in and its host meet on the same string.
        /// </summary>
        public static string bz(int id)
        {
            return "StringLookup." + id;
        }
    }
}

namespace Utility.Strings
{
    public static class LocalizedStrings
    {
        public const string Validator_IncorrectModelProvided = "The model provided is not of the expected feature type.";
    }
}

namespace Utility.FeatureSet
{
    /// <summary>
    /// Names of the SR bridge 0-10 V output feature, for the files that import Utility.FeatureSet.
    /// </summary>
    public static class SrBridgeZtvOutput
    {
        public const string FeatureName = "SR Bridge 0-10 V Output";
        public const string Values = "Values";
        public const string ZtvCurveSelection = "ZtvCurveSelection";
        public const string UserSpecifiedCurves = "UserSpecifiedCurves";
    }
}

/// <summary>
/// The host's feature set, read as FeatureSet.SrBridgeZtvOutput.X by files that import only
/// Utility. It stands in the global namespace because C# cannot hold a type Utility.FeatureSet
/// beside the namespace Utility.FeatureSet that the other files import (CS0101, CS0434).
/// </summary>
public static class FeatureSet
{
    public static readonly Feature SrBridgeZtvOutput = new Feature
    {
        FeatureId = "SrBridgeZtvOutput",
        ShortName = "0-10 V Output",
        Values = Utility.FeatureSet.SrBridgeZtvOutput.Values,
        ZtvCurveSelection = Utility.FeatureSet.SrBridgeZtvOutput.ZtvCurveSelection,
        UserSpecifiedCurves = Utility.FeatureSet.SrBridgeZtvOutput.UserSpecifiedCurves,
        DimLevel = "DimLevel",
        OutputVoltage = "OutputVoltage"
    };

    /// <summary>
    /// The id and item names of one feature.
    /// </summary>
    public sealed class Feature
    {
        public string FeatureId { get; init; }
        public string ShortName { get; init; }
        public string Values { get; init; }
        public string ZtvCurveSelection { get; init; }
        public string UserSpecifiedCurves { get; init; }
        public string DimLevel { get; init; }
        public string OutputVoltage { get; init; }
    }
}
