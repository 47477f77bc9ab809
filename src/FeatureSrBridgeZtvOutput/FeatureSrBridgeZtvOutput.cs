/*
 * Plugin entry point for the SrBridgeZtvOutput feature. It reports the feature id and creates the
 * script, the view model and the data handler that the other files use. Only one script id is
 * recognized. The data handler wraps the view model this plugin produces.
 */
using DeviceLayerInterface;
using FeatureGenerics;
using FeatureGenerics.DataHandler;
using FeatureGenerics.Interfaces;
using FeatureGenerics.Scripts;
using FeatureGenerics.ViewModel;
using Utility;
using CommLayer;
using NetworkLayout;

namespace FeatureSrBridgeZtvOutput
{
    public class FeatureSrBridgeZtvOutput : IFeaturePlugin
    {
        public string FeatureId
        {
            get { return FeatureSet.SrBridgeZtvOutput.FeatureId; }
        }

        public FeatureScript GetScript(string scriptId, ICommunicationManager commManager, object specialParametersObject = null)
        {
            // Any other script id returns null, so callers must handle the case where no script
            // exists.
            if (scriptId == StringLookup.bz(39166))
            {
                return new SrBridgeZtvOutputScript(commManager);
            }

            return null;
        }

        public FeatureViewModel GetViewModel(int featureVersion, string featureId = null, string readableName = null, object specialParametersObject = null)
        {
            // The featureId, readableName and special parameters are ignored; the id and short
            // name always come from FeatureSet.
            return new SrBridgeZtvOutputViewModel(FeatureSet.SrBridgeZtvOutput.FeatureId, FeatureSet.SrBridgeZtvOutput.ShortName, featureVersion);
        }

        public void InitializeViewModel(IDeviceProperties properties, FeatureViewModel viewModel, NetworkNode readNode = null)
        {
            // No device-specific setup is done, so the view model stays as it was constructed.
            return;
        }

        public FeatureDataHandlerBase GetDataHandler(FeatureViewModel viewModel, IFeatures featureSet = null, PrivilegesData privilegesData = null)
        {
            // If viewModel is not a SrBridgeZtvOutputViewModelData, the `as` cast passes null to
            // the handler.
            return new SrBridgeZtvOutputDataHandler(viewModel as SrBridgeZtvOutputViewModelData);
        }
    }
}
