namespace PriviTro.EmbeddedResources {
    /// <summary>
    ///   A strongly-typed resource class, for looking up the text-to-speech sample announcement of a
    ///   language by its two-letter name.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class ResourceTTSSamples {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("PriviTro.EmbeddedResources.ResourceTTSSamples", typeof(ResourceTTSSamples).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
    }
}
