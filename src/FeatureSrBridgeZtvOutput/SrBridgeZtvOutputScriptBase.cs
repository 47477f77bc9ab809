/*
 * Holds the feature's read results in two named tables and turns read or write requests into
 * queued actions for one node. Subclasses supply the device-specific operations. A read clears
 * both tables and queues OnStartSrBridgeZtvOutputOperation. Each write queues the matching
 * abstract writer under its own parameter name with Write status.
 */
using System;
using System.Collections.Generic;
using System.Data;

using FeatureGenerics.Scripts;
using CommLayer;
using Utility.FeatureSet;
using NetworkLayout;
using CommLayerInterface;

namespace FeatureSrBridgeZtvOutput
{
    internal abstract class SrBridgeZtvOutputScriptBase : FeatureScript
    {
        protected SrBridgeZtvOutputScriptBase(ICommunicationManager commManager)
            : base(commManager)
        {
            // There is one table per parameter, and each has a single column named like its table.
            // The user-curve column holds a whole list of point pairs per row, so one read adds
            // one row.
            DataTable ztvCurveSelectionTable = new DataTable(SrBridgeZtvOutput.ZtvCurveSelection);
            ztvCurveSelectionTable.Columns.Add(SrBridgeZtvOutput.ZtvCurveSelection, typeof(byte));
            FeatureData.Add(SrBridgeZtvOutput.ZtvCurveSelection, ztvCurveSelectionTable);

            DataTable userSpecifiedCurvesTable = new DataTable(SrBridgeZtvOutput.UserSpecifiedCurves);
            userSpecifiedCurvesTable.Columns.Add(SrBridgeZtvOutput.UserSpecifiedCurves, typeof(List<Tuple<byte, byte>>));
            FeatureData.Add(SrBridgeZtvOutput.UserSpecifiedCurves, userSpecifiedCurvesTable);
        }

        internal void RequestCurveRead(NetworkNode node)
        {
            // The tables are emptied before the read is queued, so rows from an earlier read do
            // not mix with the new result.
            FeatureData[SrBridgeZtvOutput.ZtvCurveSelection].Clear();
            FeatureData[SrBridgeZtvOutput.UserSpecifiedCurves].Clear();
            QueueAction(delegate { OnStartSrBridgeZtvOutputOperation(node); },
                SrBridgeZtvOutput.Values, ReadWriteStatus.Indeterminate, node);
        }

        internal void RequestCurveSelectionWrite(byte data, NetworkNode node)
        {
            // Data is captured by the delegate and is only written when the queued action runs,
            // not at request time.
            QueueAction(delegate { WriteZtvCurveSelection(data, node); },
                SrBridgeZtvOutput.ZtvCurveSelection, ReadWriteStatus.Write, node);
        }

        internal void RequestUserCurvesWrite(byte[] data, NetworkNode node)
        {
            QueueAction(delegate { WriteUserSpecifiedCurves(data, node); },
                SrBridgeZtvOutput.UserSpecifiedCurves, ReadWriteStatus.Write, node);
        }


        // Abstract functions that will be implemented by the inherited child classes based on the physical device specific info
        protected abstract void OnStartSrBridgeZtvOutputOperation(NetworkNode node);
        protected abstract void WriteZtvCurveSelection(byte data, NetworkNode node);
        protected abstract void WriteUserSpecifiedCurves(byte[] data, NetworkNode node);
    }
}
