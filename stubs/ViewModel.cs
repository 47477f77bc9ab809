// Stand-in for the host's view-model framework (FeatureGenerics.ViewModel), which is the maker's and
// can't be had: only the members that the plug-in calls.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Globalization;
using System.Linq;
using FeatureGenerics.Validator;

namespace FeatureGenerics.Validator
{
    /// <summary>
    /// A feature's check of its whole model, which flags the parameters in error.
    /// </summary>
    public delegate void ModelDelegate(ViewModel.FeatureViewModel viewModel);
}

namespace FeatureGenerics.ViewModel
{
    public enum ParameterStatus
    {
        Ok,
        Error
    }

    public class ParameterChangedEventArgs : EventArgs
    {
        public enum PropertyName
        {
            Value,
            EntireObject
        }

        public ParameterChangedEventArgs(PropertyName property)
        {
            Property = property;
        }

        public PropertyName Property { get; }
    }

    public class SerializedFeatureItemData
    {
        public SerializedFeatureItemData(string name, string value, string unit, List<SerializedFeatureItemData> itemValues)
        {
            Name = name;
            Value = value;
            Unit = unit;
            ItemValues = itemValues ?? new List<SerializedFeatureItemData>();
        }

        public string Name { get; }

        public string Value { get; }

        public string Unit { get; }

        public List<SerializedFeatureItemData> ItemValues { get; }
    }

    public static class ViewModelUtility
    {
        /// <summary>
        /// Error when any parameter is in error; the message joins theirs.
        /// </summary>
        public static ParameterStatus GetCombinedStatus(List<Parameter> parameters, ref string message)
        {
            List<Parameter> errors = parameters.Where(parameter => parameter.Status == ParameterStatus.Error).ToList();
            message = string.Join(" ", errors.Select(parameter => parameter.StatusMessage));
            return errors.Count > 0 ? ParameterStatus.Error : ParameterStatus.Ok;
        }
    }

    /// <summary>
    /// One value of a feature, with the status its last check gave it.
    /// </summary>
    public abstract class Parameter
    {
        protected ParameterStatus _status;
        protected string _message = string.Empty;

        protected Parameter(string name, string readableName)
        {
            Name = name;
            ReadableName = readableName;
        }

        public event EventHandler<ParameterChangedEventArgs> ParameterChanged;

        public string Name { get; }

        public string ReadableName { get; }

        public ParameterStatus Status
        {
            get { return _status; }
            set { _status = value; }
        }

        public string StatusMessage
        {
            get { return _message; }
            set { _message = value; }
        }

        public virtual bool IsValid
        {
            get { return _status != ParameterStatus.Error; }
        }

        public abstract void Copy(Parameter other);

        public abstract object Clone();

        public abstract bool Equals(Parameter other);

        public abstract void Clip();

        public abstract void Validate();

        public virtual SerializedFeatureItemData Serialize()
        {
            return new SerializedFeatureItemData(ReadableName, string.Empty, string.Empty, null);
        }

        protected void InvokeParameterChanged(ParameterChangedEventArgs.PropertyName property)
        {
            ParameterChanged?.Invoke(this, new ParameterChangedEventArgs(property));
        }
    }

    /// <summary>
    /// A value with the range it must lie in.
    /// </summary>
    public class Parameter<T> : Parameter where T : IComparable<T>
    {
        private T _value;

        public Parameter(string name, string readableName) : base(name, readableName)
        {
        }

        public T Min { get; set; }

        public T Max { get; set; }

        public T Value
        {
            get { return _value; }
            set
            {
                if (!EqualityComparer<T>.Default.Equals(_value, value))
                {
                    _value = value;
                    InvokeParameterChanged(ParameterChangedEventArgs.PropertyName.Value);
                }
            }
        }

        public override void Copy(Parameter other)
        {
            Parameter<T> source = (Parameter<T>)other;
            Min = source.Min;
            Max = source.Max;
            Value = source.Value;
        }

        public override object Clone()
        {
            Parameter<T> clone = new Parameter<T>(Name, ReadableName);
            clone.Copy(this);
            return clone;
        }

        public override bool Equals(Parameter other)
        {
            Parameter<T> source = other as Parameter<T>;
            return source != null && EqualityComparer<T>.Default.Equals(_value, source.Value);
        }

        public override void Clip()
        {
            if (_value.CompareTo(Min) < 0)
            {
                Value = Min;
            }
            else if (_value.CompareTo(Max) > 0)
            {
                Value = Max;
            }
            Validate();
        }

        public override void Validate()
        {
            bool inRange = _value.CompareTo(Min) >= 0 && _value.CompareTo(Max) <= 0;
            _status = inRange ? ParameterStatus.Ok : ParameterStatus.Error;
            _message = inRange ? string.Empty : string.Format(FeatureGenericStrings.Parameter_OutOfRange, ReadableName, Min, Max);
        }

        public override SerializedFeatureItemData Serialize()
        {
            return new SerializedFeatureItemData(ReadableName, Convert.ToString(_value, CultureInfo.InvariantCulture), string.Empty, null);
        }
    }

    /// <summary>
    /// A list of parameters; a change to the list or to one of its parameters is a change of it.
    /// </summary>
    public class ContainerParameter<T> : Parameter where T : Parameter
    {
        public ContainerParameter(string name, string readableName) : base(name, readableName)
        {
            Parameters.CollectionChanged += Parameters_CollectionChanged;
        }

        public ObservableCollection<T> Parameters { get; } = new ObservableCollection<T>();

        public override void Copy(Parameter other)
        {
            Parameters.Clear();
            foreach (T parameter in ((ContainerParameter<T>)other).Parameters)
            {
                Parameters.Add((T)parameter.Clone());
            }
        }

