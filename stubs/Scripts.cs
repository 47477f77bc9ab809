// Stand-in for the host's feature-script framework (FeatureGenerics.Scripts), which is the maker's
// and can't be had: only the members that the plug-in calls.
using System;
using System.Collections.Generic;
using System.Data;
using CommLayer;
using CommLayerInterface;
using NetworkLayout;

namespace FeatureGenerics.Scripts
{
    public enum ReadWriteStatus
    {
        Indeterminate,
        Write
    }

    /// <summary>
    /// Runs a feature's device operations through the communication manager and keeps what a read
    /// brings in the FeatureData tables.
    /// </summary>
    public abstract class FeatureScript
    {
        private readonly ICommunicationManager _commManager;

        protected FeatureScript(ICommunicationManager commManager)
        {
            _commManager = commManager;
        }

        /// <summary>
        /// Raised with the feature name given to QueueAction once a queued read has run.
        /// </summary>
        public event Action<string> FeatureDataReceived;

        public Dictionary<string, DataTable> FeatureData { get; } = new Dictionary<string, DataTable>();

        public DataTable GetData(string featureName)
        {
            return FeatureData[featureName];
        }

        public abstract List<ushort> UsedMemoryBanks();

        /// <summary>
        /// Runs the action at once, so queued actions run in the order they are queued.
        /// </summary>
        protected void QueueAction(Action action, string featureName, ReadWriteStatus status, NetworkNode node)
        {
            action();
            if (status != ReadWriteStatus.Write)
            {
                FeatureDataReceived?.Invoke(featureName);
            }
        }

        protected void ReadMemoryBank(ushort bank, int offset, int length, Action<CommMessage> callback, NetworkNode node)
        {
            callback(new CommMessage(_commManager.ReadMemoryBank(node, bank, offset, length)));
        }

        protected void WriteMemoryBank(ushort bank, int offset, byte[] data, NetworkNode node)
        {
            _commManager.WriteMemoryBank(node, bank, offset, data);
        }

        protected void UnlockMemoryBank(ushort bank, NetworkNode node)
        {
            _commManager.UnlockMemoryBank(node, bank);
        }

        protected void LockMemoryBank(ushort bank, NetworkNode node)
        {
            _commManager.LockMemoryBank(node, bank);
        }
    }
}
