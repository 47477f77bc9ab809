using System;
using System.Collections.Generic;
using System.Linq;
using DeviceStandIn;
using FeatureGenerics.DataHandler;
using FeatureGenerics.ViewModel;
using NetworkLayout;
using Utility;
using Xunit;

namespace FeatureSrBridgeZtvOutput
{
    /// <summary>
    /// The plug-in's jobs, its parts joined as the host joins them, on the device stand-in.
    /// </summary>
    public class PluginTests
    {
        /// <summary>
        /// The bank the script uses; the first test checks that it is the only bank the script
        /// names.
        /// </summary>
        private const ushort BANK = 40448;

        private readonly SrBridgeDevice _device = new SrBridgeDevice(BANK);
        private readonly FeatureSrBridgeZtvOutput _plugin = new FeatureSrBridgeZtvOutput();
        private readonly SrBridgeZtvOutputViewModel _model;
        private readonly FeatureDataHandlerBase _handler;
        /// <summary>
        /// Keeps only the message of each ErrorMessage event, so tests can count the errors raised.
        /// </summary>
        private readonly List<string> _errors = new List<string>();

        public PluginTests()
        {
            _model = (SrBridgeZtvOutputViewModel)_plugin.GetViewModel(1);
            _handler = _plugin.GetDataHandler(_model);
            // The handler needs the script before any read or write; it is fetched with the id the
            // plug-in answers, since another id yields null.
            _handler.Script = _plugin.GetScript(StringLookup.bz(39166), _device);
            _handler.ReadNode = new NetworkNode();
            _handler.WriteNode = new NetworkNode();
            _handler.ErrorMessage += (message, details) => _errors.Add(message);
        }

        private static byte UserSpecifiedCode
        {
            // Finds the code by its display text rather than a literal; Single throws unless
            // exactly one default entry has that text. The write test shows this code lands in the
            // bank as 255.
            get { return SrBridgeZtvOutputViewModelDefaults.ZtvCurves.Single(curve => curve.Value == "User-Specified").Key; }
        }

        private SrBridgeZtvOutputViewModelData FromDevice
        {
            // The model filled by the handler's last ReadConfiguration, apart from the edited
            // _model.
            get { return (SrBridgeZtvOutputViewModelData)_handler.TempModel; }
        }

        /// <summary>
        /// Replaces every point with pairs taken two at a time, level then voltage, so callers pass
        /// an even count; no arguments leaves the list empty.
        /// </summary>
        private static void SetPoints(SrBridgeZtvOutputViewModelData model, params byte[] levelsAndVoltages)
        {
            model.UserSpecifiedCurves.Parameters.Clear();
            for (int i = 0; i < levelsAndVoltages.Length; i += 2)
            {
                model.UserSpecifiedCurves.Parameters.Add(new UserSpecifiedCurve(levelsAndVoltages[i], levelsAndVoltages[i + 1]));
            }
        }

        private static byte[] Points(SrBridgeZtvOutputViewModelData model)
        {
            // Flattens points back into the layout SetPoints takes, so the two round-trip:
            // SetPoints(m, 10, 20, 30, 40) then Points(m) gives {10, 20, 30, 40}.
            return model.UserSpecifiedCurves.Parameters.SelectMany(point => new[] { point.DimLevel.Value, point.OutputVoltage.Value }).ToArray();
        }

        private void StoreInDevice(params byte[] fromOffsetFour)
        {
            _device.UnlockMemoryBank(null, BANK);
            _device.WriteMemoryBank(null, BANK, 4, fromOffsetFour);
            _device.LockMemoryBank(null, BANK);
        }

        private void AssertBankLocked()
        {
            Assert.Throws<InvalidOperationException>(() => _device.WriteMemoryBank(null, BANK, 4, new byte[] { 1 }));
        }