        public override object Clone()
        {
            ContainerParameter<T> clone = new ContainerParameter<T>(Name, ReadableName);
            clone.Copy(this);
            return clone;
        }

        public override bool Equals(Parameter other)
        {
            ContainerParameter<T> source = other as ContainerParameter<T>;
            return source != null && Parameters.Count == source.Parameters.Count
                && Parameters.Zip(source.Parameters, (mine, theirs) => mine.Equals(theirs)).All(equal => equal);
        }

        public override void Clip()
        {
            foreach (T parameter in Parameters)
            {
                parameter.Clip();
            }
            _status = ViewModelUtility.GetCombinedStatus(Parameters.ToList<Parameter>(), ref _message);
        }

        public override void Validate()
        {
            foreach (T parameter in Parameters)
            {
                parameter.Validate();
            }
            _status = ViewModelUtility.GetCombinedStatus(Parameters.ToList<Parameter>(), ref _message);
        }

        private void Parameters_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            foreach (T parameter in e.NewItems ?? new List<T>())
            {
                parameter.ParameterChanged += Element_ParameterChanged;
            }
            InvokeParameterChanged(ParameterChangedEventArgs.PropertyName.EntireObject);
        }

        private void Element_ParameterChanged(object sender, ParameterChangedEventArgs e)
        {
            // A parameter that has left the list no longer changes it.
            if (Parameters.Contains((T)sender))
            {
                InvokeParameterChanged(ParameterChangedEventArgs.PropertyName.EntireObject);
            }
        }
    }

    /// <summary>
    /// A feature's configuration: its parameters by key, the checks the feature sets, and the change
    /// event the host listens to.
    /// </summary>
    public abstract class FeatureViewModel
    {
        private Dictionary<string, Parameter> _parameters;
        private bool _eventsSuspended;

        protected FeatureViewModel(string featureId, string readableName, int featureVersion, int? featureIdExtension)
        {
            FeatureId = featureId;
            ReadableName = readableName;
            FeatureVersion = featureVersion;
            FeatureIdExtension = featureIdExtension;
        }

        /// <summary>
        /// Raised on a change of the model; true when a parameter was edited.
        /// </summary>
        public event EventHandler<bool> ViewModelChanged;

        public string FeatureId { get; }

        public string ReadableName { get; }

        public int FeatureVersion { get; }

        public int? FeatureIdExtension { get; }

        public bool HasEnabled { get; set; }

        public bool FeatureEnabled { get; set; }

        public ModelDelegate ValidateModelDelegate { get; set; }

        public ModelDelegate CorrectModelDelegate { get; set; }

        /// <summary>
        /// Setting the dictionary hooks the model to its parameters' change events.
        /// </summary>
        public Dictionary<string, Parameter> Parameters
        {
            get { return _parameters; }
            protected set
            {
                UnsubscribeEvents();
                _parameters = value;
                SubscribeEvents();
            }
        }

        public bool IsValid
        {
            get { return _parameters.Values.All(parameter => parameter.IsValid); }
        }

        /// <summary>
        /// Each parameter checks itself first, so an error that was fixed clears; then the feature's
        /// own check runs.
        /// </summary>
        public void Validate()
        {
            foreach (Parameter parameter in _parameters.Values)
            {
                parameter.Validate();
            }
            ValidateModelDelegate?.Invoke(this);
        }

        /// <summary>
        /// Each parameter is brought into its range first; then the feature's own correction runs.
        /// </summary>
        public void Correct()
        {
            foreach (Parameter parameter in _parameters.Values)
            {
                parameter.Clip();
            }
            CorrectModelDelegate?.Invoke(this);
        }

        public abstract object Clone();

        public abstract bool EqualsViewModelFromDevice(FeatureViewModel other, bool compareEnable, bool compareConfiguration);

        public abstract void InitializeParameterDictionary();

        public virtual void Copy(FeatureViewModel model)
        {
            HasEnabled = model.HasEnabled;
            FeatureEnabled = model.FeatureEnabled;
            foreach (KeyValuePair<string, Parameter> parameter in _parameters)
            {
                parameter.Value.Copy(model.Parameters[parameter.Key]);
            }
        }

        public bool ParametersAreEqualExcept(List<string> exceptKeys, FeatureViewModel other)
        {
            return _parameters.Where(parameter => !exceptKeys.Contains(parameter.Key))
                .All(parameter => parameter.Value.Equals(other.Parameters[parameter.Key]));
        }

        public bool EqualsWithParams(FeatureViewModel other, bool compareEnable, bool compareConfiguration)
        {
            return HasEnabled == other.HasEnabled
                && FeatureVersion == other.FeatureVersion
                && (!compareEnable || FeatureEnabled == other.FeatureEnabled)
                && (!compareConfiguration || ParametersAreEqualExcept(new List<string>(), other));
        }

        public void SuspendEvents()
        {
            _eventsSuspended = true;
        }

        public void ResumeEvents()
        {
            _eventsSuspended = false;
        }

        public void SubscribeEvents()
        {
            foreach (Parameter parameter in _parameters.Values)
            {
                parameter.ParameterChanged += Parameter_ParameterChanged;
            }
        }

        public void UnsubscribeEvents()
        {
            foreach (Parameter parameter in _parameters?.Values ?? Enumerable.Empty<Parameter>())
            {
                parameter.ParameterChanged -= Parameter_ParameterChanged;
            }
        }

        public void InvokeViewModelChanged(bool parameterEdited)
        {
            if (!_eventsSuspended)
            {
                ViewModelChanged?.Invoke(this, parameterEdited);
            }
        }

        private void Parameter_ParameterChanged(object sender, ParameterChangedEventArgs e)
        {
            InvokeViewModelChanged(true);
        }
    }
}
