// Stand-in for the host's data-handler framework (FeatureGenerics.DataHandler), which is the maker's
// and can't be had: only the members that the plug-in calls.
using System;
using System.Collections.Generic;
using System.Data;
using FeatureGenerics.Scripts;
using FeatureGenerics.ViewModel;
using NetworkLayout;

namespace FeatureGenerics
{
    public static class FeatureGenericStrings
    {
        public const string Validator_ViewModelIsNull = "No view model was provided.";
        public const string Validator_IncorrectModelProvided = "The model provided is not a model of {0}.";
        public const string DataHandler_Error_WhileLoadingFeatureValues = "The values of feature {0} could not be loaded.";
        public const string DataHandler_Error_FeatureDataIsInvalid = "The data of feature {0} is invalid and was not saved.";
        public const string DataHandler_Error_ReadWrite = "Reading or writing {1} of feature {0} failed.";
        public const string Parameter_OutOfRange = "{0} must lie between {1} and {2}.";
    }
}

namespace FeatureGenerics.DataHandler
{
    /// <summary>
    /// Moves a feature's view model to and from the device through the script the host sets.
    /// </summary>
    public abstract class FeatureDataHandlerBase
    {
        private FeatureScript _script;

        protected FeatureDataHandlerBase(FeatureViewModel viewModel, FeatureSet.Feature feature)
        {
            Model = viewModel;
            TempModel = (FeatureViewModel)viewModel.Clone();
            FeatureId = feature.FeatureId;
        }

        /// <summary>
        /// Hands the host an error message and its details.
        /// </summary>
        public event Action<string, string> ErrorMessage;

        public FeatureViewModel Model { get; }

        /// <summary>
        /// A clone of Model that a read from the device fills.
        /// </summary>
        public FeatureViewModel TempModel { get; }

        public string FeatureId { get; }

        public NetworkNode ReadNode { get; set; }

        public NetworkNode WriteNode { get; set; }

        public FeatureScript Script
        {
            get { return _script; }
            set
            {
                if (_script != null)
                {
                    _script.FeatureDataReceived -= HandleFeatureDataReceived;
                }
                _script = value;
                _script.FeatureDataReceived += HandleFeatureDataReceived;
            }
        }

        public abstract void HandleFeatureDataReceived(string featureName);

        public abstract void ReadConfiguration();

        public abstract void WriteConfiguration();

        protected void InvokeErrorMessage(string message, string details)
        {
            ErrorMessage?.Invoke(message, details);
        }

        /// <summary>
        /// Runs a device operation; a failure reaches the host as an error message.
        /// </summary>
        protected void ExecuteReadWriteFunction(Action function, string featureName)
        {
            try
            {
                function();
            }
            catch (Exception exception)
            {
                InvokeErrorMessage(string.Format(FeatureGenericStrings.DataHandler_Error_ReadWrite, FeatureId, featureName), exception.Message);
            }
        }
    }

    /// <summary>
    /// Saves a feature to and loads it from a configuration file.
    /// </summary>
    public interface IFileDataHandler
    {
        bool IsDataValidForSaving();

        FeatureViewModel SetFeatureData(FeatureData data, bool allowLoadingEnabled, bool allowLoadingConfiguration);

        FeatureData GetFeatureData(bool allowSaving);
    }

    /// <summary>
    /// A feature's part of a configuration file: its header and one table for each item.
    /// </summary>
    public class FeatureData
    {
        public FeatureData(string featureId, int? featureIdExtension, int featureVersion)
        {
            FeatureId = featureId;
            FeatureIdExtension = featureIdExtension;
            FeatureVersion = featureVersion;
        }

        public string FeatureId { get; }

        public int? FeatureIdExtension { get; }

        public int FeatureVersion { get; }

        public Dictionary<string, FeatureItemData> ItemData { get; } = new Dictionary<string, FeatureItemData>();
    }

    public class FeatureItemData
    {
        public string ItemName { get; set; }

        public DataTable FeatureData { get; set; }
    }
}
