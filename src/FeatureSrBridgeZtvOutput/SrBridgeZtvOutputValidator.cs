/*
 * Checks a ZTV output view model and marks its parameters with error status and messages; it never
 * changes values. The model must be non-null and of the concrete ZTV type, otherwise an
 * ArgumentException is thrown. The selection must be a known curve. The user-curve list must have
 * between 1 and the model's maximum entries. Only when the selection is the user-specified curve
 * must the points rise strictly.
 */
using FeatureGenerics;
using FeatureGenerics.ViewModel;
using Utility.FeatureSet;

namespace FeatureSrBridgeZtvOutput
{
    internal static class SrBridgeZtvOutputValidator
    {
        private const byte USER_SPECIFIED_CURVE = 255;

        // This function validates the feature and provides errors on any parameters that are out of range
        internal static void ValidateModel(FeatureViewModel viewModel)
        {
            if (viewModel == null)
            {
                throw new System.ArgumentException(FeatureGenericStrings.Validator_ViewModelIsNull);
            }

            SrBridgeZtvOutputViewModelData concreteViewModel = viewModel as SrBridgeZtvOutputViewModelData;
            if (concreteViewModel == null)
            {
                throw new System.ArgumentException(string.Format(FeatureGenericStrings.Validator_IncorrectModelProvided, SrBridgeZtvOutput.FeatureName));
            }
            var ztvCurves = SrBridgeZtvOutputViewModelDefaults.ZtvCurves;

            if (!ztvCurves.ContainsKey(concreteViewModel.ZtvCurveSelection.Value))
            {
                concreteViewModel.ZtvCurveSelection.Status = ParameterStatus.Error;
                concreteViewModel.ZtvCurveSelection.StatusMessage = Strings.ZtvCurveSelectionNotSupported;
            }
            // An empty list and an over-long list cannot both occur, so at most one of these two
            // checks sets the message.
            if (concreteViewModel.UserSpecifiedCurves.Parameters.Count == 0)
            {
                concreteViewModel.UserSpecifiedCurves.Status = ParameterStatus.Error;
                concreteViewModel.UserSpecifiedCurves.StatusMessage = Strings.NoUserSpecifiedCurves;
            }
            if (concreteViewModel.UserSpecifiedCurves.Parameters.Count > concreteViewModel.MaxNumberOfUserSpecifiedCurves)
            {
                concreteViewModel.UserSpecifiedCurves.Status = ParameterStatus.Error;
                concreteViewModel.UserSpecifiedCurves.StatusMessage = Strings.TooManyUserSpecifiedCurves;
            }

            // Point ordering is checked only for selection 255, so a bad user curve passes while a
            // built-in curve is selected. If ordering errors are found, their text replaces any
            // count message set above.
            if (concreteViewModel.ZtvCurveSelection.Value.Equals(USER_SPECIFIED_CURVE))
            {
                ValidateUserSpecifiedCurvePoints(concreteViewModel);
            }
        }

        internal static void CorrectModel(FeatureViewModel viewModel)
        {
            // Correction is the same as validation here: errors are flagged and no value is
            // adjusted.
            ValidateModel(viewModel);
        }

        private static void ValidateUserSpecifiedCurvePoints(SrBridgeZtvOutputViewModelData concreteViewModel)
        {
            // Starting both previous values at 0 means the first point cannot be lower. The
            // equality checks skip index 0, so a first point of (0, 0) is accepted.
            byte previousDimLevel = 0;
            byte previousOutputVoltage = 0;
            int index = 0;
            System.Text.StringBuilder parameterErrorMessages = new System.Text.StringBuilder();

            foreach (var userSpecifiedCurvePoint in concreteViewModel.UserSpecifiedCurves.Parameters)
            {
                if (userSpecifiedCurvePoint.DimLevel.Value < previousDimLevel)
                {
                    // Messages use 1-based point numbers and accumulate for all points. For
                    // example, for (10, 20), (10, 15), point 2 gets both an equal dim level
                    // message and a lower output voltage message.
                    parameterErrorMessages.Append(string.Format(Strings.DimLevelLowerThanPrevious, index + 1));
                }
                else if (userSpecifiedCurvePoint.DimLevel.Value == previousDimLevel)
                {
                    if (index != 0)
                    {
                        parameterErrorMessages.Append(string.Format(Strings.DimLevelEqualToPrevious, index + 1));
                    }
                }
                if (userSpecifiedCurvePoint.OutputVoltage.Value < previousOutputVoltage)
                {
                    parameterErrorMessages.Append(string.Format(Strings.OutputVoltageLowerThanPrevious, index + 1));
                }
                else if (userSpecifiedCurvePoint.OutputVoltage.Value == previousOutputVoltage)
                {
                    if (index != 0)
                    {
                        parameterErrorMessages.Append(string.Format(Strings.OutputVoltageEqualToPrevious, index + 1));
                    }
                }
                // Each point is compared with the one just before it, not with the highest value
                // seen so far.
                previousDimLevel = userSpecifiedCurvePoint.DimLevel.Value;
                previousOutputVoltage = userSpecifiedCurvePoint.OutputVoltage.Value;
                index++;
            }

            if (parameterErrorMessages.Length > 0)
            {
                concreteViewModel.UserSpecifiedCurves.StatusMessage = parameterErrorMessages.ToString();
                concreteViewModel.UserSpecifiedCurves.Status = ParameterStatus.Error;
            }
        }
    }
}
