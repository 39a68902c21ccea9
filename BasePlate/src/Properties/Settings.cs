/*
 * Exposes typed application and user settings backed by ApplicationSettingsBase; each property
 * reads or writes the indexer under its own string key. A single shared instance, made in the
 * static constructor and wrapped by Synchronized, is returned by Default. The web service address
 * is application-scoped and read-only, while u, p, c, Path and distance are user-scoped and have
 * setters. Values set on them reach the user's configuration only when Save is called on the
 * instance.
 */
namespace BasePlate.Properties {
    
    
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "12.0.0.0")]
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase {
        
        /// <summary>
        /// Set once by the static constructor and never reassigned here; Default returns it.
        /// </summary>
        private static Settings defaultInstance;

        /// <summary>
        /// Returns the same synchronized instance on every call, so all callers share one set of
        /// values.
        /// </summary>
        public static Settings Default
            {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]

            get
                {
                return defaultInstance;
                }
            }
        
        /// <summary>
        /// Application-scoped, so it has only a getter. The attribute value is the fallback when
        /// the configuration file has no entry, and SpecialSetting marks it as a web service
        /// address.
        /// </summary>
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.SpecialSettingAttribute(global::System.Configuration.SpecialSetting.WebServiceUrl)]
        [global::System.Configuration.DefaultSettingValueAttribute("http://service.example/EJService.asmx")]
        public string E筋模板软件_ser_EJService {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]

            get {
                // The indexer returns object, so the value is cast back to the declared type; a
                // missing key raises SettingsPropertyNotFoundException.
                return ((string)(this["E筋模板软件_ser_EJService"]));
            }
        }
        
        /// <summary>
        /// User-scoped string stored under key u; its default is kept as the attribute text, and
        /// this class neither decodes nor checks it.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("H4sIAAAAAAAEAEvNKi1OLQIA81mulgYAAAA=")]
        public string u {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]

            get {
                return ((string)(this["u"]));
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]

            set {
                this["u"] = value;
            }
        }
        
        /// <summary>
        /// Same pattern as u, stored under key p.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("H4sIAAAAAAAEAEvNyswzNDM0cijOAgCgXtt6CwAAAA==")]
        public string p {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]

            get {
                return ((string)(this["p"]));
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]

            set {
                this["p"] = value;
            }
        }
        
        /// <summary>
        /// Same pattern as u, stored under key c.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("H4sIAAAAAAAEAAEVAOr/6K+35o+S5YWl5Yqg5a+G6ZSB77yBnK4Z2RUAAAA=")]
        public string c {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]

            get {
                return ((string)(this["c"]));
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]

            set {
                this["c"] = value;
            }
        }
        
        /// <summary>
        /// User-scoped string stored under key Path.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string Path {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]

            get {
                return ((string)(this["Path"]));
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]

            set {
                this["Path"] = value;
            }
        }
        
        /// <summary>
        /// The settings system converts the default text 300 to the int 300, which is why the
        /// getter can unbox the value as int.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("300")]
        public int distance {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]

            get {
                return ((int)(this["distance"]));
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]

            set {
                this["distance"] = value;
            }
        }
        
        /// <summary>
        /// Parameterless constructor used by the static constructor; instances created directly
        /// elsewhere are separate from Default and are not wrapped by Synchronized.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public Settings() {
        }
        
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        static Settings() {
            // Runs once before Default is first read, so Default returns the instance made here.
            defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));
        }
    }
}
