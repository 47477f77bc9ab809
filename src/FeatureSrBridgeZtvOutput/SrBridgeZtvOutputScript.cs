/*
 * Reads and writes the ZTV curve settings of a device through one memory bank: a curve-selection
 * byte at offset 4, followed by the user curve points from offset 5. A read fills the two feature
 * tables set up by the base class. Each write call unlocks the bank, writes, and locks it again.
 */
using System;
using System.Collections.Generic;

using FeatureGenerics.Scripts;
using CommLayer;
using CommLayerInterface;
using NetworkLayout;
using Utility.FeatureSet;

namespace FeatureSrBridgeZtvOutput
{
    internal class SrBridgeZtvOutputScript : SrBridgeZtvOutputScriptBase
    {
        // Constants that define the sepcifics around the feature, that is not seen in the device configuration editor
        private const ushort FEATURE_MB = 40448;

        private const byte ZTV_CURVE_SELECTION = 4;
        private const byte USER_SPECIFIED_CURVE_START = 5;

        public SrBridgeZtvOutputScript(ICommunicationManager commManager) : base(commManager)
        {
        }
        
        public override List<ushort> UsedMemoryBanks()
        {
            return new List<ushort>() { FEATURE_MB };
        }

        protected override void OnStartSrBridgeZtvOutputOperation(NetworkNode node)
        {
            // This is one 124-byte read starting at the selection byte. Data[0] is the selection
            // and Data[1] onward lines up with USER_SPECIFIED_CURVE_START, the offset the
            // user-curve write uses.
            ReadMemoryBank(FEATURE_MB, ZTV_CURVE_SELECTION, 124, (message) =>
            {
                FeatureData[SrBridgeZtvOutput.ZtvCurveSelection].Rows.Add(message.Data[0]);

                List<Tuple<byte, byte>> userSpecifiedCurve = new List<Tuple<byte, byte>>();
                // Points are read in groups of three bytes, and only the first two bytes of each
                // group are kept. With 124 bytes, i runs 1, 4, …, 121, giving 41 points, and the
                // last pair read is bytes 121–122.
                for (int i = 1; i < message.Data.Length; i += 3)
                {
                    userSpecifiedCurve.Add(new Tuple<byte, byte>(message.Data[i], message.Data[i + 1]));
                }
                FeatureData[SrBridgeZtvOutput.UserSpecifiedCurves].Rows.Add(userSpecifiedCurve);
            }, node);
        }

        protected override void WriteZtvCurveSelection(byte data, NetworkNode node)
        {
            // The unlock and lock bracket the write, so a write call leaves the bank locked.
            UnlockMemoryBank(FEATURE_MB, node);
            WriteMemoryBank(FEATURE_MB, ZTV_CURVE_SELECTION, new byte[] { data }, node);
            LockMemoryBank(FEATURE_MB, node);
        }

        protected override void WriteUserSpecifiedCurves(byte[] data, NetworkNode node)
        {
            UnlockMemoryBank(FEATURE_MB, node);
            WriteMemoryBank(FEATURE_MB, USER_SPECIFIED_CURVE_START, data, node);
            LockMemoryBank(FEATURE_MB, node);
        }
    }
}
