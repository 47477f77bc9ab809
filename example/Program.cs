// Plays the host's part: loads the plug-in, joins its parts on the device stand-in and runs its jobs.
// Usage: dotnet run --project example -- CURVE [LEVEL:VOLTAGE ...]   (voltage in tenths of a volt)
using System;
using System.Data;
using System.IO;
using System.Linq;
using DeviceStandIn;
using FeatureGenerics.DataHandler;
using FeatureGenerics.ViewModel;
using FeatureSrBridgeZtvOutput;
using NetworkLayout;
using Utility;

SrBridgeDevice device = new SrBridgeDevice(40448);
FeatureSrBridgeZtvOutput.FeatureSrBridgeZtvOutput plugin = new FeatureSrBridgeZtvOutput.FeatureSrBridgeZtvOutput();
SrBridgeZtvOutputViewModelData model = (SrBridgeZtvOutputViewModelData)plugin.GetViewModel(1);
plugin.InitializeViewModel(null, model);
FeatureDataHandlerBase handler = plugin.GetDataHandler(model);
// Setting Script hooks the handler to the script's FeatureDataReceived event, so it must come
// before the first ReadConfiguration.
handler.Script = plugin.GetScript(StringLookup.bz(39166), device);
handler.ReadNode = new NetworkNode();
handler.WriteNode = new NetworkNode();
// Failures that the handler reports through ErrorMessage are printed here rather than ending the
// run.
handler.ErrorMessage += (message, details) => Console.WriteLine("Error: " + message + " " + details);

// The read fills TempModel; the edited model stays apart from it.
handler.ReadConfiguration();
Print("Read from the device", (SrBridgeZtvOutputViewModelData)handler.TempModel);

// With no arguments, args[0] throws; a value above 255 or not a number makes byte.Parse throw.
model.ZtvCurveSelection.Value = byte.Parse(args[0]);
if (args.Length > 1)
{
    // Given points replace the whole list; with none, the list is left as it stands.
    model.UserSpecifiedCurves.Parameters.Clear();
    foreach (string[] point in args.Skip(1).Select(arg => arg.Split(':')))
    {
        // An argument such as "50:25" gives the bytes 50 and 25, that is 2.5 V; an argument
        // without a colon throws on point[1].
        model.UserSpecifiedCurves.Parameters.Add(new UserSpecifiedCurve(byte.Parse(point[0]), byte.Parse(point[1])));
    }
}
model.Validate();
foreach (Parameter parameter in model.Parameters.Values)
{
    Console.WriteLine(parameter.Name + ": " + parameter.Status + " " + parameter.StatusMessage);
}
if (!model.IsValid)
{
    Console.WriteLine("The model is invalid: nothing is written.");
    return 1;
}

// The model is written, then read back into TempModel, so the comparison below checks what the
// device now holds.
handler.WriteConfiguration();
handler.ReadConfiguration();
Print("Read back after the write", (SrBridgeZtvOutputViewModelData)handler.TempModel);
Console.WriteLine("The device holds the model: " + model.EqualsViewModelFromDevice(handler.TempModel, true, true));

IFileDataHandler file = (IFileDataHandler)handler;
FeatureData saved = file.GetFeatureData(true);
// The set is named after the feature id, so that DataSetName gives the id back when the file is
// read.
DataSet tables = new DataSet(saved.FeatureId);
foreach (FeatureItemData item in saved.ItemData.Values)
{
    item.FeatureData.TableName = item.ItemName;
    tables.Tables.Add(item.FeatureData);
}
string path = Path.Combine(Path.GetTempPath(), saved.FeatureId + ".xml");
// With the schema written, the column types come back on ReadXml.
tables.WriteXml(path, XmlWriteMode.WriteSchema);
Console.WriteLine("Saved to " + path);

DataSet opened = new DataSet();
opened.ReadXml(path);
// The file holds no extension or version, so both are taken from the saved header.
FeatureData loaded = new FeatureData(opened.DataSetName, saved.FeatureIdExtension, saved.FeatureVersion);
foreach (DataTable table in opened.Tables)
{
    loaded.ItemData.Add(table.TableName, new FeatureItemData { ItemName = table.TableName, FeatureData = table });
}
Print("Opened from the file", (SrBridgeZtvOutputViewModelData)file.SetFeatureData(loaded, true, true));
return 0;

static void Print(string title, SrBridgeZtvOutputViewModelData model)
{
    Console.WriteLine(title + ": curve " + model.ZtvCurveSelection.Value + ", points "
        + string.Join(" ", model.UserSpecifiedCurves.Parameters.Select(point => point.DimLevel.Value + ":" + point.OutputVoltage.Value)));
}