        [Fact]
        public void PluginHandsOutItsScriptOnlyForItsOwnIdAndItsModelAndDataHandler()
        {
            Assert.Equal(new List<ushort> { BANK }, _plugin.GetScript(StringLookup.bz(39166), _device).UsedMemoryBanks());
            Assert.Null(_plugin.GetScript(StringLookup.bz(39167), _device));
            Assert.Equal(_plugin.FeatureId, _model.FeatureId);
            Assert.IsAssignableFrom<IFileDataHandler>(_handler);
        }

        [Fact]
        public void NewModelHoldsTheFirstCurveAndTheDefaultPointsInTenthsOfAVolt()
        {
            Assert.Equal(0, _model.ZtvCurveSelection.Value);
            // The default dim levels do not rise (8 follows 12), yet the model is valid, because
            // the order rule applies only with the User-Specified curve selected.
            Assert.Equal(new byte[] { 1, 100, 11, 98, 12, 95, 8, 91, 13, 89, 14, 86, 15, 83, 16, 80, 17, 77, 18, 74,
                19, 72, 20, 70, 21, 68, 22, 66, 23, 64, 24, 63, 25, 61, 26, 60, 100, 46 }, Points(_model));
            _model.Validate();
            Assert.True(_model.IsValid);
        }

        [Fact]
        public void UnsupportedCurveIsFlaggedUntilMended()
        {
            // Code 5 is reported unsupported while 10 passes; the message sits on the curve
            // parameter itself.
            _model.ZtvCurveSelection.Value = 5;
            _model.Validate();
            Assert.Equal(ParameterStatus.Error, _model.ZtvCurveSelection.Status);
            Assert.Equal(Strings.ZtvCurveSelectionNotSupported, _model.ZtvCurveSelection.StatusMessage);
            Assert.False(_model.IsValid);

            _model.ZtvCurveSelection.Value = 10;
            _model.Validate();
            Assert.True(_model.IsValid);
        }

        [Fact]
        public void PointCountLiesBetweenOneAndNineteen()
        {
            // No points is an error and twenty is one too many; removing index 19 leaves nineteen,
            // which validates.
            SetPoints(_model);
            _model.Validate();
            Assert.Equal(ParameterStatus.Error, _model.UserSpecifiedCurves.Status);
            Assert.Equal(Strings.NoUserSpecifiedCurves, _model.UserSpecifiedCurves.StatusMessage);

            // Builds pairs (1,1) to (20,20), rising in both values, so only the count can be at
            // fault.
            SetPoints(_model, Enumerable.Range(1, 20).SelectMany(i => new[] { (byte)i, (byte)i }).ToArray());
            _model.Validate();
            Assert.Equal(Strings.TooManyUserSpecifiedCurves, _model.UserSpecifiedCurves.StatusMessage);
            Assert.False(_model.IsValid);

            _model.UserSpecifiedCurves.Parameters.RemoveAt(19);
            _model.Validate();
            Assert.True(_model.IsValid);
        }

        [Fact]
        public void WithTheUserSpecifiedEntrySelectedDimLevelAndVoltageMustRise()
        {
            // These falling points still validate because another curve is selected.
            SetPoints(_model, 10, 10, 5, 5, 5, 5);
            _model.Validate();
            Assert.True(_model.IsValid);

            _model.ZtvCurveSelection.Value = UserSpecifiedCode;
            _model.Validate();
            Assert.Equal(ParameterStatus.Ok, _model.ZtvCurveSelection.Status);
            Assert.Equal(ParameterStatus.Error, _model.UserSpecifiedCurves.Status);
            // Messages are joined in point order, the dim-level message before the voltage
            // message, with 1-based point numbers: point 2 (5,5) lies below point 1 (10,10), and
            // point 3 equals point 2.
            Assert.Equal(string.Format(Strings.DimLevelLowerThanPrevious, 2) + string.Format(Strings.OutputVoltageLowerThanPrevious, 2)
                + string.Format(Strings.DimLevelEqualToPrevious, 3) + string.Format(Strings.OutputVoltageEqualToPrevious, 3),
                _model.UserSpecifiedCurves.StatusMessage);

            SetPoints(_model, 10, 10, 20, 20, 30, 30);
            // Correct leaves the model valid for rising points, but it does not change an equal
            // voltage: raising point 3's voltage to 20 brings back the equal-to-previous message
            // for point 3.
            _model.Correct();
            Assert.True(_model.IsValid);

            _model.UserSpecifiedCurves.Parameters[2].OutputVoltage.Value = 20;
            _model.Correct();
            Assert.Equal(string.Format(Strings.OutputVoltageEqualToPrevious, 3), _model.UserSpecifiedCurves.StatusMessage);

            SetPoints(_model, 30, 10, 10, 30, 20, 20, 20, 10);
            // Points order by dim level and then by voltage. Here (20,10) sorts ahead of (20,20),
            // although it came later in the input.
            Assert.Equal(new byte[] { 10, 30, 20, 10, 20, 20, 30, 10 },
                _model.UserSpecifiedCurves.Parameters.OrderBy(point => point).SelectMany(point => new[] { point.DimLevel.Value, point.OutputVoltage.Value }));
        }

