namespace NAV.Properties {
    /// <summary>
    ///   A lokalizált erőforrások kereséséhez használt, erősen beírt erőforrásosztály.
    /// </summary>
    // Az osztályt a StronglyTypedResourceBuilder osztály hozta létre automatikusan
    // a ResGen vagy a Visual Studio eszköz használatával.
    // Tag hozzáadásához vagy eltávolításához szerkessze a .ResX fájlt, majd futtassa újra
    // a ResGen eszközt a /str kapcsolóval, vagy fordítsa újra a VS-projektet.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {
        private static global::System.Resources.ResourceManager resourceMan;
        private static global::System.Globalization.CultureInfo resourceCulture;
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }
        /// <summary>
        ///   A gyorsítótárban tárolt ResourceManager példány visszaadása.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if ((resourceMan == null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("NAV.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        /// <summary>
        ///   Felülírja az aktuális szál CurrentUICulture tulajdonságát az összes
        ///   erőforrás-hozzárendelési keresés által használt aktuális szálhoz.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
    }
}
