namespace PriviTro.EmbeddedResources {
    using System;
    
    
    /// <summary>
    ///   Eine stark typisierte Ressourcenklasse zum Suchen von lokalisierten Zeichenfolgen usw.
    /// </summary>
    internal partial class ResourceFilesData {
        
        /// <summary>
        ///   Sucht eine lokalisierte Ressource vom Typ System.Byte[].
        /// </summary>
        internal static byte[] Html_Javascripts_polymer_components_paper_tooltip_index_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-tooltip\\index.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Ressource vom Typ System.Byte[].
        /// </summary>
        internal static byte[] Html_Javascripts_polymer_components_paper_tooltip_paper_tooltip_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-tooltip\\paper-tooltip.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Ressource vom Typ System.Byte[].
        /// </summary>
        internal static byte[] Html_Javascripts_polymer_components_paper_tooltip_README_md {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-tooltip\\README.md", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Ressource vom Typ System.Byte[].
        /// </summary>
        internal static byte[] Html_Javascripts_polymer_components_paper_tooltip_test_basic_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-tooltip\\test\\basic.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Ressource vom Typ System.Byte[].
        /// </summary>
        internal static byte[] Html_Javascripts_polymer_components_paper_tooltip_test_index_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-tooltip\\test\\index.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Ressource vom Typ System.Byte[].
        /// </summary>
        internal static byte[] Html_Javascripts_polymer_components_paper_tooltip_test_test_button_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-tooltip\\test\\test-button.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Ressource vom Typ System.Byte[].
        /// </summary>
        internal static byte[] Html_Javascripts_polymer_components_polymer__gitignore {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\polymer\\.gitignore", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Ressource vom Typ System.Byte[].
        /// </summary>
        internal static byte[] Html_Javascripts_polymer_components_polymer_Backup_1_7_1__gitignore {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\polymer\\Backup 1.7.1\\.gitignore", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Ressource vom Typ System.Byte[].
        /// </summary>
        internal static byte[] Html_Javascripts_polymer_components_polymer_Backup_1_7_1_bower_json {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\polymer\\Backup 1.7.1\\bower.json", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Ressource vom Typ System.Byte[].
        /// </summary>
        internal static byte[] Html_Javascripts_polymer_components_polymer_Backup_1_7_1_build_log {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\polymer\\Backup 1.7.1\\build.log", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Ressource vom Typ System.Byte[].
        /// </summary>
        internal static byte[] Html_Javascripts_polymer_components_polymer_Backup_1_7_1_LICENSE_txt {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\polymer\\Backup 1.7.1\\LICENSE.txt", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Ressource vom Typ System.Byte[].
        /// </summary>
        internal static byte[] Html_Javascripts_polymer_components_polymer_Backup_1_7_1_polymer_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\polymer\\Backup 1.7.1\\polymer.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Ressource vom Typ System.Byte[].
        /// </summary>
        internal static byte[] Html_Javascripts_polymer_components_polymer_Backup_1_7_1_polymer_micro_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\polymer\\Backup 1.7.1\\polymer-micro.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Ressource vom Typ System.Byte[].
        /// </summary>
        internal static byte[] Html_Javascripts_polymer_components_polymer_Backup_1_7_1_polymer_mini_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\polymer\\Backup 1.7.1\\polymer-mini.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Ressource vom Typ System.Byte[].
        /// </summary>
        internal static byte[] Html_Javascripts_polymer_components_polymer_Backup_1_8_0__gitignore {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\polymer\\Backup 1.8.0\\.gitignore", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Ressource vom Typ System.Byte[].
        /// </summary>
        internal static byte[] Html_Javascripts_polymer_components_polymer_Backup_1_8_0_bower_json {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\polymer\\Backup 1.8.0\\bower.json", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Ressource vom Typ System.Byte[].
        /// </summary>
        internal static byte[] Html_Javascripts_polymer_components_polymer_Backup_1_8_0_build_log {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\polymer\\Backup 1.8.0\\build.log", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Ressource vom Typ System.Byte[].
        /// </summary>
        internal static byte[] Html_Javascripts_polymer_components_polymer_Backup_1_8_0_LICENSE_txt {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\polymer\\Backup 1.8.0\\LICENSE.txt", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Ressource vom Typ System.Byte[].
        /// </summary>
        internal static byte[] Html_Javascripts_polymer_components_polymer_Backup_1_8_0_polymer_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\polymer\\Backup 1.8.0\\polymer.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Ressource vom Typ System.Byte[].
        /// </summary>
        internal static byte[] Html_Javascripts_polymer_components_polymer_Backup_1_8_0_polymer_micro_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\polymer\\Backup 1.8.0\\polymer-micro.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Ressource vom Typ System.Byte[].
        /// </summary>
        internal static byte[] Html_Javascripts_polymer_components_polymer_Backup_1_8_0_polymer_mini_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\polymer\\Backup 1.8.0\\polymer-mini.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Ressource vom Typ System.Byte[].
        /// </summary>
        internal static byte[] Html_Javascripts_polymer_components_polymer_Backup_1_8_1__gitignore {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\polymer\\Backup 1.8.1\\.gitignore", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Ressource vom Typ System.Byte[].
        /// </summary>
        internal static byte[] Html_Javascripts_polymer_components_polymer_Backup_1_8_1_bower_json {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\polymer\\Backup 1.8.1\\bower.json", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Ressource vom Typ System.Byte[].
        /// </summary>
        internal static byte[] Html_Javascripts_polymer_components_polymer_Backup_1_8_1_build_log {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\polymer\\Backup 1.8.1\\build.log", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Ressource vom Typ System.Byte[].
        /// </summary>
        internal static byte[] Html_Javascripts_polymer_components_polymer_Backup_1_8_1_LICENSE_txt {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\polymer\\Backup 1.8.1\\LICENSE.txt", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Ressource vom Typ System.Byte[].
        /// </summary>
        internal static byte[] Html_Javascripts_polymer_components_polymer_Backup_1_8_1_polymer_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\polymer\\Backup 1.8.1\\polymer.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Ressource vom Typ System.Byte[].
        /// </summary>
        internal static byte[] Html_Javascripts_polymer_components_polymer_Backup_1_8_1_polymer_micro_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\polymer\\Backup 1.8.1\\polymer-micro.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Ressource vom Typ System.Byte[].
        /// </summary>
        internal static byte[] Html_Javascripts_polymer_components_polymer_Backup_1_8_1_polymer_mini_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\polymer\\Backup 1.8.1\\polymer-mini.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Ressource vom Typ System.Byte[].
        /// </summary>
        internal static byte[] Html_Javascripts_polymer_components_polymer_Backup_1_9_0__gitignore {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\polymer\\Backup 1.9.0\\.gitignore", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Ressource vom Typ System.Byte[].
        /// </summary>
        internal static byte[] Html_Javascripts_polymer_components_polymer_Backup_1_9_0_bower_json {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\polymer\\Backup 1.9.0\\bower.json", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Ressource vom Typ System.Byte[].
        /// </summary>
        internal static byte[] Html_Javascripts_polymer_components_polymer_Backup_1_9_0_build_log {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\polymer\\Backup 1.9.0\\build.log", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Ressource vom Typ System.Byte[].
        /// </summary>
        internal static byte[] Html_Javascripts_polymer_components_polymer_Backup_1_9_0_LICENSE_txt {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\polymer\\Backup 1.9.0\\LICENSE.txt", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Ressource vom Typ System.Byte[].
        /// </summary>
        internal static byte[] Html_Javascripts_polymer_components_polymer_Backup_1_9_0_polymer_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\polymer\\Backup 1.9.0\\polymer.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Ressource vom Typ System.Byte[].
        /// </summary>
        internal static byte[] Html_Javascripts_polymer_components_polymer_Backup_1_9_0_polymer_micro_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\polymer\\Backup 1.9.0\\polymer-micro.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Ressource vom Typ System.Byte[].
        /// </summary>
        internal static byte[] Html_Javascripts_polymer_components_polymer_Backup_1_9_0_polymer_mini_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\polymer\\Backup 1.9.0\\polymer-mini.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Ressource vom Typ System.Byte[].
        /// </summary>
        internal static byte[] Html_Javascripts_polymer_components_polymer_Backup_1_9_1__gitignore {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\polymer\\Backup 1.9.1\\.gitignore", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Ressource vom Typ System.Byte[].
        /// </summary>
        internal static byte[] Html_Javascripts_polymer_components_polymer_Backup_1_9_1_bower_json {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\polymer\\Backup 1.9.1\\bower.json", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Ressource vom Typ System.Byte[].
        /// </summary>
        internal static byte[] Html_Javascripts_polymer_components_polymer_Backup_1_9_1_build_log {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\polymer\\Backup 1.9.1\\build.log", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Ressource vom Typ System.Byte[].
        /// </summary>
        internal static byte[] Html_Javascripts_polymer_components_polymer_Backup_1_9_1_LICENSE_txt {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\polymer\\Backup 1.9.1\\LICENSE.txt", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Ressource vom Typ System.Byte[].
        /// </summary>
        internal static byte[] Html_Javascripts_polymer_components_polymer_Backup_1_9_1_polymer_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\polymer\\Backup 1.9.1\\polymer.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Ressource vom Typ System.Byte[].
        /// </summary>
        internal static byte[] Html_Javascripts_polymer_components_polymer_Backup_1_9_1_polymer_micro_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\polymer\\Backup 1.9.1\\polymer-micro.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Ressource vom Typ System.Byte[].
        /// </summary>
        internal static byte[] Html_Javascripts_polymer_components_polymer_Backup_1_9_1_polymer_mini_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\polymer\\Backup 1.9.1\\polymer-mini.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Ressource vom Typ System.Byte[].
        /// </summary>
        internal static byte[] Html_Javascripts_polymer_components_polymer_Backup_1_9_2__gitignore {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\polymer\\Backup 1.9.2\\.gitignore", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Ressource vom Typ System.Byte[].
        /// </summary>
        internal static byte[] Html_Javascripts_polymer_components_polymer_Backup_1_9_2_bower_json {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\polymer\\Backup 1.9.2\\bower.json", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Ressource vom Typ System.Byte[].
        /// </summary>
        internal static byte[] Html_Javascripts_polymer_components_polymer_Backup_1_9_2_build_log {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\polymer\\Backup 1.9.2\\build.log", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Ressource vom Typ System.Byte[].
        /// </summary>
        internal static byte[] Html_Javascripts_polymer_components_polymer_Backup_1_9_2_LICENSE_txt {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\polymer\\Backup 1.9.2\\LICENSE.txt", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Ressource vom Typ System.Byte[].
        /// </summary>
        internal static byte[] Html_Javascripts_polymer_components_polymer_Backup_1_9_2_polymer_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\polymer\\Backup 1.9.2\\polymer.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Ressource vom Typ System.Byte[].
        /// </summary>
        internal static byte[] Html_Javascripts_polymer_components_polymer_Backup_1_9_2_polymer_micro_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\polymer\\Backup 1.9.2\\polymer-micro.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Ressource vom Typ System.Byte[].
        /// </summary>
        internal static byte[] Html_Javascripts_polymer_components_polymer_Backup_1_9_2_polymer_mini_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\polymer\\Backup 1.9.2\\polymer-mini.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Ressource vom Typ System.Byte[].
        /// </summary>
        internal static byte[] Html_Javascripts_polymer_components_polymer_Backup_1_9_3__gitignore {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\polymer\\Backup 1.9.3\\.gitignore", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Ressource vom Typ System.Byte[].
        /// </summary>
        internal static byte[] Html_Javascripts_polymer_components_polymer_Backup_1_9_3_bower_json {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\polymer\\Backup 1.9.3\\bower.json", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Ressource vom Typ System.Byte[].
        /// </summary>
        internal static byte[] Html_Javascripts_polymer_components_polymer_Backup_1_9_3_build_log {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\polymer\\Backup 1.9.3\\build.log", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Ressource vom Typ System.Byte[].
        /// </summary>
        internal static byte[] Html_Javascripts_polymer_components_polymer_Backup_1_9_3_LICENSE_txt {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\polymer\\Backup 1.9.3\\LICENSE.txt", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Ressource vom Typ System.Byte[].
        /// </summary>
        internal static byte[] Html_Javascripts_polymer_components_polymer_Backup_1_9_3_polymer_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\polymer\\Backup 1.9.3\\polymer.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Ressource vom Typ System.Byte[].
        /// </summary>
        internal static byte[] Html_Javascripts_polymer_components_polymer_Backup_1_9_3_polymer_micro_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\polymer\\Backup 1.9.3\\polymer-micro.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Ressource vom Typ System.Byte[].
        /// </summary>
        internal static byte[] Html_Javascripts_polymer_components_polymer_Backup_1_9_3_polymer_mini_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\polymer\\Backup 1.9.3\\polymer-mini.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Ressource vom Typ System.Byte[].
        /// </summary>
        internal static byte[] Html_Javascripts_polymer_components_polymer_bower_json {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\polymer\\bower.json", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Ressource vom Typ System.Byte[].
        /// </summary>
        internal static byte[] Html_Javascripts_polymer_components_polymer_build_log {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\polymer\\build.log", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Ressource vom Typ System.Byte[].
        /// </summary>
        internal static byte[] Html_Javascripts_polymer_components_polymer_LICENSE_txt {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\polymer\\LICENSE.txt", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Ressource vom Typ System.Byte[].
        /// </summary>
        internal static byte[] Html_Javascripts_polymer_components_polymer_polymer_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\polymer\\polymer.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Ressource vom Typ System.Byte[].
        /// </summary>
        internal static byte[] Html_Javascripts_polymer_components_polymer_polymer_micro_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\polymer\\polymer-micro.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Ressource vom Typ System.Byte[].
        /// </summary>
        internal static byte[] Html_Javascripts_polymer_components_polymer_polymer_mini_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\polymer\\polymer-mini.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Ressource vom Typ System.Byte[].
        /// </summary>
        internal static byte[] Html_Javascripts_polymer_components_queue_list_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\queue-list.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Ressource vom Typ System.Byte[].
        /// </summary>
        internal static byte[] Html_Javascripts_polymer_components_selection_action_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\selection-action.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Ressource vom Typ System.Byte[].
        /// </summary>
        internal static byte[] Html_Javascripts_polymer_components_shared_styles_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\shared-styles.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Ressource vom Typ System.Byte[].
        /// </summary>
        internal static byte[] Html_Javascripts_polymer_components_sortable_Sortable_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\sortable\\Sortable.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Ressource vom Typ System.Byte[].
        /// </summary>
        internal static byte[] Html_Javascripts_polymer_components_sortable_Sortable_min_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\sortable\\Sortable.min.js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Ressource vom Typ System.Byte[].
        /// </summary>
        internal static byte[] Html_Javascripts_polymer_components_time_progress_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\time-progress.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Ressource vom Typ System.Byte[].
        /// </summary>
        internal static byte[] Html_Javascripts_polymer_components_time_range_behavior_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\time-range-behavior.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Ressource vom Typ System.Byte[].
        /// </summary>
        internal static byte[] Html_Javascripts_polymer_components_time_range_slider_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\time-range-slider.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Ressource vom Typ System.Byte[].
        /// </summary>
        internal static byte[] Html_Javascripts_polymer_components_toggle_icon_advanced_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\toggle-icon-advanced.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Ressource vom Typ System.Byte[].
        /// </summary>
        internal static byte[] Html_Javascripts_polymer_components_user_list_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\user-list.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Ressource vom Typ System.Byte[].
        /// </summary>
        internal static byte[] Html_Javascripts_polymer_components_web_animations_js_bower_json {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\web-animations-js\\bower.json", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Ressource vom Typ System.Byte[].
        /// </summary>
        internal static byte[] Html_Javascripts_polymer_components_web_animations_js_CONTRIBUTING_md {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\web-animations-js\\CONTRIBUTING.md", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Ressource vom Typ System.Byte[].
        /// </summary>
        internal static byte[] Html_Javascripts_polymer_components_web_animations_js_COPYING {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\web-animations-js\\COPYING", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Ressource vom Typ System.Byte[].
        /// </summary>
        internal static byte[] Html_Javascripts_polymer_components_web_animations_js_History_md {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\web-animations-js\\History.md", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Ressource vom Typ System.Byte[].
        /// </summary>
        internal static byte[] Html_Javascripts_polymer_components_web_animations_js_README_md {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\web-animations-js\\README.md", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Ressource vom Typ System.Byte[].
        /// </summary>
        internal static byte[] Html_Javascripts_polymer_components_web_animations_js_src_animation_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\web-animations-js\\src\\animation.js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Ressource vom Typ System.Byte[].
        /// </summary>
        internal static byte[] Html_Javascripts_polymer_components_web_animations_js_src_apply_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\web-animations-js\\src\\apply.js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Ressource vom Typ System.Byte[].
        /// </summary>
        internal static byte[] Html_Javascripts_polymer_components_web_animations_js_src_apply_preserving_inline_style_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\web-animations-js\\src\\apply-preserving-inline-style.js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Ressource vom Typ System.Byte[].
        /// </summary>
        internal static byte[] Html_Javascripts_polymer_components_web_animations_js_src_box_handler_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\web-animations-js\\src\\box-handler.js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Ressource vom Typ System.Byte[].
        /// </summary>
        internal static byte[] Html_Javascripts_polymer_components_web_animations_js_src_color_handler_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\web-animations-js\\src\\color-handler.js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Ressource vom Typ System.Byte[].
        /// </summary>
        internal static byte[] Html_Javascripts_polymer_components_web_animations_js_src_deprecation_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\web-animations-js\\src\\deprecation.js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Ressource vom Typ System.Byte[].
        /// </summary>
        internal static byte[] Html_Javascripts_polymer_components_web_animations_js_src_dev_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\web-animations-js\\src\\dev.js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Ressource vom Typ System.Byte[].
        /// </summary>
        internal static byte[] Html_Javascripts_polymer_components_web_animations_js_src_dimension_handler_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\web-animations-js\\src\\dimension-handler.js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Ressource vom Typ System.Byte[].
        /// </summary>
        internal static byte[] Html_Javascripts_polymer_components_web_animations_js_src_effect_callback_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\web-animations-js\\src\\effect-callback.js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Ressource vom Typ System.Byte[].
        /// </summary>
        internal static byte[] Html_Javascripts_polymer_components_web_animations_js_src_element_animatable_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\web-animations-js\\src\\element-animatable.js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Ressource vom Typ System.Byte[].
        /// </summary>
        internal static byte[] Html_Javascripts_polymer_components_web_animations_js_src_font_weight_handler_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\web-animations-js\\src\\font-weight-handler.js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Ressource vom Typ System.Byte[].
        /// </summary>
        internal static byte[] Html_Javascripts_polymer_components_web_animations_js_src_group_constructors_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\web-animations-js\\src\\group-constructors.js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Ressource vom Typ System.Byte[].
        /// </summary>
        internal static byte[] Html_Javascripts_polymer_components_web_animations_js_src_handler_utils_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\web-animations-js\\src\\handler-utils.js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Ressource vom Typ System.Byte[].
        /// </summary>
        internal static byte[] Html_Javascripts_polymer_components_web_animations_js_src_interpolation_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\web-animations-js\\src\\interpolation.js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Ressource vom Typ System.Byte[].
        /// </summary>
        internal static byte[] Html_Javascripts_polymer_components_web_animations_js_src_keyframe_effect_constructor_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\web-animations-js\\src\\keyframe-effect-constructor.js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Ressource vom Typ System.Byte[].
        /// </summary>
        internal static byte[] Html_Javascripts_polymer_components_web_animations_js_src_keyframe_effect_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\web-animations-js\\src\\keyframe-effect.js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Ressource vom Typ System.Byte[].
        /// </summary>
        internal static byte[] Html_Javascripts_polymer_components_web_animations_js_src_keyframe_interpolations_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\web-animations-js\\src\\keyframe-interpolations.js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Ressource vom Typ System.Byte[].
        /// </summary>
        internal static byte[] Html_Javascripts_polymer_components_web_animations_js_src_matrix_decomposition_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\web-animations-js\\src\\matrix-decomposition.js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Ressource vom Typ System.Byte[].
        /// </summary>
        internal static byte[] Html_Javascripts_polymer_components_web_animations_js_src_matrix_interpolation_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\web-animations-js\\src\\matrix-interpolation.js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Ressource vom Typ System.Byte[].
        /// </summary>
        internal static byte[] Html_Javascripts_polymer_components_web_animations_js_src_normalize_keyframes_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\web-animations-js\\src\\normalize-keyframes.js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Ressource vom Typ System.Byte[].
        /// </summary>
        internal static byte[] Html_Javascripts_polymer_components_web_animations_js_src_number_handler_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\web-animations-js\\src\\number-handler.js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Ressource vom Typ System.Byte[].
        /// </summary>
        internal static byte[] Html_Javascripts_polymer_components_web_animations_js_src_position_handler_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\web-animations-js\\src\\position-handler.js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Ressource vom Typ System.Byte[].
        /// </summary>
        internal static byte[] Html_Javascripts_polymer_components_web_animations_js_src_property_interpolation_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\web-animations-js\\src\\property-interpolation.js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Ressource vom Typ System.Byte[].
        /// </summary>
        internal static byte[] Html_Javascripts_polymer_components_web_animations_js_src_property_names_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\web-animations-js\\src\\property-names.js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Ressource vom Typ System.Byte[].
        /// </summary>
        internal static byte[] Html_Javascripts_polymer_components_web_animations_js_src_scope_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\web-animations-js\\src\\scope.js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Ressource vom Typ System.Byte[].
        /// </summary>
        internal static byte[] Html_Javascripts_polymer_components_web_animations_js_src_shadow_handler_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\web-animations-js\\src\\shadow-handler.js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Ressource vom Typ System.Byte[].
        /// </summary>
        internal static byte[] Html_Javascripts_polymer_components_web_animations_js_src_shape_handler_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\web-animations-js\\src\\shape-handler.js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Ressource vom Typ System.Byte[].
        /// </summary>
        internal static byte[] Html_Javascripts_polymer_components_web_animations_js_src_tick_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\web-animations-js\\src\\tick.js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Ressource vom Typ System.Byte[].
        /// </summary>
        internal static byte[] Html_Javascripts_polymer_components_web_animations_js_src_timeline_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\web-animations-js\\src\\timeline.js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Ressource vom Typ System.Byte[].
        /// </summary>
        internal static byte[] Html_Javascripts_polymer_components_web_animations_js_src_timing_utilities_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\web-animations-js\\src\\timing-utilities.js", resourceCulture);
                return ((byte[])(obj));
            }
        }
    }
}