        [Fact]
        public void ReadFillsTheTempModelFromOffsetFourOfTheBank()
        {
            // Bytes start at offset 4 with code 255. The points come from offsets 5-6 and 8-9, and
            // the 99 bytes at offsets 7 and 10 are passed over. The read yields 41 points, and the
            // unfilled ones read as zero.
            StoreInDevice(255, 10, 20, 99, 30, 40, 99);
            _handler.ReadConfiguration();

            Assert.Equal(255, FromDevice.ZtvCurveSelection.Value);
            Assert.Equal(41, FromDevice.UserSpecifiedCurves.Parameters.Count);
            Assert.Equal(new byte[] { 10, 20, 30, 40, 0, 0 }, Points(FromDevice).Take(6));
            // A read fills only TempModel; the edited model keeps its own curve value.
            Assert.Equal(0, _model.ZtvCurveSelection.Value);
            Assert.Empty(_errors);
        }

        [Fact]
        public void WriteOfAnotherCurvePutsTheCurveAloneAndLocksTheBankAgain()
        {
            _model.ZtvCurveSelection.Value = 10;
            _handler.WriteConfiguration();

            // Four bytes from offset 3 show code 10 at offset 4, with the bytes on both sides
            // still zero.
            Assert.Equal(new byte[] { 0, 10, 0, 0 }, _device.ReadMemoryBank(null, BANK, 3, 4));
            Assert.Empty(_errors);
            AssertBankLocked();
        }

        [Fact]
        public void WriteOfTheUserSpecifiedEntryPutsTheCurveAndItsPoints()
        {
            _model.ZtvCurveSelection.Value = UserSpecifiedCode;
            SetPoints(_model, 10, 20, 30, 40);
            _handler.WriteConfiguration();

            // Code 255 at offset 4, then the points in the order SetPoints gave them.
            Assert.Equal(new byte[] { 255, 10, 20, 30, 40, 0 }, _device.ReadMemoryBank(null, BANK, 4, 6));
            Assert.Empty(_errors);
            AssertBankLocked();
        }

        [Fact]
        public void DeviceComparisonCountsThePointsOnlyForTheUserSpecifiedCurve()
        {
            _handler.ReadConfiguration();
            // The read points differ from the defaults, yet the models compare equal, since points
            // count only for the User-Specified curve; a different curve code breaks the match.
            Assert.True(_model.EqualsViewModelFromDevice(FromDevice, true, true));
            _model.ZtvCurveSelection.Value = 10;
            Assert.False(_model.EqualsViewModelFromDevice(FromDevice, true, true));

            StoreInDevice(255);
            _handler.ReadConfiguration();
            _model.ZtvCurveSelection.Value = 255;
            // Once both hold 255 the points are compared, and the model matches only after taking
            // the points that were read.
            Assert.False(_model.EqualsViewModelFromDevice(FromDevice, true, true));
            SetPoints(_model, Points(FromDevice));
            Assert.True(_model.EqualsViewModelFromDevice(FromDevice, true, true));
        }

