namespace WellaVio.Properties {
    using System;
    
    
    /// <summary>
    ///   Uma classe de recurso fortemente tipado, para pesquisar cadeias de caracteres localizadas etc.
    /// </summary>
    // Essa classe foi gerada automaticamente pela classe StronglyTypedResourceBuilder
    // através de uma ferramenta como ResGen ou Visual Studio.
    // Para acrescentar ou remover um membro, edite o arquivo .ResX e execute ResGen novamente
    // com a opção /str, ou recrie o projeto do VS.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }
        
        /// <summary>
        ///   Retorna a instância de ResourceManager armazenada em cache usada por essa classe.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("WellaVio.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Substitui a propriedade CurrentUICulture do thread atual para todas as
        ///   pesquisas de recursos que usam essa classe de recurso fortemente tipado.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        /// <summary>
        ///   Pesquisa um ícone do tipo (Ícone) localizado.
        /// </summary>
        public static global::System.Drawing.Icon icon_newdoc {
            get {
                object obj = ResourceManager.GetObject("icon_newdoc", resourceCulture);
                return ((global::System.Drawing.Icon)(obj));
            }
        }
        
        /// <summary>
        ///   Pesquisa um ícone do tipo (Ícone) localizado.
        /// </summary>
        public static global::System.Drawing.Icon icon_relatorio {
            get {
                object obj = ResourceManager.GetObject("icon_relatorio", resourceCulture);
                return ((global::System.Drawing.Icon)(obj));
            }
        }
        
        /// <summary>
        ///   Pesquisa um ícone do tipo (Ícone) localizado.
        /// </summary>
        public static global::System.Drawing.Icon icon_seguranca {
            get {
                object obj = ResourceManager.GetObject("icon_seguranca", resourceCulture);
                return ((global::System.Drawing.Icon)(obj));
            }
        }
        
        /// <summary>
        ///   Pesquisa um recurso localizado do tipo System.Drawing.Bitmap.
        /// </summary>
        public static global::System.Drawing.Bitmap strike_trough {
            get {
                object obj = ResourceManager.GetObject("strike_trough", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a &lt;?xml version=&quot;1.0&quot; encoding=&quot;utf-8&quot; ?&gt;
        ///&lt;ArrayOfSoftware xmlns:xsi=&quot;http://www.w3.org/2001/XMLSchema-instance&quot; xmlns:xsd=&quot;http://www.w3.org/2001/XMLSchema&quot;&gt;
        ///  &lt;Software&gt;
        ///    &lt;AppKey&gt;1&lt;/AppKey&gt;
        ///    &lt;BGVersion&gt;3.3&lt;/BGVersion&gt;
        ///    &lt;Versao&gt;11.0.0.126&lt;/Versao&gt;
        ///    &lt;DataLanc&gt;2019-10-15T00:00:00&lt;/DataLanc&gt;
        ///    &lt;Importante&gt;true&lt;/Importante&gt;
        ///    &lt;NovasCaracteristicas&gt;2019-10-07 
        ///-=&gt; Adicionado 23 campos para consulta de Cadastro de Pessoas. 
        ///-=&gt; Adicionado Páginas com Exportação para Excel no Cadastro de Pessoa.
        ///-=&gt; Adicionado 6 campos para consulta de Pacientes. 
        ///-=&gt; Adicionado Páginas com Exportação para Excel no Cadastro de Pacientes.
        ///2019-10-11
        ///-=&gt; Adicionado 23 campos para consulta de Médicos. 
        ///-=&gt; Adicionado Páginas com Exportação em [resto da cadeia foi truncado]&quot;;.
        /// </summary>
        public static string String {
            get {
                return ResourceManager.GetString("String", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa um recurso localizado do tipo System.Drawing.Bitmap.
        /// </summary>
        public static global::System.Drawing.Bitmap tsFontFamily_Image {
            get {
                object obj = ResourceManager.GetObject("tsFontFamily_Image", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Pesquisa um recurso localizado do tipo System.Drawing.Bitmap.
        /// </summary>
        public static global::System.Drawing.Bitmap tsFontSize_Image {
            get {
                object obj = ResourceManager.GetObject("tsFontSize_Image", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Pesquisa um recurso localizado do tipo System.Drawing.Bitmap.
        /// </summary>
        public static global::System.Drawing.Bitmap undo {
            get {
                object obj = ResourceManager.GetObject("undo", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
    }
}
