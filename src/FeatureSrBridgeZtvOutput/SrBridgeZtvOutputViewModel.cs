using System;
using System.Linq;
using System.Collections.Generic;
using FeatureGenerics.ViewModel;
using FeatureGenerics.Validator;
using Utility.FeatureSet;

namespace FeatureSrBridgeZtvOutput
{
    /// <summary>
    /// Pauses event subscriptions during Copy so the bulk update does not fire handlers for each
    /// parameter, then sends one change notification.
    /// </summary>
    public sealed class SrBridgeZtvOutputViewModel : SrBridgeZtvOutputViewModelData
    {
        public SrBridgeZtvOutputViewModel(string featureId, string readableName, Int32 featureVersion = 1, Int32? featureIdExtension = null)
            : base(featureId, readableName, featureVersion, featureIdExtension)
        {
        }

        public override void Copy(FeatureViewModel model)
        {
            UnsubscribeEvents();
            base.Copy(model);
            SubscribeEvents();
            InvokeViewModelChanged(false);
        }
    }

    public class SrBridgeZtvOutputViewModelData : FeatureViewModel
    {
        private const byte USER_SPECIFIED_CURVE = 255;
        /// <summary>
        /// Upper limit on the number of user curve points; the validator flags any count above it.
        /// </summary>
        private const int MAX_NR_OF_USER_SPECIFIED_CURVES = 19;

        public SrBridgeZtvOutputViewModelData(string featureId, string readableName, Int32 featureVersion = 1, Int32? featureIdExtension = null)
            : base(featureId, readableName, featureVersion, featureIdExtension)
        {
            InitializeParameterDictionary();
            // Set default values to the parameters
            SetParameterDefaultValues();
            // This function is used to validate the feature and provide errors on any parameters that is out of range
            ValidateModelDelegate = SrBridgeZtvOutputValidator.ValidateModel;
            // This function is used to correct any values outside the range or that would cause an error
            CorrectModelDelegate = SrBridgeZtvOutputValidator.CorrectModel;
        }

        /// <summary>
        /// Copy constructor. It skips the defaults, because base.Copy overwrites all parameter
        /// values.
        /// </summary>
        public SrBridgeZtvOutputViewModelData(SrBridgeZtvOutputViewModelData model)
            : base(model.FeatureId, model.ReadableName, model.FeatureVersion, model.FeatureIdExtension)
        {
            // This function is used to validate the feature and provide errors on any parameters that is out of range
            ValidateModelDelegate = SrBridgeZtvOutputValidator.ValidateModel;
            // This function is used to correct any values outside the range or that would cause an error
            CorrectModelDelegate = SrBridgeZtvOutputValidator.CorrectModel;
            // Initialize the parameter dictionary
            InitializeParameterDictionary();
            // Copy the values from the old view model
            base.Copy(model);
        }
        
        // Strongly typed property to make it easier to use in other places
        public Parameter<byte> ZtvCurveSelection
        {
            get
            {
                return (Parameter<byte>)Parameters[SrBridgeZtvOutput.ZtvCurveSelection];
            }
        }

        public int MaxNumberOfUserSpecifiedCurves
        {
            get
            {
                return MAX_NR_OF_USER_SPECIFIED_CURVES;
            }
        }

        public ContainerParameter<UserSpecifiedCurve> UserSpecifiedCurves
        {
            get
            {
                return (ContainerParameter<UserSpecifiedCurve>)Parameters[SrBridgeZtvOutput.UserSpecifiedCurves];
            }
        }

        public override Object Clone()
        {
            return new SrBridgeZtvOutputViewModelData(this);
        }

        /// <summary>
        /// Only the exact feature type is accepted, because the base copy relies on matching
        /// parameter keys.
        /// </summary>
        public override void Copy(FeatureViewModel model)
        {
            SrBridgeZtvOutputViewModelData concreteModelToCopy = model as SrBridgeZtvOutputViewModelData;
            if (concreteModelToCopy == null)
            {
                throw new System.ArgumentException(Utility.Strings.LocalizedStrings.Validator_IncorrectModelProvided);
            }
            // Copy the values from the old view model
            base.Copy(model);
            // Notify that the view need to be updated manually
            InvokeViewModelChanged(false);
        }

        public override bool EqualsViewModelFromDevice(FeatureViewModel other, bool compareEnable, bool compareConfiguration)
        {
            var concreteModelToCompare = other as SrBridgeZtvOutputViewModelData;
            if (concreteModelToCompare == null)
            {
                throw new System.ArgumentException(Utility.Strings.LocalizedStrings.Validator_IncorrectModelProvided);
            }

            bool returnValue = false;
            // Unless the user curve is selected, the stored points do not matter, so they are left
            // out of the device comparison. Enable state, version and the other parameters are
            // still compared.
            if (!ZtvCurveSelection.Value.Equals(USER_SPECIFIED_CURVE))
            {
                returnValue = HasEnabled == concreteModelToCompare.HasEnabled;
                // The version must always match; enable state and configuration are compared only
                // when their flags ask for it.
                returnValue &= FeatureVersion == concreteModelToCompare.FeatureVersion;
                returnValue &= compareEnable ? FeatureEnabled == concreteModelToCompare.FeatureEnabled : true;
                returnValue &= compareConfiguration ? ParametersAreEqualExcept(new List<string> {
                    SrBridgeZtvOutput.UserSpecifiedCurves }, concreteModelToCompare) : true;
            }
            else
            {
                // With the user curve selected, every parameter, the points included, must match
                // the device.
                returnValue = EqualsWithParams(concreteModelToCompare, compareEnable, compareConfiguration);
            }
            return returnValue;
        }

        public sealed override void InitializeParameterDictionary()
        {
            // Replaces the whole dictionary, so any previous parameter values are discarded; the
            // constructors then fill them in with defaults or a copy.
            Parameters = new Dictionary<string, Parameter>()
            {
                { SrBridgeZtvOutput.ZtvCurveSelection, new Parameter<byte>(SrBridgeZtvOutput.ZtvCurveSelection, Strings.ZtvCurveSelectionName) },
                { SrBridgeZtvOutput.UserSpecifiedCurves, new ContainerParameter<UserSpecifiedCurve>(SrBridgeZtvOutput.UserSpecifiedCurves, "") }
            };
        }

        private void SetParameterDefaultValues()
        {
            HasEnabled = false;

            ZtvCurveSelection.Min = SrBridgeZtvOutputViewModelDefaults.ZtvCurves.Keys.Min();
            ZtvCurveSelection.Max = SrBridgeZtvOutputViewModelDefaults.ZtvCurves.Keys.Max();
            ZtvCurveSelection.Value = SrBridgeZtvOutputViewModelDefaults.ZtvCurves.Keys.First();

            // The default user curve points are loaded so the container is never empty at first.
            // An empty container is flagged as an error.
            foreach (var userSpecifiedCurve in SrBridgeZtvOutputViewModelDefaults.DefaultUserSelectedCurve)
            {
                UserSpecifiedCurves.Parameters.Add(new UserSpecifiedCurve(userSpecifiedCurve.Item1, userSpecifiedCurve.Item2));
            }
        }
    }
}
