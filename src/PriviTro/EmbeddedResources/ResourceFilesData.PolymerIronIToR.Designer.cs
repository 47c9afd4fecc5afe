namespace PriviTro.EmbeddedResources {
    using System;
    
    
    internal partial class ResourceFilesData {

        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] Html_Javascripts_polymer_components_iron_input_CONTRIBUTING_md {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\iron-input\\CONTRIBUTING.md", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] Html_Javascripts_polymer_components_iron_input_demo_index_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\iron-input\\demo\\index.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] Html_Javascripts_polymer_components_iron_input_hero_svg {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\iron-input\\hero.svg", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] Html_Javascripts_polymer_components_iron_input_index_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\iron-input\\index.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] Html_Javascripts_polymer_components_iron_input_iron_input_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\iron-input\\iron-input.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] Html_Javascripts_polymer_components_iron_input_README_md {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\iron-input\\README.md", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] Html_Javascripts_polymer_components_iron_input_test_disabled_input_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\iron-input\\test\\disabled-input.html" +
                        "", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] Html_Javascripts_polymer_components_iron_input_test_index_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\iron-input\\test\\index.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] Html_Javascripts_polymer_components_iron_input_test_iron_input_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\iron-input\\test\\iron-input.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] Html_Javascripts_polymer_components_iron_input_test_letters_only_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\iron-input\\test\\letters-only.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] Html_Javascripts_polymer_components_iron_list__github_ISSUE_TEMPLATE_md {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\iron-list\\.github\\ISSUE_TEMPLATE.md", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] Html_Javascripts_polymer_components_iron_list__gitignore {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\iron-list\\.gitignore", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] Html_Javascripts_polymer_components_iron_list__travis_yml {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\iron-list\\.travis.yml", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] Html_Javascripts_polymer_components_iron_list_bower_json {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\iron-list\\bower.json", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] Html_Javascripts_polymer_components_iron_list_CONTRIBUTING_md {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\iron-list\\CONTRIBUTING.md", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] Html_Javascripts_polymer_components_iron_list_index_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\iron-list\\index.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] Html_Javascripts_polymer_components_iron_list_iron_list_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\iron-list\\iron-list.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] Html_Javascripts_polymer_components_iron_list_README_md {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\iron-list\\README.md", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] Html_Javascripts_polymer_components_iron_localstorage_bower_json {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\iron-localstorage\\bower.json", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] Html_Javascripts_polymer_components_iron_localstorage_CONTRIBUTING_md {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\iron-localstorage\\CONTRIBUTING.md", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] Html_Javascripts_polymer_components_iron_localstorage_demo_index_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\iron-localstorage\\demo\\index.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] Html_Javascripts_polymer_components_iron_localstorage_hero_svg {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\iron-localstorage\\hero.svg", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] Html_Javascripts_polymer_components_iron_localstorage_index_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\iron-localstorage\\index.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] Html_Javascripts_polymer_components_iron_localstorage_iron_localstorage_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\iron-localstorage\\iron-localstorage.html" +
                        "", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] Html_Javascripts_polymer_components_iron_localstorage_README_md {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\iron-localstorage\\README.md", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] Html_Javascripts_polymer_components_iron_localstorage_test_basic_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\iron-localstorage\\test\\basic.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] Html_Javascripts_polymer_components_iron_localstorage_test_index_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\iron-localstorage\\test\\index.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] Html_Javascripts_polymer_components_iron_localstorage_test_raw_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\iron-localstorage\\test\\raw.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] Html_Javascripts_polymer_components_iron_localstorage_test_value_binding_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\iron-localstorage\\test\\value-binding.h" +
                        "tml", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] Html_Javascripts_polymer_components_iron_media_query_bower_json {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\iron-media-query\\bower.json", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] Html_Javascripts_polymer_components_iron_media_query_CONTRIBUTING_md {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\iron-media-query\\CONTRIBUTING.md", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] Html_Javascripts_polymer_components_iron_media_query_demo_index_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\iron-media-query\\demo\\index.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] Html_Javascripts_polymer_components_iron_media_query_hero_svg {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\iron-media-query\\hero.svg", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] Html_Javascripts_polymer_components_iron_media_query_index_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\iron-media-query\\index.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] Html_Javascripts_polymer_components_iron_media_query_iron_media_query_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\iron-media-query\\iron-media-query.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] Html_Javascripts_polymer_components_iron_media_query_README_md {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\iron-media-query\\README.md", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] Html_Javascripts_polymer_components_iron_media_query_test_basic_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\iron-media-query\\test\\basic.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] Html_Javascripts_polymer_components_iron_media_query_test_index_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\iron-media-query\\test\\index.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] Html_Javascripts_polymer_components_iron_menu_behavior_bower_json {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\iron-menu-behavior\\bower.json", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] Html_Javascripts_polymer_components_iron_menu_behavior_CONTRIBUTING_md {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\iron-menu-behavior\\CONTRIBUTING.md", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] Html_Javascripts_polymer_components_iron_menu_behavior_demo_index_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\iron-menu-behavior\\demo\\index.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] Html_Javascripts_polymer_components_iron_menu_behavior_demo_simple_menu_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\iron-menu-behavior\\demo\\simple-menu.ht" +
                        "ml", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] Html_Javascripts_polymer_components_iron_menu_behavior_demo_simple_menubar_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\iron-menu-behavior\\demo\\simple-menubar." +
                        "html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] Html_Javascripts_polymer_components_iron_menu_behavior_index_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\iron-menu-behavior\\index.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] Html_Javascripts_polymer_components_iron_menu_behavior_iron_menu_behavior_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\iron-menu-behavior\\iron-menu-behavior.ht" +
                        "ml", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] Html_Javascripts_polymer_components_iron_menu_behavior_iron_menubar_behavior_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\iron-menu-behavior\\iron-menubar-behavior" +
                        ".html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] Html_Javascripts_polymer_components_iron_menu_behavior_README_md {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\iron-menu-behavior\\README.md", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] Html_Javascripts_polymer_components_iron_menu_behavior_test_index_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\iron-menu-behavior\\test\\index.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] Html_Javascripts_polymer_components_iron_menu_behavior_test_iron_menu_behavior_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\iron-menu-behavior\\test\\iron-menu-behav" +
                        "ior.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] Html_Javascripts_polymer_components_iron_menu_behavior_test_iron_menubar_behavior_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\iron-menu-behavior\\test\\iron-menubar-b" +
                        "ehavior.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] Html_Javascripts_polymer_components_iron_menu_behavior_test_test_menu_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\iron-menu-behavior\\test\\test-menu.htm" +
                        "l", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] Html_Javascripts_polymer_components_iron_menu_behavior_test_test_menubar_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\iron-menu-behavior\\test\\test-menubar.h" +
                        "tml", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] Html_Javascripts_polymer_components_iron_menu_behavior_test_test_nested_menu_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\iron-menu-behavior\\test\\test-nested-me" +
                        "nu.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] Html_Javascripts_polymer_components_iron_meta_bower_json {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\iron-meta\\bower.json", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] Html_Javascripts_polymer_components_iron_meta_CONTRIBUTING_md {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\iron-meta\\CONTRIBUTING.md", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] Html_Javascripts_polymer_components_iron_meta_demo_index_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\iron-meta\\demo\\index.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] Html_Javascripts_polymer_components_iron_meta_hero_svg {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\iron-meta\\hero.svg", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] Html_Javascripts_polymer_components_iron_meta_index_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\iron-meta\\index.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] Html_Javascripts_polymer_components_iron_meta_iron_meta_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\iron-meta\\iron-meta.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] Html_Javascripts_polymer_components_iron_meta_README_md {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\iron-meta\\README.md", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] Html_Javascripts_polymer_components_iron_meta_test_basic_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\iron-meta\\test\\basic.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] Html_Javascripts_polymer_components_iron_meta_test_index_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\iron-meta\\test\\index.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] Html_Javascripts_polymer_components_iron_meta_test_iron_meta_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\iron-meta\\test\\iron-meta.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] Html_Javascripts_polymer_components_iron_overlay_behavior_bower_json {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\iron-overlay-behavior\\bower.json", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] Html_Javascripts_polymer_components_iron_overlay_behavior_CONTRIBUTING_md {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\iron-overlay-behavior\\CONTRIBUTING.md", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] Html_Javascripts_polymer_components_iron_overlay_behavior_demo_index_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\iron-overlay-behavior\\demo\\index.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] Html_Javascripts_polymer_components_iron_overlay_behavior_demo_simple_overlay_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\iron-overlay-behavior\\demo\\simple-overla" +
                        "y.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] Html_Javascripts_polymer_components_iron_overlay_behavior_index_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\iron-overlay-behavior\\index.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] Html_Javascripts_polymer_components_iron_overlay_behavior_iron_focusables_helper_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\iron-overlay-behavior\\iron-focusables-hel" +
                        "per.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] Html_Javascripts_polymer_components_iron_overlay_behavior_iron_overlay_backdrop_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\iron-overlay-behavior\\iron-overlay-backdr" +
                        "op.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] Html_Javascripts_polymer_components_iron_overlay_behavior_iron_overlay_behavior_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\iron-overlay-behavior\\iron-overlay-behavi" +
                        "or.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] Html_Javascripts_polymer_components_iron_overlay_behavior_iron_overlay_manager_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\iron-overlay-behavior\\iron-overlay-manage" +
                        "r.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] Html_Javascripts_polymer_components_iron_overlay_behavior_README_md {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\iron-overlay-behavior\\README.md", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] Html_Javascripts_polymer_components_iron_overlay_behavior_test_index_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\iron-overlay-behavior\\test\\index.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] Html_Javascripts_polymer_components_iron_overlay_behavior_test_iron_focusables_helper_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\iron-overlay-behavior\\test\\iron-focusabl" +
                        "es-helper.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] Html_Javascripts_polymer_components_iron_overlay_behavior_test_iron_overlay_backdrop_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\iron-overlay-behavior\\test\\iron-overlay-" +
                        "backdrop.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] Html_Javascripts_polymer_components_iron_overlay_behavior_test_iron_overlay_behavior_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\iron-overlay-behavior\\test\\iron-overlay" +
                        "-behavior.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] Html_Javascripts_polymer_components_iron_overlay_behavior_test_test_buttons_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\iron-overlay-behavior\\test\\test-buttons" +
                        ".html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] Html_Javascripts_polymer_components_iron_overlay_behavior_test_test_buttons_wrapper_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\iron-overlay-behavior\\test\\test-buttons" +
                        "-wrapper.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] Html_Javascripts_polymer_components_iron_overlay_behavior_test_test_menu_button_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\iron-overlay-behavior\\test\\test-menu-bu" +
                        "tton.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] Html_Javascripts_polymer_components_iron_overlay_behavior_test_test_overlay_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\iron-overlay-behavior\\test\\test-overlay.h" +
                        "tml", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] Html_Javascripts_polymer_components_iron_overlay_behavior_test_test_overlay2_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\iron-overlay-behavior\\test\\test-overlay2" +
                        ".html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] Html_Javascripts_polymer_components_iron_pages__github_ISSUE_TEMPLATE_md {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\iron-pages\\.github\\ISSUE_TEMPLATE.md", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] Html_Javascripts_polymer_components_iron_pages__gitignore {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\iron-pages\\.gitignore", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] Html_Javascripts_polymer_components_iron_pages__travis_yml {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\iron-pages\\.travis.yml", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] Html_Javascripts_polymer_components_iron_pages_bower_json {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\iron-pages\\bower.json", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] Html_Javascripts_polymer_components_iron_pages_CONTRIBUTING_md {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\iron-pages\\CONTRIBUTING.md", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] Html_Javascripts_polymer_components_iron_pages_demo_index_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\iron-pages\\demo\\index.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] Html_Javascripts_polymer_components_iron_pages_hero_svg {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\iron-pages\\hero.svg", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] Html_Javascripts_polymer_components_iron_pages_index_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\iron-pages\\index.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] Html_Javascripts_polymer_components_iron_pages_iron_pages_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\iron-pages\\iron-pages.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] Html_Javascripts_polymer_components_iron_pages_README_md {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\iron-pages\\README.md", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] Html_Javascripts_polymer_components_iron_pages_test_attr_for_selected_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\iron-pages\\test\\attr-for-selected.html" +
                        "", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] Html_Javascripts_polymer_components_iron_pages_test_basic_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\iron-pages\\test\\basic.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] Html_Javascripts_polymer_components_iron_pages_test_index_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\iron-pages\\test\\index.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] Html_Javascripts_polymer_components_iron_range_behavior_bower_json {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\iron-range-behavior\\bower.json", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] Html_Javascripts_polymer_components_iron_range_behavior_CONTRIBUTING_md {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\iron-range-behavior\\CONTRIBUTING.md", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] Html_Javascripts_polymer_components_iron_range_behavior_demo_index_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\iron-range-behavior\\demo\\index.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] Html_Javascripts_polymer_components_iron_range_behavior_index_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\iron-range-behavior\\index.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] Html_Javascripts_polymer_components_iron_range_behavior_iron_range_behavior_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\iron-range-behavior\\iron-range-behavior" +
                        ".html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] Html_Javascripts_polymer_components_iron_range_behavior_README_md {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\iron-range-behavior\\README.md", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] Html_Javascripts_polymer_components_iron_range_behavior_test_basic_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\iron-range-behavior\\test\\basic.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] Html_Javascripts_polymer_components_iron_range_behavior_test_index_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\iron-range-behavior\\test\\index.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] Html_Javascripts_polymer_components_iron_range_behavior_test_x_progressbar_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\iron-range-behavior\\test\\x-progressbar." +
                        "html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] Html_Javascripts_polymer_components_iron_resizable_behavior_bower_json {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\iron-resizable-behavior\\bower.json", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] Html_Javascripts_polymer_components_iron_resizable_behavior_CONTRIBUTING_md {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\iron-resizable-behavior\\CONTRIBUTING.md", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] Html_Javascripts_polymer_components_iron_resizable_behavior_demo_index_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\iron-resizable-behavior\\demo\\index.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] Html_Javascripts_polymer_components_iron_resizable_behavior_demo_src_x_app_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\iron-resizable-behavior\\demo\\src\\x-ap" +
                        "p.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] Html_Javascripts_polymer_components_iron_resizable_behavior_index_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\iron-resizable-behavior\\index.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
    }
}
