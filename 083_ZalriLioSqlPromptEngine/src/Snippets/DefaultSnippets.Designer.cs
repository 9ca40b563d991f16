namespace ZalriLio.SqlPrompt.Engine.Snippets {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "2.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal class DefaultSnippets {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        internal DefaultSnippets() {
        }
        
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("ZalriLio.SqlPrompt.Engine.Snippets.DefaultSnippets", typeof(DefaultSnippets).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        internal static string Category_AC {
            get {
                return ResourceManager.GetString("Category_AC", resourceCulture);
            }
        }
        
        internal static string Category_Admin {
            get {
                return ResourceManager.GetString("Category_Admin", resourceCulture);
            }
        }
        
        internal static string Category_AS {
            get {
                return ResourceManager.GetString("Category_AS", resourceCulture);
            }
        }
        
        internal static string Category_CF {
            get {
                return ResourceManager.GetString("Category_CF", resourceCulture);
            }
        }
        
        internal static string Category_DDL {
            get {
                return ResourceManager.GetString("Category_DDL", resourceCulture);
            }
        }
        
        internal static string Category_DML {
            get {
                return ResourceManager.GetString("Category_DML", resourceCulture);
            }
        }
        
        internal static string Category_Misc {
            get {
                return ResourceManager.GetString("Category_Misc", resourceCulture);
            }
        }
        
        internal static string S023 {
            get {
                return ResourceManager.GetString("S023", resourceCulture);
            }
        }
        
        internal static string S023_Desc {
            get {
                return ResourceManager.GetString("S023_Desc", resourceCulture);
            }
        }
        
        internal static string S024 {
            get {
                return ResourceManager.GetString("S024", resourceCulture);
            }
        }
        
        internal static string S024_Desc {
            get {
                return ResourceManager.GetString("S024_Desc", resourceCulture);
            }
        }
        
        internal static string S025 {
            get {
                return ResourceManager.GetString("S025", resourceCulture);
            }
        }
        
        internal static string S025_Desc {
            get {
                return ResourceManager.GetString("S025_Desc", resourceCulture);
            }
        }
        
        internal static string S026 {
            get {
                return ResourceManager.GetString("S026", resourceCulture);
            }
        }
        
        internal static string S026_Desc {
            get {
                return ResourceManager.GetString("S026_Desc", resourceCulture);
            }
        }
        
        internal static string S027 {
            get {
                return ResourceManager.GetString("S027", resourceCulture);
            }
        }
        
        internal static string S027_Desc {
            get {
                return ResourceManager.GetString("S027_Desc", resourceCulture);
            }
        }
        
        internal static string S028 {
            get {
                return ResourceManager.GetString("S028", resourceCulture);
            }
        }
        
        internal static string S028_Desc {
            get {
                return ResourceManager.GetString("S028_Desc", resourceCulture);
            }
        }
        
        internal static string S029 {
            get {
                return ResourceManager.GetString("S029", resourceCulture);
            }
        }
        
        internal static string S029_Desc {
            get {
                return ResourceManager.GetString("S029_Desc", resourceCulture);
            }
        }
        
        internal static string S030 {
            get {
                return ResourceManager.GetString("S030", resourceCulture);
            }
        }
        
        internal static string S030_Desc {
            get {
                return ResourceManager.GetString("S030_Desc", resourceCulture);
            }
        }
        
        internal static string S031 {
            get {
                return ResourceManager.GetString("S031", resourceCulture);
            }
        }
        
        internal static string S031_Desc {
            get {
                return ResourceManager.GetString("S031_Desc", resourceCulture);
            }
        }
        
        internal static string S032 {
            get {
                return ResourceManager.GetString("S032", resourceCulture);
            }
        }
        
        internal static string S032_Desc {
            get {
                return ResourceManager.GetString("S032_Desc", resourceCulture);
            }
        }
        
        internal static string S033 {
            get {
                return ResourceManager.GetString("S033", resourceCulture);
            }
        }
        
        internal static string S033_Desc {
            get {
                return ResourceManager.GetString("S033_Desc", resourceCulture);
            }
        }
        
        internal static string S044 {
            get {
                return ResourceManager.GetString("S044", resourceCulture);
            }
        }
        
        internal static string S044_Desc {
            get {
                return ResourceManager.GetString("S044_Desc", resourceCulture);
            }
        }
        
        internal static string S047 {
            get {
                return ResourceManager.GetString("S047", resourceCulture);
            }
        }
        
        internal static string S047_Desc {
            get {
                return ResourceManager.GetString("S047_Desc", resourceCulture);
            }
        }
        
        internal static string S050 {
            get {
                return ResourceManager.GetString("S050", resourceCulture);
            }
        }
        
        internal static string S050_Desc {
            get {
                return ResourceManager.GetString("S050_Desc", resourceCulture);
            }
        }
        
        internal static string S051 {
            get {
                return ResourceManager.GetString("S051", resourceCulture);
            }
        }
        
        internal static string S051_Desc {
            get {
                return ResourceManager.GetString("S051_Desc", resourceCulture);
            }
        }
        
        internal static string S052 {
            get {
                return ResourceManager.GetString("S052", resourceCulture);
            }
        }
        
        internal static string S052_Desc {
            get {
                return ResourceManager.GetString("S052_Desc", resourceCulture);
            }
        }
        
        internal static string S053 {
            get {
                return ResourceManager.GetString("S053", resourceCulture);
            }
        }
        
        internal static string S053_Desc {
            get {
                return ResourceManager.GetString("S053_Desc", resourceCulture);
            }
        }
        
        internal static string S054 {
            get {
                return ResourceManager.GetString("S054", resourceCulture);
            }
        }
        
        internal static string S054_Desc {
            get {
                return ResourceManager.GetString("S054_Desc", resourceCulture);
            }
        }
        
        internal static string S055 {
            get {
                return ResourceManager.GetString("S055", resourceCulture);
            }
        }
        
        internal static string S055_Desc {
            get {
                return ResourceManager.GetString("S055_Desc", resourceCulture);
            }
        }
        
        internal static string S056 {
            get {
                return ResourceManager.GetString("S056", resourceCulture);
            }
        }
        
        internal static string S056_Desc {
            get {
                return ResourceManager.GetString("S056_Desc", resourceCulture);
            }
        }
        
        internal static string S200 {
            get {
                return ResourceManager.GetString("S200", resourceCulture);
            }
        }
        
        internal static string S200_Desc {
            get {
                return ResourceManager.GetString("S200_Desc", resourceCulture);
            }
        }
        
        internal static string S201 {
            get {
                return ResourceManager.GetString("S201", resourceCulture);
            }
        }
        
        internal static string S201_Desc {
            get {
                return ResourceManager.GetString("S201_Desc", resourceCulture);
            }
        }
        
        internal static string S202 {
            get {
                return ResourceManager.GetString("S202", resourceCulture);
            }
        }
        
        internal static string S202_Desc {
            get {
                return ResourceManager.GetString("S202_Desc", resourceCulture);
            }
        }
        
        internal static string S203 {
            get {
                return ResourceManager.GetString("S203", resourceCulture);
            }
        }
        
        internal static string S203_Desc {
            get {
                return ResourceManager.GetString("S203_Desc", resourceCulture);
            }
        }
        
        internal static string S204 {
            get {
                return ResourceManager.GetString("S204", resourceCulture);
            }
        }
        
        internal static string S204_Desc {
            get {
                return ResourceManager.GetString("S204_Desc", resourceCulture);
            }
        }
        
        internal static string S205 {
            get {
                return ResourceManager.GetString("S205", resourceCulture);
            }
        }
        
        internal static string S205_Desc {
            get {
                return ResourceManager.GetString("S205_Desc", resourceCulture);
            }
        }
        
        internal static string S206 {
            get {
                return ResourceManager.GetString("S206", resourceCulture);
            }
        }
        
        internal static string S206_Desc {
            get {
                return ResourceManager.GetString("S206_Desc", resourceCulture);
            }
        }
        
        internal static string S207 {
            get {
                return ResourceManager.GetString("S207", resourceCulture);
            }
        }
        
        internal static string S207_Desc {
            get {
                return ResourceManager.GetString("S207_Desc", resourceCulture);
            }
        }
        
        internal static string S208 {
            get {
                return ResourceManager.GetString("S208", resourceCulture);
            }
        }
        
        internal static string S208_Desc {
            get {
                return ResourceManager.GetString("S208_Desc", resourceCulture);
            }
        }
        
        internal static string S209 {
            get {
                return ResourceManager.GetString("S209", resourceCulture);
            }
        }
        
        internal static string S209_Desc {
            get {
                return ResourceManager.GetString("S209_Desc", resourceCulture);
            }
        }
        
        internal static string S210 {
            get {
                return ResourceManager.GetString("S210", resourceCulture);
            }
        }
        
        internal static string S210_Desc {
            get {
                return ResourceManager.GetString("S210_Desc", resourceCulture);
            }
        }
        
        internal static string S211 {
            get {
                return ResourceManager.GetString("S211", resourceCulture);
            }
        }
        
        internal static string S211_Desc {
            get {
                return ResourceManager.GetString("S211_Desc", resourceCulture);
            }
        }
        
        internal static string S212 {
            get {
                return ResourceManager.GetString("S212", resourceCulture);
            }
        }
        
        internal static string S212_Desc {
            get {
                return ResourceManager.GetString("S212_Desc", resourceCulture);
            }
        }
        
        internal static string S213 {
            get {
                return ResourceManager.GetString("S213", resourceCulture);
            }
        }
        
        internal static string S213_Desc {
            get {
                return ResourceManager.GetString("S213_Desc", resourceCulture);
            }
        }
        
        internal static string S214 {
            get {
                return ResourceManager.GetString("S214", resourceCulture);
            }
        }
        
        internal static string S214_Desc {
            get {
                return ResourceManager.GetString("S214_Desc", resourceCulture);
            }
        }
        
        internal static string S215 {
            get {
                return ResourceManager.GetString("S215", resourceCulture);
            }
        }
        
        internal static string S215_Desc {
            get {
                return ResourceManager.GetString("S215_Desc", resourceCulture);
            }
        }
        
        internal static string S216 {
            get {
                return ResourceManager.GetString("S216", resourceCulture);
            }
        }
        
        internal static string S216_Desc {
            get {
                return ResourceManager.GetString("S216_Desc", resourceCulture);
            }
        }
        
        internal static string S217 {
            get {
                return ResourceManager.GetString("S217", resourceCulture);
            }
        }
        
        internal static string S217_Desc {
            get {
                return ResourceManager.GetString("S217_Desc", resourceCulture);
            }
        }
        
        internal static string S218 {
            get {
                return ResourceManager.GetString("S218", resourceCulture);
            }
        }
        
        internal static string S218_Desc {
            get {
                return ResourceManager.GetString("S218_Desc", resourceCulture);
            }
        }
        
        internal static string S219 {
            get {
                return ResourceManager.GetString("S219", resourceCulture);
            }
        }
        
        internal static string S219_Desc {
            get {
                return ResourceManager.GetString("S219_Desc", resourceCulture);
            }
        }
        
        internal static string S220 {
            get {
                return ResourceManager.GetString("S220", resourceCulture);
            }
        }
        
        internal static string S220_Desc {
            get {
                return ResourceManager.GetString("S220_Desc", resourceCulture);
            }
        }
        
        internal static string S221 {
            get {
                return ResourceManager.GetString("S221", resourceCulture);
            }
        }
        
        internal static string S221_Desc {
            get {
                return ResourceManager.GetString("S221_Desc", resourceCulture);
            }
        }
        
        internal static string S222 {
            get {
                return ResourceManager.GetString("S222", resourceCulture);
            }
        }
        
        internal static string S222_Desc {
            get {
                return ResourceManager.GetString("S222_Desc", resourceCulture);
            }
        }
        
        internal static string S223 {
            get {
                return ResourceManager.GetString("S223", resourceCulture);
            }
        }
        
        internal static string S223_Desc {
            get {
                return ResourceManager.GetString("S223_Desc", resourceCulture);
            }
        }
        
        internal static string S224 {
            get {
                return ResourceManager.GetString("S224", resourceCulture);
            }
        }
        
        internal static string S224_Desc {
            get {
                return ResourceManager.GetString("S224_Desc", resourceCulture);
            }
        }
        
        internal static string S225 {
            get {
                return ResourceManager.GetString("S225", resourceCulture);
            }
        }
        
        internal static string S225_Desc {
            get {
                return ResourceManager.GetString("S225_Desc", resourceCulture);
            }
        }
        
        internal static string S226 {
            get {
                return ResourceManager.GetString("S226", resourceCulture);
            }
        }
        
        internal static string S226_Desc {
            get {
                return ResourceManager.GetString("S226_Desc", resourceCulture);
            }
        }
        
        internal static string S227 {
            get {
                return ResourceManager.GetString("S227", resourceCulture);
            }
        }
        
        internal static string S227_Desc {
            get {
                return ResourceManager.GetString("S227_Desc", resourceCulture);
            }
        }
        
        internal static string S228 {
            get {
                return ResourceManager.GetString("S228", resourceCulture);
            }
        }
        
        internal static string S228_Desc {
            get {
                return ResourceManager.GetString("S228_Desc", resourceCulture);
            }
        }
        
        internal static string S229 {
            get {
                return ResourceManager.GetString("S229", resourceCulture);
            }
        }
        
        internal static string S229_Desc {
            get {
                return ResourceManager.GetString("S229_Desc", resourceCulture);
            }
        }
        
        internal static string S230 {
            get {
                return ResourceManager.GetString("S230", resourceCulture);
            }
        }
        
        internal static string S230_Desc {
            get {
                return ResourceManager.GetString("S230_Desc", resourceCulture);
            }
        }
        
        internal static string S231 {
            get {
                return ResourceManager.GetString("S231", resourceCulture);
            }
        }
        
        internal static string S231_Desc {
            get {
                return ResourceManager.GetString("S231_Desc", resourceCulture);
            }
        }
        
        internal static string S232 {
            get {
                return ResourceManager.GetString("S232", resourceCulture);
            }
        }
        
        internal static string S232_Desc {
            get {
                return ResourceManager.GetString("S232_Desc", resourceCulture);
            }
        }
        
        internal static string S233 {
            get {
                return ResourceManager.GetString("S233", resourceCulture);
            }
        }
        
        internal static string S233_Desc {
            get {
                return ResourceManager.GetString("S233_Desc", resourceCulture);
            }
        }
        
        internal static string S234 {
            get {
                return ResourceManager.GetString("S234", resourceCulture);
            }
        }
        
        internal static string S234_Desc {
            get {
                return ResourceManager.GetString("S234_Desc", resourceCulture);
            }
        }
        
        internal static string S235 {
            get {
                return ResourceManager.GetString("S235", resourceCulture);
            }
        }
        
        internal static string S235_Desc {
            get {
                return ResourceManager.GetString("S235_Desc", resourceCulture);
            }
        }
        
        internal static string S236 {
            get {
                return ResourceManager.GetString("S236", resourceCulture);
            }
        }
        
        internal static string S236_Desc {
            get {
                return ResourceManager.GetString("S236_Desc", resourceCulture);
            }
        }
        
        internal static string S237 {
            get {
                return ResourceManager.GetString("S237", resourceCulture);
            }
        }
        
        internal static string S237_Desc {
            get {
                return ResourceManager.GetString("S237_Desc", resourceCulture);
            }
        }
        
        internal static string S238 {
            get {
                return ResourceManager.GetString("S238", resourceCulture);
            }
        }
        
        internal static string S238_Desc {
            get {
                return ResourceManager.GetString("S238_Desc", resourceCulture);
            }
        }
        
        internal static string S239 {
            get {
                return ResourceManager.GetString("S239", resourceCulture);
            }
        }
        
        internal static string S239_Desc {
            get {
                return ResourceManager.GetString("S239_Desc", resourceCulture);
            }
        }
        
        internal static string S240 {
            get {
                return ResourceManager.GetString("S240", resourceCulture);
            }
        }
        
        internal static string S240_Desc {
            get {
                return ResourceManager.GetString("S240_Desc", resourceCulture);
            }
        }
        
        internal static string S241 {
            get {
                return ResourceManager.GetString("S241", resourceCulture);
            }
        }
        
        internal static string S241_Desc {
            get {
                return ResourceManager.GetString("S241_Desc", resourceCulture);
            }
        }
        
        internal static string S242 {
            get {
                return ResourceManager.GetString("S242", resourceCulture);
            }
        }
        
        internal static string S242_Desc {
            get {
                return ResourceManager.GetString("S242_Desc", resourceCulture);
            }
        }
        
        internal static string S243 {
            get {
                return ResourceManager.GetString("S243", resourceCulture);
            }
        }
        
        internal static string S243_Desc {
            get {
                return ResourceManager.GetString("S243_Desc", resourceCulture);
            }
        }
        
        internal static string S244 {
            get {
                return ResourceManager.GetString("S244", resourceCulture);
            }
        }
        
        internal static string S244_Desc {
            get {
                return ResourceManager.GetString("S244_Desc", resourceCulture);
            }
        }
        
        internal static string S250 {
            get {
                return ResourceManager.GetString("S250", resourceCulture);
            }
        }
        
        internal static string S250_Desc {
            get {
                return ResourceManager.GetString("S250_Desc", resourceCulture);
            }
        }
        
        internal static string S300 {
            get {
                return ResourceManager.GetString("S300", resourceCulture);
            }
        }
        
        internal static string S300_Desc {
            get {
                return ResourceManager.GetString("S300_Desc", resourceCulture);
            }
        }
    }
}
