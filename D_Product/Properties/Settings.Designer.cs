namespace D_Product.Properties
{
    /// <summary>用户设置：检查登录的周期（秒）、启动时是否检查WIFI热点</summary>
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "17.0.0.0")]
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase
    {
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));

        public static Settings Default
        {
            get
            {
                return defaultInstance;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public ulong CheckLoginTotalSeconds
        {
            get
            {
                return ((ulong)(this["CheckLoginTotalSeconds"]));
            }
            set
            {
                this["CheckLoginTotalSeconds"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool CheckWIFIHotspot
        {
            get
            {
                return ((bool)(this["CheckWIFIHotspot"]));
            }
            set
            {
                this["CheckWIFIHotspot"] = value;
            }
        }
    }
}