        [Fact]
        public void SavedConfigurationOpensUnchanged()
        {
            IFileDataHandler file = (IFileDataHandler)_handler;
            _model.ZtvCurveSelection.Value = 255;
            SetPoints(_model, 10, 20, 30, 40);
            _model.Validate();

            // Saves through GetFeatureData and opens the result with SetFeatureData, which returns
            // the rebuilt model.
            SrBridgeZtvOutputViewModelData opened = (SrBridgeZtvOutputViewModelData)file.SetFeatureData(file.GetFeatureData(true), true, true);
            Assert.Equal(255, opened.ZtvCurveSelection.Value);
            Assert.Equal(new byte[] { 10, 20, 30, 40 }, Points(opened));
            Assert.True(opened.IsValid);
            Assert.Empty(_errors);

            FeatureData savedAgain = ((IFileDataHandler)_plugin.GetDataHandler(opened)).GetFeatureData(true);
            // Saving the reopened model again stores one row per point, two here.
            Assert.Equal(2, savedAgain.ItemData[FeatureSet.SrBridgeZtvOutput.UserSpecifiedCurves].FeatureData.Rows.Count);
        }

        [Fact]
        public void InvalidModelSavesTheHeaderAloneAndDataMissingAnItemDoesNotOpen()
        {
            IFileDataHandler file = (IFileDataHandler)_handler;
            FeatureData missingItem = file.GetFeatureData(true);
            missingItem.ItemData.Remove(FeatureSet.SrBridgeZtvOutput.UserSpecifiedCurves);
            // Data lacking the points item opens to null and raises one error.
            Assert.Null(file.SetFeatureData(missingItem, true, true));
            Assert.Single(_errors);

            _model.ZtvCurveSelection.Value = 5;
            _model.Validate();
            // An invalid model saves only its header, the feature id with no items, and raises a
            // second error.
            FeatureData header = file.GetFeatureData(true);
            Assert.Equal(_model.FeatureId, header.FeatureId);
            Assert.Empty(header.ItemData);
            Assert.Equal(2, _errors.Count);
        }

        [Fact]
        public void CopyAndCloneKeepEveryValueAndStayIndependent()
        {
            _model.ZtvCurveSelection.Value = 255;
            SetPoints(_model, 10, 20, 30, 40);
            SrBridgeZtvOutputViewModel copy = (SrBridgeZtvOutputViewModel)_plugin.GetViewModel(1);
            copy.Copy(_model);

            // Clone and Copy are checked alike: each starts equal to the source, and edits to it
            // must leave the source untouched.
            foreach (SrBridgeZtvOutputViewModelData other in new[] { (SrBridgeZtvOutputViewModelData)_model.Clone(), copy })
            {
                Assert.True(_model.EqualsWithParams(other, true, true));
                other.ZtvCurveSelection.Value = 1;
                other.UserSpecifiedCurves.Parameters[0].DimLevel.Value = 15;
            }
            Assert.Equal(255, _model.ZtvCurveSelection.Value);
            Assert.Equal(new byte[] { 10, 20, 30, 40 }, Points(_model));
            // Copying from null throws ArgumentException rather than leaving the model half
            // changed.
            Assert.Throws<ArgumentException>(() => copy.Copy(null));
        }

        [Fact]
        public void EditsOfTheCurveAndOfAPointReachTheHost()
        {
            int changes = 0;
            // Each edit of the curve, or of a point's level or voltage, raises ViewModelChanged
            // exactly once.
            _model.ViewModelChanged += (sender, edited) => changes++;
            _model.ZtvCurveSelection.Value = 10;
            _model.UserSpecifiedCurves.Parameters[0].DimLevel.Value = 2;
            _model.UserSpecifiedCurves.Parameters[0].OutputVoltage.Value = 90;
            Assert.Equal(3, changes);

            // After Copy replaces the points, an edit to the new points is still reported, once.
            _model.Copy(_plugin.GetViewModel(1));
            changes = 0;
            _model.UserSpecifiedCurves.Parameters[0].OutputVoltage.Value = 80;
            Assert.Equal(1, changes);
        }
    }
}
