#pragma warning disable 1591

namespace PriviTro.EmbeddedResources {
    
    
    internal partial class ResourceFilesData {

        internal static byte[] Html_Javascripts_polymer_components_paper_scroll_header_panel_demo_keep_header_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-scroll-header-panel\\demo\\keep-" +
                        "header.html", resourceCulture);
                return ((byte[])(obj));
            }
        }

        internal static byte[] Html_Javascripts_polymer_components_paper_scroll_header_panel_demo_lorem_ipsum_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-scroll-header-panel\\demo\\lorem-" +
                        "ipsum.html", resourceCulture);
                return ((byte[])(obj));
            }
        }

        internal static byte[] Html_Javascripts_polymer_components_paper_scroll_header_panel_demo_sample_content_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-scroll-header-panel\\demo\\sample-" +
                        "content.html", resourceCulture);
                return ((byte[])(obj));
            }
        }

        internal static byte[] Html_Javascripts_polymer_components_paper_scroll_header_panel_demo_toggle_fixed_header_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-scroll-header-panel\\demo\\toggle-f" +
                        "ixed-header.html", resourceCulture);
                return ((byte[])(obj));
            }
        }

        internal static byte[] Html_Javascripts_polymer_components_paper_scroll_header_panel_demo_transform_header_1_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-scroll-header-panel\\demo\\transform" +
                        "-header-1.html", resourceCulture);
                return ((byte[])(obj));
            }
        }

        internal static byte[] Html_Javascripts_polymer_components_paper_scroll_header_panel_demo_transform_header_2_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-scroll-header-panel\\demo\\transform" +
                        "-header-2.html", resourceCulture);
                return ((byte[])(obj));
            }
        }

        internal static byte[] Html_Javascripts_polymer_components_paper_scroll_header_panel_demo_transform_header_3_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-scroll-header-panel\\demo\\transform" +
                        "-header-3.html", resourceCulture);
                return ((byte[])(obj));
            }
        }

        internal static byte[] Html_Javascripts_polymer_components_paper_scroll_header_panel_demo_transform_header_4_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-scroll-header-panel\\demo\\transform" +
                        "-header-4.html", resourceCulture);
                return ((byte[])(obj));
            }
        }

        internal static byte[] Html_Javascripts_polymer_components_paper_scroll_header_panel_demo_transform_header_5_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-scroll-header-panel\\demo\\transform" +
                        "-header-5.html", resourceCulture);
                return ((byte[])(obj));
            }
        }

        internal static byte[] Html_Javascripts_polymer_components_paper_scroll_header_panel_demo_transform_header_6_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-scroll-header-panel\\demo\\transform" +
                        "-header-6.html", resourceCulture);
                return ((byte[])(obj));
            }
        }

        internal static byte[] Html_Javascripts_polymer_components_paper_scroll_header_panel_hero_svg {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-scroll-header-panel\\hero.svg", resourceCulture);
                return ((byte[])(obj));
            }
        }

        internal static byte[] Html_Javascripts_polymer_components_paper_scroll_header_panel_index_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-scroll-header-panel\\index.html", resourceCulture);
                return ((byte[])(obj));
            }
        }

        internal static byte[] Html_Javascripts_polymer_components_paper_scroll_header_panel_paper_scroll_header_panel_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-scroll-header-panel\\paper-scroll-he" +
                        "ader-panel.html", resourceCulture);
                return ((byte[])(obj));
            }
        }

        internal static byte[] Html_Javascripts_polymer_components_paper_scroll_header_panel_README_md {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-scroll-header-panel\\README.md", resourceCulture);
                return ((byte[])(obj));
            }
        }

        internal static byte[] Html_Javascripts_polymer_components_paper_scroll_header_panel_test_basic_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-scroll-header-panel\\test\\basic.html", resourceCulture);
                return ((byte[])(obj));
            }
        }

        internal static byte[] Html_Javascripts_polymer_components_paper_scroll_header_panel_test_header_state_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-scroll-header-panel\\test\\header-s" +
                        "tate.html", resourceCulture);
                return ((byte[])(obj));
            }
        }

        internal static byte[] Html_Javascripts_polymer_components_paper_scroll_header_panel_test_index_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-scroll-header-panel\\test\\index.htm" +
                        "l", resourceCulture);
                return ((byte[])(obj));
            }
        }

        internal static byte[] Html_Javascripts_polymer_components_paper_scroll_header_panel_test_scroll_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-scroll-header-panel\\test\\scroll.h" +
                        "tml", resourceCulture);
                return ((byte[])(obj));
            }
        }

        internal static byte[] Html_Javascripts_polymer_components_paper_slider__github_ISSUE_TEMPLATE_md {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-slider\\.github\\ISSUE_TEMPLATE.md" +
                        "", resourceCulture);
                return ((byte[])(obj));
            }
        }

        internal static byte[] Html_Javascripts_polymer_components_paper_slider__gitignore {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-slider\\.gitignore", resourceCulture);
                return ((byte[])(obj));
            }
        }

        internal static byte[] Html_Javascripts_polymer_components_paper_slider__travis_yml {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-slider\\.travis.yml", resourceCulture);
                return ((byte[])(obj));
            }
        }

        internal static byte[] Html_Javascripts_polymer_components_paper_slider_advanced_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-slider-advanced.html", resourceCulture);
                return ((byte[])(obj));
            }
        }

        internal static byte[] Html_Javascripts_polymer_components_paper_slider_bower_json {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-slider\\bower.json", resourceCulture);
                return ((byte[])(obj));
            }
        }

        internal static byte[] Html_Javascripts_polymer_components_paper_slider_CONTRIBUTING_md {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-slider\\CONTRIBUTING.md", resourceCulture);
                return ((byte[])(obj));
            }
        }

        internal static byte[] Html_Javascripts_polymer_components_paper_slider_demo_index_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-slider\\demo\\index.html", resourceCulture);
                return ((byte[])(obj));
            }
        }

        internal static byte[] Html_Javascripts_polymer_components_paper_slider_hero_svg {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-slider\\hero.svg", resourceCulture);
                return ((byte[])(obj));
            }
        }

        internal static byte[] Html_Javascripts_polymer_components_paper_slider_index_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-slider\\index.html", resourceCulture);
                return ((byte[])(obj));
            }
        }

        internal static byte[] Html_Javascripts_polymer_components_paper_slider_paper_slider_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-slider\\paper-slider.html", resourceCulture);
                return ((byte[])(obj));
            }
        }

        internal static byte[] Html_Javascripts_polymer_components_paper_slider_README_md {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-slider\\README.md", resourceCulture);
                return ((byte[])(obj));
            }
        }

        internal static byte[] Html_Javascripts_polymer_components_paper_slider_test_a11y_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-slider\\test\\a11y.html", resourceCulture);
                return ((byte[])(obj));
            }
        }

        internal static byte[] Html_Javascripts_polymer_components_paper_slider_test_basic_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-slider\\test\\basic.html", resourceCulture);
                return ((byte[])(obj));
            }
        }

        internal static byte[] Html_Javascripts_polymer_components_paper_slider_test_index_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-slider\\test\\index.html", resourceCulture);
                return ((byte[])(obj));
            }
        }

        internal static byte[] Html_Javascripts_polymer_components_paper_spinner_bower_json {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-spinner\\bower.json", resourceCulture);
                return ((byte[])(obj));
            }
        }

        internal static byte[] Html_Javascripts_polymer_components_paper_spinner_CONTRIBUTING_md {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-spinner\\CONTRIBUTING.md", resourceCulture);
                return ((byte[])(obj));
            }
        }

        internal static byte[] Html_Javascripts_polymer_components_paper_spinner_demo_index_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-spinner\\demo\\index.html", resourceCulture);
                return ((byte[])(obj));
            }
        }

        internal static byte[] Html_Javascripts_polymer_components_paper_spinner_hero_svg {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-spinner\\hero.svg", resourceCulture);
                return ((byte[])(obj));
            }
        }

        internal static byte[] Html_Javascripts_polymer_components_paper_spinner_index_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-spinner\\index.html", resourceCulture);
                return ((byte[])(obj));
            }
        }

        internal static byte[] Html_Javascripts_polymer_components_paper_spinner_paper_spinner_behavior_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-spinner\\paper-spinner-behavior.html" +
                        "", resourceCulture);
                return ((byte[])(obj));
            }
        }

        internal static byte[] Html_Javascripts_polymer_components_paper_spinner_paper_spinner_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-spinner\\paper-spinner.html", resourceCulture);
                return ((byte[])(obj));
            }
        }

        internal static byte[] Html_Javascripts_polymer_components_paper_spinner_paper_spinner_lite_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-spinner\\paper-spinner-lite.html", resourceCulture);
                return ((byte[])(obj));
            }
        }

        internal static byte[] Html_Javascripts_polymer_components_paper_spinner_paper_spinner_styles_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-spinner\\paper-spinner-styles.html" +
                        "", resourceCulture);
                return ((byte[])(obj));
            }
        }

        internal static byte[] Html_Javascripts_polymer_components_paper_spinner_README_md {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-spinner\\README.md", resourceCulture);
                return ((byte[])(obj));
            }
        }

        internal static byte[] Html_Javascripts_polymer_components_paper_spinner_test_index_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-spinner\\test\\index.html", resourceCulture);
                return ((byte[])(obj));
            }
        }

        internal static byte[] Html_Javascripts_polymer_components_paper_spinner_test_paper_spinner_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-spinner\\test\\paper-spinner.html", resourceCulture);
                return ((byte[])(obj));
            }
        }

        internal static byte[] Html_Javascripts_polymer_components_paper_styles__github_ISSUE_TEMPLATE_md {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-styles\\.github\\ISSUE_TEMPLATE.md", resourceCulture);
                return ((byte[])(obj));
            }
        }

        internal static byte[] Html_Javascripts_polymer_components_paper_styles__gitignore {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-styles\\.gitignore", resourceCulture);
                return ((byte[])(obj));
            }
        }

        internal static byte[] Html_Javascripts_polymer_components_paper_styles__travis_yml {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-styles\\.travis.yml", resourceCulture);
                return ((byte[])(obj));
            }
        }

        internal static byte[] Html_Javascripts_polymer_components_paper_styles_bower_json {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-styles\\bower.json", resourceCulture);
                return ((byte[])(obj));
            }
        }

        internal static byte[] Html_Javascripts_polymer_components_paper_styles_classes_global_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-styles\\classes\\global.html", resourceCulture);
                return ((byte[])(obj));
            }
        }

        internal static byte[] Html_Javascripts_polymer_components_paper_styles_classes_shadow_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-styles\\classes\\shadow.html", resourceCulture);
                return ((byte[])(obj));
            }
        }

        internal static byte[] Html_Javascripts_polymer_components_paper_styles_classes_typography_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-styles\\classes\\typography.html", resourceCulture);
                return ((byte[])(obj));
            }
        }

        internal static byte[] Html_Javascripts_polymer_components_paper_styles_color_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-styles\\color.html", resourceCulture);
                return ((byte[])(obj));
            }
        }

        internal static byte[] Html_Javascripts_polymer_components_paper_styles_CONTRIBUTING_md {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-styles\\CONTRIBUTING.md", resourceCulture);
                return ((byte[])(obj));
            }
        }

        internal static byte[] Html_Javascripts_polymer_components_paper_styles_default_theme_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-styles\\default-theme.html", resourceCulture);
                return ((byte[])(obj));
            }
        }

        internal static byte[] Html_Javascripts_polymer_components_paper_styles_demo_index_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-styles\\demo\\index.html", resourceCulture);
                return ((byte[])(obj));
            }
        }

        internal static byte[] Html_Javascripts_polymer_components_paper_styles_demo_pages_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-styles\\demo-pages.html", resourceCulture);
                return ((byte[])(obj));
            }
        }

        internal static byte[] Html_Javascripts_polymer_components_paper_styles_element_styles_paper_item_styles_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-styles\\element-styles\\paper-item-st" +
                        "yles.html", resourceCulture);
                return ((byte[])(obj));
            }
        }

        internal static byte[] Html_Javascripts_polymer_components_paper_styles_element_styles_paper_material_styles_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-styles\\element-styles\\paper-materia" +
                        "l-styles.html", resourceCulture);
                return ((byte[])(obj));
            }
        }

        internal static byte[] Html_Javascripts_polymer_components_paper_styles_index_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-styles\\index.html", resourceCulture);
                return ((byte[])(obj));
            }
        }

        internal static byte[] Html_Javascripts_polymer_components_paper_styles_paper_styles_classes_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-styles\\paper-styles-classes.html", resourceCulture);
                return ((byte[])(obj));
            }
        }

        internal static byte[] Html_Javascripts_polymer_components_paper_styles_paper_styles_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-styles\\paper-styles.html", resourceCulture);
                return ((byte[])(obj));
            }
        }

        internal static byte[] Html_Javascripts_polymer_components_paper_styles_README_md {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-styles\\README.md", resourceCulture);
                return ((byte[])(obj));
            }
        }

        internal static byte[] Html_Javascripts_polymer_components_paper_styles_shadow_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-styles\\shadow.html", resourceCulture);
                return ((byte[])(obj));
            }
        }

        internal static byte[] Html_Javascripts_polymer_components_paper_styles_typography_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-styles\\typography.html", resourceCulture);
                return ((byte[])(obj));
            }
        }

        internal static byte[] Html_Javascripts_polymer_components_paper_tabs_bower_json {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-tabs\\bower.json", resourceCulture);
                return ((byte[])(obj));
            }
        }

        internal static byte[] Html_Javascripts_polymer_components_paper_tabs_CONTRIBUTING_md {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-tabs\\CONTRIBUTING.md", resourceCulture);
                return ((byte[])(obj));
            }
        }

        internal static byte[] Html_Javascripts_polymer_components_paper_tabs_demo_index_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-tabs\\demo\\index.html", resourceCulture);
                return ((byte[])(obj));
            }
        }

        internal static byte[] Html_Javascripts_polymer_components_paper_tabs_hero_svg {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-tabs\\hero.svg", resourceCulture);
                return ((byte[])(obj));
            }
        }

        internal static byte[] Html_Javascripts_polymer_components_paper_tabs_index_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-tabs\\index.html", resourceCulture);
                return ((byte[])(obj));
            }
        }

        internal static byte[] Html_Javascripts_polymer_components_paper_tabs_paper_tab_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-tabs\\paper-tab.html", resourceCulture);
                return ((byte[])(obj));
            }
        }

        internal static byte[] Html_Javascripts_polymer_components_paper_tabs_paper_tabs_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-tabs\\paper-tabs.html", resourceCulture);
                return ((byte[])(obj));
            }
        }

        internal static byte[] Html_Javascripts_polymer_components_paper_tabs_paper_tabs_icons_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-tabs\\paper-tabs-icons.html", resourceCulture);
                return ((byte[])(obj));
            }
        }

        internal static byte[] Html_Javascripts_polymer_components_paper_tabs_README_md {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-tabs\\README.md", resourceCulture);
                return ((byte[])(obj));
            }
        }

        internal static byte[] Html_Javascripts_polymer_components_paper_tabs_test_attr_for_selected_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-tabs\\test\\attr-for-selected.html", resourceCulture);
                return ((byte[])(obj));
            }
        }

        internal static byte[] Html_Javascripts_polymer_components_paper_tabs_test_basic_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-tabs\\test\\basic.html", resourceCulture);
                return ((byte[])(obj));
            }
        }

        internal static byte[] Html_Javascripts_polymer_components_paper_tabs_test_index_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-tabs\\test\\index.html", resourceCulture);
                return ((byte[])(obj));
            }
        }

        internal static byte[] Html_Javascripts_polymer_components_paper_tabs_test_links_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-tabs\\test\\links.html", resourceCulture);
                return ((byte[])(obj));
            }
        }

        internal static byte[] Html_Javascripts_polymer_components_paper_toast_bower_json {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-toast\\bower.json", resourceCulture);
                return ((byte[])(obj));
            }
        }

        internal static byte[] Html_Javascripts_polymer_components_paper_toast_CONTRIBUTING_md {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-toast\\CONTRIBUTING.md", resourceCulture);
                return ((byte[])(obj));
            }
        }

        internal static byte[] Html_Javascripts_polymer_components_paper_toast_demo_index_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-toast\\demo\\index.html", resourceCulture);
                return ((byte[])(obj));
            }
        }

        internal static byte[] Html_Javascripts_polymer_components_paper_toast_hero_svg {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-toast\\hero.svg", resourceCulture);
                return ((byte[])(obj));
            }
        }

        internal static byte[] Html_Javascripts_polymer_components_paper_toast_index_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-toast\\index.html", resourceCulture);
                return ((byte[])(obj));
            }
        }

        internal static byte[] Html_Javascripts_polymer_components_paper_toast_paper_toast_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-toast\\paper-toast.html", resourceCulture);
                return ((byte[])(obj));
            }
        }

        internal static byte[] Html_Javascripts_polymer_components_paper_toast_README_md {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-toast\\README.md", resourceCulture);
                return ((byte[])(obj));
            }
        }

        internal static byte[] Html_Javascripts_polymer_components_paper_toast_test_basic_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-toast\\test\\basic.html", resourceCulture);
                return ((byte[])(obj));
            }
        }

        internal static byte[] Html_Javascripts_polymer_components_paper_toast_test_index_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-toast\\test\\index.html", resourceCulture);
                return ((byte[])(obj));
            }
        }

        internal static byte[] Html_Javascripts_polymer_components_paper_toggle_button__github_ISSUE_TEMPLATE_md {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-toggle-button\\.github\\ISSUE_TEMPLAT" +
                        "E.md", resourceCulture);
                return ((byte[])(obj));
            }
        }

        internal static byte[] Html_Javascripts_polymer_components_paper_toggle_button__gitignore {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-toggle-button\\.gitignore", resourceCulture);
                return ((byte[])(obj));
            }
        }

        internal static byte[] Html_Javascripts_polymer_components_paper_toggle_button__travis_yml {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-toggle-button\\.travis.yml", resourceCulture);
                return ((byte[])(obj));
            }
        }

        internal static byte[] Html_Javascripts_polymer_components_paper_toggle_button_bower_json {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-toggle-button\\bower.json", resourceCulture);
                return ((byte[])(obj));
            }
        }

        internal static byte[] Html_Javascripts_polymer_components_paper_toggle_button_CONTRIBUTING_md {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-toggle-button\\CONTRIBUTING.md", resourceCulture);
                return ((byte[])(obj));
            }
        }

        internal static byte[] Html_Javascripts_polymer_components_paper_toggle_button_demo_index_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-toggle-button\\demo\\index.html", resourceCulture);
                return ((byte[])(obj));
            }
        }

        internal static byte[] Html_Javascripts_polymer_components_paper_toggle_button_hero_svg {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-toggle-button\\hero.svg", resourceCulture);
                return ((byte[])(obj));
            }
        }

        internal static byte[] Html_Javascripts_polymer_components_paper_toggle_button_index_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-toggle-button\\index.html", resourceCulture);
                return ((byte[])(obj));
            }
        }

        internal static byte[] Html_Javascripts_polymer_components_paper_toggle_button_paper_toggle_button_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-toggle-button\\paper-toggle-button.ht" +
                        "ml", resourceCulture);
                return ((byte[])(obj));
            }
        }

        internal static byte[] Html_Javascripts_polymer_components_paper_toggle_button_README_md {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-toggle-button\\README.md", resourceCulture);
                return ((byte[])(obj));
            }
        }

        internal static byte[] Html_Javascripts_polymer_components_paper_toggle_button_test_basic_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-toggle-button\\test\\basic.html", resourceCulture);
                return ((byte[])(obj));
            }
        }

        internal static byte[] Html_Javascripts_polymer_components_paper_toggle_button_test_index_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-toggle-button\\test\\index.html", resourceCulture);
                return ((byte[])(obj));
            }
        }

        internal static byte[] Html_Javascripts_polymer_components_paper_toolbar_bower_json {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-toolbar\\bower.json", resourceCulture);
                return ((byte[])(obj));
            }
        }

        internal static byte[] Html_Javascripts_polymer_components_paper_toolbar_CONTRIBUTING_md {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-toolbar\\CONTRIBUTING.md", resourceCulture);
                return ((byte[])(obj));
            }
        }

        internal static byte[] Html_Javascripts_polymer_components_paper_toolbar_demo_index_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-toolbar\\demo\\index.html", resourceCulture);
                return ((byte[])(obj));
            }
        }

        internal static byte[] Html_Javascripts_polymer_components_paper_toolbar_index_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-toolbar\\index.html", resourceCulture);
                return ((byte[])(obj));
            }
        }

        internal static byte[] Html_Javascripts_polymer_components_paper_toolbar_paper_toolbar_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-toolbar\\paper-toolbar.html", resourceCulture);
                return ((byte[])(obj));
            }
        }

        internal static byte[] Html_Javascripts_polymer_components_paper_toolbar_README_md {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-toolbar\\README.md", resourceCulture);
                return ((byte[])(obj));
            }
        }

        internal static byte[] Html_Javascripts_polymer_components_paper_toolbar_test_index_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-toolbar\\test\\index.html", resourceCulture);
                return ((byte[])(obj));
            }
        }

        internal static byte[] Html_Javascripts_polymer_components_paper_toolbar_test_paper_toolbar_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-toolbar\\test\\paper-toolbar.html", resourceCulture);
                return ((byte[])(obj));
            }
        }

        internal static byte[] Html_Javascripts_polymer_components_paper_tooltip_bower_json {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-tooltip\\bower.json", resourceCulture);
                return ((byte[])(obj));
            }
        }

        internal static byte[] Html_Javascripts_polymer_components_paper_tooltip_CONTRIBUTING_md {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-tooltip\\CONTRIBUTING.md", resourceCulture);
                return ((byte[])(obj));
            }
        }

        internal static byte[] Html_Javascripts_polymer_components_paper_tooltip_demo_index_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-tooltip\\demo\\index.html", resourceCulture);
                return ((byte[])(obj));
            }
        }

        internal static byte[] Html_Javascripts_polymer_components_paper_tooltip_demo_test_button_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-tooltip\\demo\\test-button.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
    }
}

#pragma warning restore 1591
