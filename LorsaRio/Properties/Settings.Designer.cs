namespace LorsaRio.Properties {
    
    
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "17.14.0.0")]
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase {
        
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));
        
        public static Settings Default {
            get {
                return defaultInstance;
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.SpecialSettingAttribute(global::System.Configuration.SpecialSetting.ConnectionString)]
        [global::System.Configuration.DefaultSettingValueAttribute("Data Source=db-server.example\\SQLEXPRESS;Initial Catalog=SimplePOS;User ID=posuser;Password" +
            "=<password>;Connect Timeout=30;Encrypt=True;TrustServerCertificate=False")]
        public string SimplePOSConnectionString {
            get {
                return ((string)(this["SimplePOSConnectionString"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.SpecialSettingAttribute(global::System.Configuration.SpecialSetting.ConnectionString)]
        [global::System.Configuration.DefaultSettingValueAttribute("Data Source=db-server.example\\SQLEXPRESS;Initial Catalog=SimplePOS;User ID=posuser;Connect " +
            "Timeout=30;Encrypt=True;TrustServerCertificate=False")]
        public string SimplePOSConnectionString1 {
            get {
                return ((string)(this["SimplePOSConnectionString1"]));
            }
        }
    }
}
