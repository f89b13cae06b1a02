namespace SELVARIA {
    /// <summary>
    ///   Класс ресурса со строгой типизацией для поиска локализованных строк и пр.
    /// </summary>
    // Этот класс создан автоматически классом StronglyTypedResourceBuilder
    // с помощью такого средства, как ResGen или Visual Studio.
    // Чтобы добавить или удалить член, измените файл .ResX и снова запустите ResGen
    // с параметром /str или перестройте свой проект VS.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "2.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class CommonAccessCardResources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal CommonAccessCardResources() {
        }
        
        /// <summary>
        ///   Возвращает кэшированный экземпляр ResourceManager, использованный этим классом.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("SELVARIA.CommonAccessCardResources", typeof(CommonAccessCardResources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Перезаписывает свойство CurrentUICulture текущего потока для всех
        ///   обращений к ресурсу с помощью этого класса ресурса со строгой типизацией.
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
        
        internal static string CacPDF417_TextData_Dependent_v1 {
            get {
                return ResourceManager.GetString("CacPDF417_TextData_Dependent_v1", resourceCulture);
            }
        }
        
        internal static string CacPDF417_TextData_Dependent_v2 {
            get {
                return ResourceManager.GetString("CacPDF417_TextData_Dependent_v2", resourceCulture);
            }
        }
        
        internal static string CacPDF417_TextData_Dependent_v3 {
            get {
                return ResourceManager.GetString("CacPDF417_TextData_Dependent_v3", resourceCulture);
            }
        }
        
        internal static string CacPDF417_TextData_N {
            get {
                return ResourceManager.GetString("CacPDF417_TextData_N", resourceCulture);
            }
        }
        
        internal static string CacPDF417_TextData_Sponsor_V1 {
            get {
                return ResourceManager.GetString("CacPDF417_TextData_Sponsor_V1", resourceCulture);
            }
        }
        
        internal static string CacPDF417_TextData_Sponsor_V2 {
            get {
                return ResourceManager.GetString("CacPDF417_TextData_Sponsor_V2", resourceCulture);
            }
        }
        
        internal static string CacPDF417_TextData_Sponsor_V3 {
            get {
                return ResourceManager.GetString("CacPDF417_TextData_Sponsor_V3", resourceCulture);
            }
        }
        
        internal static string ISO3166codes {
            get {
                return ResourceManager.GetString("ISO3166codes", resourceCulture);
            }
        }
    }
}
