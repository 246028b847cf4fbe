namespace CryptoToolV3.Properties {
    /// <summary>
    ///   Класс ресурса со строгой типізацией для пошуку локалізованих рядків тощо.
    /// </summary>
    // Цей клас було створено засобом StronglyTypedResourceBuilder
    // класу за допомогою таких засобів, як ResGen або Visual Studio.
    // Щоб додати або видалити член, відредагуйте файл .ResX, а потім перезапустіть ResGen
    // з параметром /str або перезбудуйте свій проект VS.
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
        ///   Повертає кешований екземпляр ResourceManager, використаний цим класом.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("CryptoToolV3.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Перевизначає властивість CurrentUICulture поточного потоку для всіх
        ///   зіставлень ресурсів за допомогою цього класу ресурсів зі строгою типізацією.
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
        
        /// <summary>
        ///   Пошук локалізованого ресурсу типу System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap arrow_elliepse {
            get {
                object obj = ResourceManager.GetObject("arrow-elliepse", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
    }
}
