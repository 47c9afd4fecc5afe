namespace PriviTro.EmbeddedResources {
    using System;
    
    
    internal partial class ResourceFilesData {
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] Html_Javascripts_polymer_components_paper_dropdown_menu_demo_index_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-dropdown-menu\\demo\\index.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] Html_Javascripts_polymer_components_paper_dropdown_menu_index_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-dropdown-menu\\index.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] Html_Javascripts_polymer_components_paper_dropdown_menu_paper_dropdown_menu_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-dropdown-menu\\paper-dropdown-menu.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] Html_Javascripts_polymer_components_paper_dropdown_menu_paper_dropdown_menu_icons_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-dropdown-menu\\paper-dropdown-menu-icons.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] Html_Javascripts_polymer_components_paper_dropdown_menu_paper_dropdown_menu_light_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-dropdown-menu\\paper-dropdown-menu-light.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] Html_Javascripts_polymer_components_paper_dropdown_menu_paper_dropdown_menu_shared_styles_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-dropdown-menu\\paper-dropdown-menu-shared-styles.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] Html_Javascripts_polymer_components_paper_dropdown_menu_README_md {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-dropdown-menu\\README.md", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] Html_Javascripts_polymer_components_paper_dropdown_menu_test_index_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-dropdown-menu\\test\\index.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] Html_Javascripts_polymer_components_paper_dropdown_menu_test_paper_dropdown_menu_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-dropdown-menu\\test\\paper-dropdown-menu.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] Html_Javascripts_polymer_components_paper_dropdown_menu_test_paper_dropdown_menu_light_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-dropdown-menu\\test\\paper-dropdown-menu-light.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] Html_Javascripts_polymer_components_paper_fab__github_ISSUE_TEMPLATE_md {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-fab\\.github\\ISSUE_TEMPLATE.md", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] Html_Javascripts_polymer_components_paper_fab__gitignore {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-fab\\.gitignore", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] Html_Javascripts_polymer_components_paper_fab__travis_yml {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-fab\\.travis.yml", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] Html_Javascripts_polymer_components_paper_fab_bower_json {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-fab\\bower.json", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] Html_Javascripts_polymer_components_paper_fab_CONTRIBUTING_md {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-fab\\CONTRIBUTING.md", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] Html_Javascripts_polymer_components_paper_fab_demo_index_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-fab\\demo\\index.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] Html_Javascripts_polymer_components_paper_fab_index_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-fab\\index.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] Html_Javascripts_polymer_components_paper_fab_paper_fab_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-fab\\paper-fab.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] Html_Javascripts_polymer_components_paper_fab_README_md {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-fab\\README.md", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] Html_Javascripts_polymer_components_paper_fab_speed_dial__travis_yml {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-fab-speed-dial\\.travis.yml", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] Html_Javascripts_polymer_components_paper_fab_speed_dial_bower_json {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-fab-speed-dial\\bower.json", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] Html_Javascripts_polymer_components_paper_fab_speed_dial_demo_index_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-fab-speed-dial\\demo\\index.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] Html_Javascripts_polymer_components_paper_fab_speed_dial_doc_helper_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-fab-speed-dial\\doc-helper.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] Html_Javascripts_polymer_components_paper_fab_speed_dial_doc_screenshot_png {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-fab-speed-dial\\doc\\screenshot.png", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] Html_Javascripts_polymer_components_paper_fab_speed_dial_index_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-fab-speed-dial\\index.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] Html_Javascripts_polymer_components_paper_fab_speed_dial_LICENSE {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-fab-speed-dial\\LICENSE", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] Html_Javascripts_polymer_components_paper_fab_speed_dial_paper_fab_speed_dial_action_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-fab-speed-dial\\paper-fab-speed-dial-action.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] Html_Javascripts_polymer_components_paper_fab_speed_dial_paper_fab_speed_dial_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-fab-speed-dial\\paper-fab-speed-dial.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] Html_Javascripts_polymer_components_paper_fab_speed_dial_paper_fab_speed_dial_overlay_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-fab-speed-dial\\paper-fab-speed-dial-overlay.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] Html_Javascripts_polymer_components_paper_fab_speed_dial_README_md {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-fab-speed-dial\\README.md", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] Html_Javascripts_polymer_components_paper_fab_speed_dial_test_index_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-fab-speed-dial\\test\\index.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] Html_Javascripts_polymer_components_paper_fab_speed_dial_test_paper_fab_speed_dial_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-fab-speed-dial\\test\\paper-fab-speed-dial.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] Html_Javascripts_polymer_components_paper_fab_test_a11y_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-fab\\test\\a11y.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] Html_Javascripts_polymer_components_paper_fab_test_basic_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-fab\\test\\basic.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] Html_Javascripts_polymer_components_paper_fab_test_index_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-fab\\test\\index.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] Html_Javascripts_polymer_components_paper_filter_paper_filter_counter_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-filter\\paper-filter-counter.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] Html_Javascripts_polymer_components_paper_filter_paper_filter_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-filter\\paper-filter.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] Html_Javascripts_polymer_components_paper_header_panel_bower_json {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-header-panel\\bower.json", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] Html_Javascripts_polymer_components_paper_header_panel_CONTRIBUTING_md {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-header-panel\\CONTRIBUTING.md", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] Html_Javascripts_polymer_components_paper_header_panel_demo_index_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-header-panel\\demo\\index.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] Html_Javascripts_polymer_components_paper_header_panel_hero_svg {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-header-panel\\hero.svg", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] Html_Javascripts_polymer_components_paper_header_panel_index_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-header-panel\\index.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] Html_Javascripts_polymer_components_paper_header_panel_paper_header_panel_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-header-panel\\paper-header-panel.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] Html_Javascripts_polymer_components_paper_header_panel_README_md {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-header-panel\\README.md", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] Html_Javascripts_polymer_components_paper_header_panel_test_basic_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-header-panel\\test\\basic.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] Html_Javascripts_polymer_components_paper_header_panel_test_index_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-header-panel\\test\\index.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] Html_Javascripts_polymer_components_paper_icon_button__github_ISSUE_TEMPLATE_md {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-icon-button\\.github\\ISSUE_TEMPLATE.md", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] Html_Javascripts_polymer_components_paper_icon_button__gitignore {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-icon-button\\.gitignore", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] Html_Javascripts_polymer_components_paper_icon_button__travis_yml {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-icon-button\\.travis.yml", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] Html_Javascripts_polymer_components_paper_icon_button_bower_json {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-icon-button\\bower.json", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] Html_Javascripts_polymer_components_paper_icon_button_CONTRIBUTING_md {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-icon-button\\CONTRIBUTING.md", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] Html_Javascripts_polymer_components_paper_icon_button_demo_index_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-icon-button\\demo\\index.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] Html_Javascripts_polymer_components_paper_icon_button_demo_paper_icon_button_light_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-icon-button\\demo\\paper-icon-button-light.ht" +
                        "ml", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] Html_Javascripts_polymer_components_paper_icon_button_index_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-icon-button\\index.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] Html_Javascripts_polymer_components_paper_icon_button_paper_icon_button_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-icon-button\\paper-icon-button.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] Html_Javascripts_polymer_components_paper_icon_button_paper_icon_button_light_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-icon-button\\paper-icon-button-light.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] Html_Javascripts_polymer_components_paper_icon_button_README_md {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-icon-button\\README.md", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] Html_Javascripts_polymer_components_paper_icon_button_test_a11y_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-icon-button\\test\\a11y.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] Html_Javascripts_polymer_components_paper_icon_button_test_basic_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-icon-button\\test\\basic.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] Html_Javascripts_polymer_components_paper_icon_button_test_index_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-icon-button\\test\\index.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] Html_Javascripts_polymer_components_paper_input__github_ISSUE_TEMPLATE_md {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-input\\.github\\ISSUE_TEMPLATE.md", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] Html_Javascripts_polymer_components_paper_input__gitignore {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-input\\.gitignore", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] Html_Javascripts_polymer_components_paper_input__travis_yml {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-input\\.travis.yml", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] Html_Javascripts_polymer_components_paper_input_all_imports_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-input\\all-imports.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] Html_Javascripts_polymer_components_paper_input_autocomplete__gitignore {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-input-autocomplete\\.gitignore", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] Html_Javascripts_polymer_components_paper_input_autocomplete_bower_json {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-input-autocomplete\\bower.json", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] Html_Javascripts_polymer_components_paper_input_autocomplete_chips__gitignore {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-input-autocomplete-chips\\.gitignore", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] Html_Javascripts_polymer_components_paper_input_autocomplete_chips__yo_rc_json {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-input-autocomplete-chips\\.yo-rc.json", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] Html_Javascripts_polymer_components_paper_input_autocomplete_chips_bower_json {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-input-autocomplete-chips\\bower.json", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] Html_Javascripts_polymer_components_paper_input_autocomplete_chips_CONTRIBUTING_md {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-input-autocomplete-chips\\CONTRIBUTING.md", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] Html_Javascripts_polymer_components_paper_input_autocomplete_chips_demo_index_custom_chips_styles_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-input-autocomplete-chips\\demo\\index-custom-" +
                        "chips-styles.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] Html_Javascripts_polymer_components_paper_input_autocomplete_chips_demo_index_grouped_suggestions_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-input-autocomplete-chips\\demo\\index-grouped-" +
                        "suggestions.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] Html_Javascripts_polymer_components_paper_input_autocomplete_chips_demo_index_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-input-autocomplete-chips\\demo\\index.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] Html_Javascripts_polymer_components_paper_input_autocomplete_chips_index_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-input-autocomplete-chips\\index.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] Html_Javascripts_polymer_components_paper_input_autocomplete_chips_input_autocomplete_behavior_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-input-autocomplete-chips\\input-autocomplete-b" +
                        "ehavior.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] Html_Javascripts_polymer_components_paper_input_autocomplete_chips_LICENSE {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-input-autocomplete-chips\\LICENSE", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] Html_Javascripts_polymer_components_paper_input_autocomplete_chips_paper_autocomplete_results_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-input-autocomplete-chips\\paper-autocomplete-" +
                        "results.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] Html_Javascripts_polymer_components_paper_input_autocomplete_chips_paper_input_autocomplete_chips_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-input-autocomplete-chips\\paper-input-autocomp" +
                        "lete-chips.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] Html_Javascripts_polymer_components_paper_input_autocomplete_chips_paper_input_autocomplete_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-input-autocomplete-chips\\paper-input-autocomp" +
                        "lete.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] Html_Javascripts_polymer_components_paper_input_autocomplete_chips_README_md {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-input-autocomplete-chips\\README.md", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] Html_Javascripts_polymer_components_paper_input_autocomplete_chips_test_basic_test_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-input-autocomplete-chips\\test\\basic-test.htm" +
                        "l", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] Html_Javascripts_polymer_components_paper_input_autocomplete_chips_test_index_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-input-autocomplete-chips\\test\\index.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] Html_Javascripts_polymer_components_paper_input_autocomplete_demo_index_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-input-autocomplete\\demo\\index.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] Html_Javascripts_polymer_components_paper_input_autocomplete_hero_svg {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-input-autocomplete\\hero.svg", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] Html_Javascripts_polymer_components_paper_input_autocomplete_index_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-input-autocomplete\\index.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] Html_Javascripts_polymer_components_paper_input_autocomplete_LICENSE {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-input-autocomplete\\LICENSE", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] Html_Javascripts_polymer_components_paper_input_autocomplete_paper_input_autocomplete_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-input-autocomplete\\paper-input-autocomplete." +
                        "html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] Html_Javascripts_polymer_components_paper_input_autocomplete_README_md {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-input-autocomplete\\README.md", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] Html_Javascripts_polymer_components_paper_input_autocomplete_test_basic_test_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-input-autocomplete\\test\\basic-test.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] Html_Javascripts_polymer_components_paper_input_autocomplete_test_index_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-input-autocomplete\\test\\index.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] Html_Javascripts_polymer_components_paper_input_bower_json {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-input\\bower.json", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] Html_Javascripts_polymer_components_paper_input_CONTRIBUTING_md {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-input\\CONTRIBUTING.md", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] Html_Javascripts_polymer_components_paper_input_demo_index_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-input\\demo\\index.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] Html_Javascripts_polymer_components_paper_input_demo_ssn_input_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-input\\demo\\ssn-input.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] Html_Javascripts_polymer_components_paper_input_demo_ssn_validator_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-input\\demo\\ssn-validator.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] Html_Javascripts_polymer_components_paper_input_hero_svg {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-input\\hero.svg", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] Html_Javascripts_polymer_components_paper_input_index_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-input\\index.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] Html_Javascripts_polymer_components_paper_input_paper_input_addon_behavior_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-input\\paper-input-addon-behavior.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] Html_Javascripts_polymer_components_paper_input_paper_input_behavior_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-input\\paper-input-behavior.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] Html_Javascripts_polymer_components_paper_input_paper_input_char_counter_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-input\\paper-input-char-counter.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] Html_Javascripts_polymer_components_paper_input_paper_input_container_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-input\\paper-input-container.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] Html_Javascripts_polymer_components_paper_input_paper_input_error_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-input\\paper-input-error.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] Html_Javascripts_polymer_components_paper_input_paper_input_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-input\\paper-input.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] Html_Javascripts_polymer_components_paper_input_paper_textarea_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-input\\paper-textarea.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] Html_Javascripts_polymer_components_paper_input_README_md {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-input\\README.md", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] Html_Javascripts_polymer_components_paper_input_test_index_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-input\\test\\index.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
    }
}
