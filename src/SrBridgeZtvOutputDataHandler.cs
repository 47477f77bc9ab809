/*
 * Moves this feature's settings between three places: named DataTables used for files, the device
 * reached through the script, and the view model. SetFeatureData loads file tables into a clone of
 * Model, and GetFeatureData builds tables from Model. ReadConfiguration starts a device read,
 * whose result arrives in HandleFeatureDataReceived and is copied into TempModel.
 * WriteConfiguration always sends the curve selection. When that selection is the user-specified
 * value, it also sends the curve points packed as bytes.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using FeatureGenerics;
using FeatureGenerics.DataHandler;
using FeatureGenerics.ViewModel;
using FeatureSrBridgeZtvOutput;
using Utility;

internal class SrBridgeZtvOutputDataHandler : FeatureDataHandlerBase, IFileDataHandler
{
    #region Constants
    /// <summary>
    /// On the wire each curve point takes two bytes: the dim level, then the output voltage.
    /// </summary>
    private const int NUMBER_OF_BYTES_PER_USER_SPECIFIED_CURVE = 2;
    /// <summary>
    /// Selection value meaning the user curve is active; only then are the curve points written to
    /// the device.
    /// </summary>
    private const byte USER_SPECIFIED_CURVE = 255;
    #endregion

    /// <summary>
    /// Class constructor.
    /// </summary>
    /// <param name="viewModel">View model.</param>
    public SrBridgeZtvOutputDataHandler(FeatureViewModel viewModel) : base(viewModel, FeatureSet.SrBridgeZtvOutput)
    {
    }

    #region Properties
    /// <summary>
    /// Narrows the base model to this feature's type; the cast throws InvalidCastException if the
    /// base holds any other type.
    /// </summary>
    private new SrBridgeZtvOutputViewModelData Model
    {
        get { return (SrBridgeZtvOutputViewModelData)base.Model; }
    }

    private new SrBridgeZtvOutputViewModelData TempModel
    {
        get { return (SrBridgeZtvOutputViewModelData)base.TempModel; }
    }
    #endregion

    /// <summary>
    /// Checks if data is valid to save.
    /// </summary>
    /// <returns><c>true</c>Yes</returns>
    public bool IsDataValidForSaving()
    {
        // Reflects whatever the model's last validation produced; nothing is revalidated here.
        return this.Model.IsValid;
    }

    /// <summary>
    /// Sets selected feature view model with the XML data structure.
    /// </summary>
    /// <param name="data">Feature data.</param>
    /// <param name="allowLoadingEnabled">Defines if value Enabled can be loaded.</param>
    /// <param name="allowLoadingConfiguration">Defines if feature configuration can be loaded.</param>
    /// <returns>FeautureViewModel in case of success; otherwise null.</returns>
    public FeatureViewModel SetFeatureData(FeatureData data, bool allowLoadingEnabled, bool allowLoadingConfiguration)
    {
        // Both item keys must exist before the dictionary indexing below, which would otherwise
        // throw.
        if (!(ValidateData(data)))
        {
            string errMsg = string.Format(FeatureGenericStrings.DataHandler_Error_WhileLoadingFeatureValues, this.FeatureId);
            string detMsg = null;
            this.InvokeErrorMessage(errMsg, detMsg);
            return null;
        }
        // Changes go to a clone, so a rejected or partial load never alters Model; the caller
        // receives the clone.
        SrBridgeZtvOutputViewModelData viewModelData = (SrBridgeZtvOutputViewModelData)this.Model.Clone();

        if (allowLoadingConfiguration)
        {
            // Events are held back while several values change, so listeners see the update only
            // after ResumeEvents.
            viewModelData.SuspendEvents();

            FeatureItemData itemData = data.ItemData[FeatureSet.SrBridgeZtvOutput.UserSpecifiedCurves];
            DataTable userCurves = itemData.FeatureData;
            LoadUserSpecifiedCurves(userCurves, viewModelData);

            itemData = data.ItemData[FeatureSet.SrBridgeZtvOutput.ZtvCurveSelection];
            // Only the first row is read, and the cell must hold a boxed byte, otherwise the
            // unboxing cast throws.
            viewModelData.ZtvCurveSelection.Value = (byte)itemData.FeatureData.Rows[0][FeatureSet.SrBridgeZtvOutput.ZtvCurveSelection];

            viewModelData.ResumeEvents();
        }

        // Runs even when configuration loading is skipped, so the returned clone carries a fresh
        // validity state.
        viewModelData.Validate();

        return viewModelData;
    }

    /// <summary>
    /// Gets feature data view model and puts it into a data structure to be saved.
    /// </summary>
    /// <param name="allowSaving">Determines if file is actually being saved or only info needed.</param>
    /// <returns>Feature data.</returns>
    public FeatureData GetFeatureData(bool allowSaving)
    {
        FeatureData data = new FeatureData(this.FeatureId, this.Model.FeatureIdExtension, this.Model.FeatureVersion);
        // For an invalid model, the caller still receives the id, extension and version, but no
        // items.
        if (!(this.Model.IsValid))
        {
            string errMsg = string.Format(FeatureGenericStrings.DataHandler_Error_FeatureDataIsInvalid, this.FeatureId);
            string detMsg = null;
            this.InvokeErrorMessage(errMsg, detMsg);

            return data;
        }

        // With allowSaving false, only the header information is returned, without item tables.
        if (allowSaving)
        {
            FeatureItemData itemData;

            // A single-row table whose table name and column name are both the selection item key.
            DataTable ztvCurveSelection = new DataTable(FeatureSet.SrBridgeZtvOutput.ZtvCurveSelection);
            ztvCurveSelection.Columns.Add(FeatureSet.SrBridgeZtvOutput.ZtvCurveSelection, typeof(byte));
            DataRow ztvCurveSelectionRow = ztvCurveSelection.NewRow();
            ztvCurveSelectionRow[FeatureSet.SrBridgeZtvOutput.ZtvCurveSelection] = this.Model.ZtvCurveSelection.Value;
            ztvCurveSelection.Rows.Add(ztvCurveSelectionRow);

            itemData = new FeatureItemData
            {
                ItemName = FeatureSet.SrBridgeZtvOutput.ZtvCurveSelection,
                FeatureData = ztvCurveSelection,
            };

            data.ItemData.Add(itemData.ItemName, itemData);

            // One row per curve point in model order; for example, three points give three rows of
            // DimLevel and OutputVoltage.
            DataTable userCurves = this.BuildUserSpecifiedCurvesDataTable();
            itemData = new FeatureItemData
            {
                ItemName = FeatureSet.SrBridgeZtvOutput.UserSpecifiedCurves,
                FeatureData = userCurves,
            };

            data.ItemData.Add(itemData.ItemName, itemData);
        }

        return data;
    }

    private static bool ValidateData(FeatureData data)
    {
        // Only the presence of the keys is checked; the row contents are checked later by the
        // casts during loading.
        return data.ItemData.ContainsKey(FeatureSet.SrBridgeZtvOutput.ZtvCurveSelection)
               && data.ItemData.ContainsKey(FeatureSet.SrBridgeZtvOutput.UserSpecifiedCurves);
    }

    private static void LoadUserSpecifiedCurves(DataTable data, SrBridgeZtvOutputViewModelData model)
    {
        // Cleared first so that repeated loads replace the points rather than append them; an
        // empty table yields an empty curve.
        model.UserSpecifiedCurves.Parameters.Clear();
        foreach (DataRow row in data.Rows)
        {
            // File cells must be boxed bytes; a cell of any other numeric type fails this cast.
            byte dimLevel = (byte)row[FeatureSet.SrBridgeZtvOutput.DimLevel];
            byte outputVoltage = (byte)row[FeatureSet.SrBridgeZtvOutput.OutputVoltage];
            model.UserSpecifiedCurves.Parameters.Add(new UserSpecifiedCurve(dimLevel, outputVoltage));
        }
    }

    private DataTable BuildUserSpecifiedCurvesDataTable()
    {
        // Unlike the selection table, this table has no name; its columns are those
        // LoadUserSpecifiedCurves reads.
        DataTable data = new DataTable();
        data.Columns.Add(FeatureSet.SrBridgeZtvOutput.DimLevel, typeof(byte));
        data.Columns.Add(FeatureSet.SrBridgeZtvOutput.OutputVoltage, typeof(byte));

        foreach (var param in this.Model.UserSpecifiedCurves.Parameters)
        {
            DataRow row = data.NewRow();

            row[FeatureSet.SrBridgeZtvOutput.DimLevel] = param.DimLevel.Value;
            row[FeatureSet.SrBridgeZtvOutput.OutputVoltage] = param.OutputVoltage.Value;

            data.Rows.Add(row);
        }

        return data;
    }

    /// <summary>
    /// Handle feature data received.
    /// </summary>
    /// <param name="featureName">Feature name.</param>
    public override void HandleFeatureDataReceived(string featureName)
    {
        // Other feature names are ignored; both tables are read together after the Values read
        // completes.
        if (featureName == FeatureSet.SrBridgeZtvOutput.Values)
        {
            DataTable ztvCurveSelection = this.Script.GetData(FeatureSet.SrBridgeZtvOutput.ZtvCurveSelection);
            DataTable userSpecifiedCurves = this.Script.GetData(FeatureSet.SrBridgeZtvOutput.UserSpecifiedCurves);

            this.TempModel.ZtvCurveSelection.Value = ztvCurveSelection.Rows[0].Field<byte>(FeatureSet.SrBridgeZtvOutput.ZtvCurveSelection);

            // From the device, all user curve points come in one cell as a list of (dim level,
            // output voltage) tuples, not one row per point as in files.
            var curve = userSpecifiedCurves.Rows[0].Field<List<Tuple<byte, byte>>>(FeatureSet.SrBridgeZtvOutput.UserSpecifiedCurves);
            // Cleared before refilling so that TempModel holds exactly the points just read.
            this.TempModel.UserSpecifiedCurves.Parameters.Clear();
            
            foreach (Tuple<byte, byte> param in curve)
            {
                this.TempModel.UserSpecifiedCurves.Parameters.Add(new UserSpecifiedCurve(param.Item1, param.Item2));
            }
        }
    }

    /// <summary>
    /// Reads current configuration from the device.
    /// </summary>
    public override void ReadConfiguration()
    {
        // Cast to the concrete script; it throws if a different script type is attached.
        SrBridgeZtvOutputScript script = (SrBridgeZtvOutputScript)this.Script;
        // Tagged Values, so completion reaches HandleFeatureDataReceived with that name.
        base.ExecuteReadWriteFunction(() => script.RequestCurveRead(this.ReadNode), FeatureSet.SrBridgeZtvOutput.Values);
    }

    /// <summary>
    /// Writes current configuration to the device.
    /// </summary>
    public override void WriteConfiguration()
    {
        SrBridgeZtvOutputScript script = (SrBridgeZtvOutputScript)this.Script;
        // The selection is written first and on its own, whatever curve is selected.
        base.ExecuteReadWriteFunction(() => script.RequestCurveSelectionWrite(this.Model.ZtvCurveSelection.Value, this.WriteNode), FeatureSet.SrBridgeZtvOutput.ZtvCurveSelection);

        if (this.Model.ZtvCurveSelection.Value.Equals(USER_SPECIFIED_CURVE))
        {
            // For example, three points give a six-byte array.
            int userCurveListLen = this.Model.UserSpecifiedCurves.Parameters.Count * NUMBER_OF_BYTES_PER_USER_SPECIFIED_CURVE;
            byte[] data = new byte[userCurveListLen];
            int index = 0;
            foreach (var curve in this.Model.UserSpecifiedCurves.Parameters)
            {
                // Points are interleaved: dim0, volt0, dim1, volt1, and so on, matching the two
                // bytes per point.
                data[index++] = curve.DimLevel.Value;
                data[index++] = curve.OutputVoltage.Value;
            }

            // The user curve write is a separate operation from the selection write, tagged
            // UserSpecifiedCurves.
            base.ExecuteReadWriteFunction(() => script.RequestUserCurvesWrite(data, this.WriteNode), FeatureSet.SrBridgeZtvOutput.UserSpecifiedCurves);
        }
    }
}
