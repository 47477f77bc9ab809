// Stand-in for the host's plug-in, device and communication interfaces, which are the maker's and
// can't be had: only the members that the plug-in calls.
using CommLayer;
using DeviceLayerInterface;
using FeatureGenerics.DataHandler;
using FeatureGenerics.Scripts;
using FeatureGenerics.ViewModel;
using NetworkLayout;

namespace FeatureGenerics.Interfaces
{
    /// <summary>
    /// What the host asks of a feature plug-in.
    /// </summary>
    public interface IFeaturePlugin
    {
        string FeatureId { get; }

        FeatureScript GetScript(string scriptId, ICommunicationManager commManager, object specialParametersObject = null);

        FeatureViewModel GetViewModel(int featureVersion, string featureId = null, string readableName = null, object specialParametersObject = null);

        void InitializeViewModel(IDeviceProperties properties, FeatureViewModel viewModel, NetworkNode readNode = null);

        FeatureDataHandlerBase GetDataHandler(FeatureViewModel viewModel, IFeatures featureSet = null, PrivilegesData privilegesData = null);
    }

    public interface IFeatures
    {
    }

    public class PrivilegesData
    {
    }
}

namespace DeviceLayerInterface
{
    public interface IDeviceProperties
    {
    }
}

namespace NetworkLayout
{
    /// <summary>
    /// A device on the lighting network.
    /// </summary>
    public class NetworkNode
    {
    }
}

namespace CommLayerInterface
{
    /// <summary>
    /// The answer to a read: the bytes read from the device.
    /// </summary>
    public class CommMessage
    {
        public CommMessage(byte[] data)
        {
            Data = data;
        }

        public byte[] Data { get; }
    }
}

namespace CommLayer
{
    /// <summary>
    /// Reaches the memory banks of the devices on the network.
    /// </summary>
    public interface ICommunicationManager
    {
        byte[] ReadMemoryBank(NetworkNode node, ushort bank, int offset, int length);

        void WriteMemoryBank(NetworkNode node, ushort bank, int offset, byte[] data);

        void UnlockMemoryBank(NetworkNode node, ushort bank);

        void LockMemoryBank(NetworkNode node, ushort bank);
    }
}
