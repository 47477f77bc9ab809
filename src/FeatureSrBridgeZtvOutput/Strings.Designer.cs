namespace FeatureSrBridgeZtvOutput
{
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Strings {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Strings() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("FeatureSrBridgeZtvOutput.Resources.Strings", typeof(Strings).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo ResourceCulture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        internal static string LocalizedText1 {
            get {
                return ResourceManager.GetString("CommonResistorEnhance", resourceCulture);
            }
        }
        
        internal static string DimLevelLowerThanPrevious {
            get {
                return ResourceManager.GetString("CommonResistorParallel2Sr", resourceCulture);
            }
        }
        
        internal static string DimLevelEqualToPrevious {
            get {
                return ResourceManager.GetString("CommonResistorParallel3Sr", resourceCulture);
            }
        }
        
        internal static string OutputVoltageLowerThanPrevious {
            get {
                return ResourceManager.GetString("ConstantOutputVoltageMaskName", resourceCulture);
            }
        }
        
        internal static string OutputVoltageEqualToPrevious {
            get {
                return ResourceManager.GetString("ConstantSinkCurrentMaskNamee", resourceCulture);
            }
        }
        
        internal static string ZtvCurveSelectionNotSupported {
            get {
                return ResourceManager.GetString("GateDriver", resourceCulture);
            }
        }
        
        internal static string NoUserSpecifiedCurves {
            get {
                return ResourceManager.GetString("ReferenceToNemaEnclosure3MaskName", resourceCulture);
            }
        }
        
        internal static string LocalizedText8 {
            get {
                return ResourceManager.GetString("ReferenceToNemaEnclosure10MaskName", resourceCulture);
            }
        }
        
        internal static string TooManyUserSpecifiedCurves {
            get {
                return ResourceManager.GetString("Ssr", resourceCulture);
            }
        }
        
        internal static string ZtvCurveSelectionName {
            get {
                return ResourceManager.GetString("UserSpecified", resourceCulture);
            }
        }
        
        internal static string CurveName {
            get {
                return ResourceManager.GetString("UserSpecifiedCurve", resourceCulture);
            }
        }
    }
}
