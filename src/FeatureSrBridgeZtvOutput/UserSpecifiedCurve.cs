/*
 * Represents one point of a user-specified curve as a composite Parameter holding two byte
 * sub-parameters: a dim level and an output voltage, each bounded by the constants below when
 * built from raw values. Every constructor ends in AddEvents, which registers both sub-parameters
 * in _parameters and subscribes to their change events. IsValid, Equals, Clip, Validate and
 * Serialize all work by walking that map, and any sub-parameter change is re-raised as a change of
 * the whole object. CompareTo sorts points by dim level, then by output voltage. Clone and Copy
 * carry both sub-parameters along with the multiply factor.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using FeatureGenerics.ViewModel;
using Utility;

namespace FeatureSrBridgeZtvOutput
{
    public class UserSpecifiedCurve : Parameter, IComparable
    {
        /// <summary>
        /// These bounds are applied only by InitializeForDefaultObject; the copy constructor keeps
        /// whatever Min and Max the cloned sub-parameters carry.
        /// </summary>
        private const byte DIMLEVEL_MIN = 1;
        private const byte DIMLEVEL_MAX = 100;
        private const byte OUTPUT_VOLTAGE_MIN = 0;
        private const byte OUTPUT_VOLTAGE_MAX = 100;
        private const double OUTPUT_VOLTAGE_MULTIPLY_FACTOR = 0.1;

        /// <summary>
        /// Only AddEvents fills this map, and every aggregate operation walks it, so a
        /// sub-parameter left out of it is ignored by validity, equality, clipping and
        /// serialization.
        /// </summary>
        private readonly Dictionary<string, Parameter> _parameters = new Dictionary<string, Parameter>();
        /// <summary>
        /// Field initializers run before any constructor body; the copy constructor then replaces
        /// both fields with clones and drops these instances.
        /// </summary>
        private readonly Parameter<byte> _dimLevel = new Parameter<byte>(FeatureSet.SrBridgeZtvOutput.DimLevel, FeatureSet.SrBridgeZtvOutput.DimLevel);
        private readonly Parameter<byte> _outputVoltage = new Parameter<byte>(FeatureSet.SrBridgeZtvOutput.OutputVoltage, FeatureSet.SrBridgeZtvOutput.OutputVoltage);

        public UserSpecifiedCurve(byte dimLevel, byte outputVoltage) : base(Strings.CurveName, "")
        {
            InitializeForDefaultObject(dimLevel, outputVoltage);
        }

        /// <summary>
        /// The clones are assigned before AddEvents runs, so the map and the event subscriptions
        /// point at this curve's own sub-parameters.
        /// </summary>
        public UserSpecifiedCurve(UserSpecifiedCurve usc) : base(usc.Name, "")
        {
            _dimLevel = (Parameter<byte>)usc.DimLevel.Clone();
            _outputVoltage = (Parameter<byte>)usc.OutputVoltage.Clone();

            OutputVoltageMultiplyFactor = usc.OutputVoltageMultiplyFactor;

            AddEvents();
        }

        internal UserSpecifiedCurve(byte dimLevel, double outputVoltage) : base(Strings.CurveName, "")
        {
            // For example, 9.8 / 0.1 gives 98.00000000000001, which Convert.ToByte rounds to 98.
            // An input above 25.55 or below -0.05 falls outside 0 to 255 and throws
            // OverflowException.
            InitializeForDefaultObject(dimLevel, Convert.ToByte(outputVoltage / OUTPUT_VOLTAGE_MULTIPLY_FACTOR));
        }

        public Parameter<byte> DimLevel
        {
            get { return _dimLevel; }
        }

        public Parameter<byte> OutputVoltage
        {
            get { return _outputVoltage; }
        }

        public double OutputVoltageMultiplyFactor { get; set; }

        public override bool IsValid
        {
            // Seeded with true and combined with the non-short-circuiting &, so every
            // sub-parameter's IsValid is read even after one returns false.
            get { return _parameters.Values.Aggregate(true, (current, parameter) => current & parameter.IsValid); }
        }

        internal Dictionary<string, Parameter> ParameterMap
        {
            get { return _parameters; }
        }

        public override string ToString()
        {
            var valueStr = string.Empty;
            // The stored bytes are written as they are, not scaled by OutputVoltageMultiplyFactor.
            valueStr += string.Format(DimLevel.Name + ": " + DimLevel.Value.ToString(CultureInfo.InvariantCulture) + Environment.NewLine);
            valueStr += string.Format(OutputVoltage.Name + ": " + OutputVoltage.Value.ToString(CultureInfo.InvariantCulture) + Environment.NewLine);

            return valueStr;
        }

        public override void Copy(Parameter other)
        {
            // Throws InvalidCastException if other is not a UserSpecifiedCurve. Values are copied
            // into the existing sub-parameters, so the subscriptions made in AddEvents stay
            // attached.
            var otherCurve = (UserSpecifiedCurve)other;

            _dimLevel.Copy(otherCurve.DimLevel);
            _outputVoltage.Copy(otherCurve.OutputVoltage);
            OutputVoltageMultiplyFactor = otherCurve.OutputVoltageMultiplyFactor;
        }

        /// <summary>
        /// Orders points by dim level, and points of the same dim level by output voltage.
        /// Example: this (50, 80) vs obj (40, 90) gives 1, while obj vs this gives -1.
        /// </summary>
        public int CompareTo(object obj)
        {
            // A null obj passes the cast and then throws NullReferenceException on the next line.
            var compareObj = (UserSpecifiedCurve)obj;
            if (compareObj.DimLevel.Value > _dimLevel.Value)
            {
                return -1;
            }
            if (compareObj.DimLevel.Value < _dimLevel.Value)
            {
                return 1;
            }
            if (compareObj.OutputVoltage.Value > _outputVoltage.Value)
            {
                return -1;
            }
            // Equal dim level and output voltage give 0; OutputVoltageMultiplyFactor takes no part
            // in the ordering.
            return compareObj.OutputVoltage.Value < _outputVoltage.Value ? 1 : 0;
        }

        public override object Clone()
        {
            return new UserSpecifiedCurve(this);
        }

        public override bool Equals(Parameter other)
        {
            var otherCurve = (other as UserSpecifiedCurve);
            if (null == otherCurve)
            {
                return false;
            }

            var isEqual = true;

            // Compares sub-parameters by their map key in the other curve;
            // OutputVoltageMultiplyFactor is not compared.
            foreach (var parameter in _parameters)
            {
                isEqual &= (parameter.Value.Equals(otherCurve.ParameterMap[parameter.Key]));
            }

            return isEqual;
        }

        public override bool Equals(object obj)
        {
            var otherCurve = (obj as UserSpecifiedCurve);
            if (null == otherCurve)
            {
                return false;
            }

            var isEqual = true;

            foreach (var parameter in _parameters)
            {
                isEqual &= (parameter.Value.Equals(otherCurve.ParameterMap[parameter.Key]));
            }

            return isEqual;
        }

        public override int GetHashCode()
        {
            // A constant meets the rule that equal curves hash equally, even though equality
            // depends on mutable values; hashed collections therefore place every curve in one
            // bucket.
            return 1;
        }

        public override void Clip()
        {
            // Sub-parameters are clipped first, so the combined _status and _message describe the
            // clipped values.
            foreach (var parameter in _parameters.Values)
            {
                parameter.Clip();
            }

            _status = ViewModelUtility.GetCombinedStatus(_parameters.Values.ToList(), ref _message);
        }

        public override void Validate()
        {
            foreach (var parameter in _parameters.Values)
            {
                parameter.Validate();
            }

            // Both sub-parameters are validated before their results are folded into this curve's
            // status and message.
            _status = ViewModelUtility.GetCombinedStatus(_parameters.Values.ToList(), ref _message);
        }

        public override SerializedFeatureItemData Serialize()
        {
            // Nests one serialized entry per sub-parameter under this curve's ReadableName.
            var dataValues = new SerializedFeatureItemData(ReadableName, string.Empty, string.Empty, null);

            foreach (var data in _parameters.Values)
            {
                dataValues.ItemValues.Add(data.Serialize());
            }

            return dataValues;
        }

        private void AddEvents()
        {
            // Dictionary.Add throws on a duplicate key, so AddEvents must run only once per
            // instance; each constructor calls it once.
            _parameters.Add(FeatureSet.SrBridgeZtvOutput.DimLevel, _dimLevel);
            _parameters.Add(FeatureSet.SrBridgeZtvOutput.OutputVoltage, _outputVoltage);

            foreach (var parameter in ParameterMap.Values)
            {
                parameter.ParameterChanged += parameter_ParameterChanged;
            }
        }

        private void InitializeForDefaultObject(byte dimLevel, byte outputVoltage)
        {
            // Bounds and values are set before AddEvents subscribes, so these assignments raise no
            // change event on this curve.
            _dimLevel.Min = DIMLEVEL_MIN;
            _dimLevel.Max = DIMLEVEL_MAX;
            _dimLevel.Value = dimLevel;

            _outputVoltage.Min = OUTPUT_VOLTAGE_MIN;
            _outputVoltage.Max = OUTPUT_VOLTAGE_MAX;
            _outputVoltage.Value = outputVoltage;

            OutputVoltageMultiplyFactor = OUTPUT_VOLTAGE_MULTIPLY_FACTOR;

            AddEvents();
        }

        private void parameter_ParameterChanged(object sender, ParameterChangedEventArgs parameterChangedEventArgs)
        {
            // Sender and arguments are dropped; listeners learn only that the whole curve changed,
            // not which field did.
            InvokeParameterChanged(ParameterChangedEventArgs.PropertyName.EntireObject);
        }
    }
}
