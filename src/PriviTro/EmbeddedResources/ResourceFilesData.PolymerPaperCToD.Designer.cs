namespace PriviTro.EmbeddedResources
{
    internal partial class ResourceFilesData {
        
        internal static byte[] Html_Javascripts_polymer_components_paper_collapse_item_paper_collapse_item_master_demo_index_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-collapse-item\\paper-collapse-item-master\\demo\\index.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_paper_collapse_item_paper_collapse_item_master_import_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-collapse-item\\paper-collapse-item-master\\import.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_paper_collapse_item_paper_collapse_item_master_index_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-collapse-item\\paper-collapse-item-master\\index.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_paper_collapse_item_paper_collapse_item_master_LICENSE {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-collapse-item\\paper-collapse-item-master\\LICENSE", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_paper_collapse_item_paper_collapse_item_master_paper_collapse_group_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-collapse-item\\paper-collapse-item-master\\paper-collapse-group.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_paper_collapse_item_paper_collapse_item_master_paper_collapse_item_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-collapse-item\\paper-collapse-item-master\\paper-collapse-item.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_paper_collapse_item_paper_collapse_item_master_README_md {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-collapse-item\\paper-collapse-item-master\\README.md", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_paper_collapse_item_paper_collapse_item_master_test_index_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-collapse-item\\paper-collapse-item-master\\test\\index.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_paper_collapse_item_paper_collapse_item_master_test_paper_collapse_group_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-collapse-item\\paper-collapse-item-master\\test\\paper-collapse-group.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_paper_collapse_item_paper_collapse_item_master_test_paper_collapse_item_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-collapse-item\\paper-collapse-item-master\\test\\paper-collapse-item.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_paper_date_picker__gitignore {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-date-picker\\.gitignore", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_paper_date_picker__jshintrc {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-date-picker\\.jshintrc", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_paper_date_picker_bower_json {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-date-picker\\bower.json", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_paper_date_picker_demo_index_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-date-picker\\demo\\index.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_paper_date_picker_demo_paper_calendar_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-date-picker\\demo\\paper-calendar.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_paper_date_picker_demo_paper_year_list_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-date-picker\\demo\\paper-year-list.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_paper_date_picker_index_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-date-picker\\index.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_paper_date_picker_item__gitignore {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-date-picker-item\\.gitignore", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_paper_date_picker_item__travis_yml {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-date-picker-item\\.travis.yml", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_paper_date_picker_item_bower_json {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-date-picker-item\\bower.json", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_paper_date_picker_item_demo_index_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-date-picker-item\\demo\\index.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_paper_date_picker_item_index_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-date-picker-item\\index.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_paper_date_picker_item_LICENSE {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-date-picker-item\\LICENSE", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_paper_date_picker_item_paper_date_picker_behaviors_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-date-picker-item\\paper-date-picker-behaviors.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_paper_date_picker_item_paper_date_picker_edit_dialog_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-date-picker-item\\paper-date-picker-edit-dialog.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_paper_date_picker_item_paper_date_picker_item_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-date-picker-item\\paper-date-picker-item.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_paper_date_picker_item_paper_datetime_picker_item_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-date-picker-item\\paper-datetime-picker-item.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_paper_date_picker_item_paper_time_picker_edit_dialog_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-date-picker-item\\paper-time-picker-edit-dialog.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_paper_date_picker_item_README_md {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-date-picker-item\\README.md", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_paper_date_picker_item_test_index_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-date-picker-item\\test\\index.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_paper_date_picker_item_test_paper_date_picker_behaviors_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-date-picker-item\\test\\paper-date-picker-behaviors.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_paper_date_picker_item_test_paper_date_picker_edit_dialog_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-date-picker-item\\test\\paper-date-picker-edit-dialog.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_paper_date_picker_item_test_paper_date_picker_item_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-date-picker-item\\test\\paper-date-picker-item.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_paper_date_picker_item_test_paper_datetime_picker_item_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-date-picker-item\\test\\paper-datetime-picker-item.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_paper_date_picker_item_test_paper_time_picker_edit_dialog_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-date-picker-item\\test\\paper-time-picker-edit-dialog.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_paper_date_picker_item_test_test_elements_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-date-picker-item\\test\\test-elements.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_paper_date_picker_LICENSE {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-date-picker\\LICENSE", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_paper_date_picker_package_json {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-date-picker\\package.json", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_paper_date_picker_paper_calendar_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-date-picker\\paper-calendar.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_paper_date_picker_paper_date_picker_dialog_style_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-date-picker\\paper-date-picker-dialog-style.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_paper_date_picker_paper_date_picker_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-date-picker\\paper-date-picker.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_paper_date_picker_paper_date_picker_icons_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-date-picker\\paper-date-picker-icons.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_paper_date_picker_paper_year_list_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-date-picker\\paper-year-list.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_paper_date_picker_README_md {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-date-picker\\README.md", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_paper_date_picker_test_index_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-date-picker\\test\\index.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_paper_date_picker_test_paper_date_picker_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-date-picker\\test\\paper-date-picker.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_paper_dialog_behavior_bower_json {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-dialog-behavior\\bower.json", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_paper_dialog_behavior_CONTRIBUTING_md {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-dialog-behavior\\CONTRIBUTING.md", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_paper_dialog_behavior_demo_index_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-dialog-behavior\\demo\\index.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_paper_dialog_behavior_demo_simple_dialog_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-dialog-behavior\\demo\\simple-dialog.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_paper_dialog_behavior_hero_svg {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-dialog-behavior\\hero.svg", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_paper_dialog_behavior_index_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-dialog-behavior\\index.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_paper_dialog_behavior_paper_dialog_behavior_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-dialog-behavior\\paper-dialog-behavior.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_paper_dialog_behavior_paper_dialog_common_css {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-dialog-behavior\\paper-dialog-common.css", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_paper_dialog_behavior_paper_dialog_shared_styles_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-dialog-behavior\\paper-dialog-shared-styles.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_paper_dialog_behavior_README_md {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-dialog-behavior\\README.md", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_paper_dialog_behavior_test_index_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-dialog-behavior\\test\\index.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_paper_dialog_behavior_test_paper_dialog_behavior_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-dialog-behavior\\test\\paper-dialog-behavior.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_paper_dialog_behavior_test_test_buttons_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-dialog-behavior\\test\\test-buttons.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_paper_dialog_behavior_test_test_dialog_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-dialog-behavior\\test\\test-dialog.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_paper_dialog_bower_json {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-dialog\\bower.json", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_paper_dialog_CONTRIBUTING_md {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-dialog\\CONTRIBUTING.md", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_paper_dialog_demo_index_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-dialog\\demo\\index.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_paper_dialog_hero_svg {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-dialog\\hero.svg", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_paper_dialog_index_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-dialog\\index.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_paper_dialog_paper_dialog_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-dialog\\paper-dialog.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_paper_dialog_README_md {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-dialog\\README.md", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_paper_dialog_scrollable_bower_json {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-dialog-scrollable\\bower.json", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_paper_dialog_scrollable_CONTRIBUTING_md {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-dialog-scrollable\\CONTRIBUTING.md", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_paper_dialog_scrollable_demo_index_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-dialog-scrollable\\demo\\index.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_paper_dialog_scrollable_hero_svg {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-dialog-scrollable\\hero.svg", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_paper_dialog_scrollable_index_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-dialog-scrollable\\index.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_paper_dialog_scrollable_paper_dialog_scrollable_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-dialog-scrollable\\paper-dialog-scrollable.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_paper_dialog_scrollable_README_md {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-dialog-scrollable\\README.md", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_paper_dialog_scrollable_test_index_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-dialog-scrollable\\test\\index.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_paper_dialog_scrollable_test_paper_dialog_scrollable_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-dialog-scrollable\\test\\paper-dialog-scrollable.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_paper_dialog_test_index_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-dialog\\test\\index.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_paper_dialog_test_paper_dialog_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-dialog\\test\\paper-dialog.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_paper_drawer_panel_bower_json {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-drawer-panel\\bower.json", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_paper_drawer_panel_CONTRIBUTING_md {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-drawer-panel\\CONTRIBUTING.md", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_paper_drawer_panel_demo_index_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-drawer-panel\\demo\\index.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_paper_drawer_panel_hero_svg {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-drawer-panel\\hero.svg", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_paper_drawer_panel_index_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-drawer-panel\\index.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_paper_drawer_panel_paper_drawer_panel_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-drawer-panel\\paper-drawer-panel.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_paper_drawer_panel_README_md {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-drawer-panel\\README.md", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_paper_drawer_panel_test_focus_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-drawer-panel\\test\\focus.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_paper_drawer_panel_test_index_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-drawer-panel\\test\\index.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_paper_drawer_panel_test_positioning_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-drawer-panel\\test\\positioning.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_paper_drawer_panel_test_small_devices_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-drawer-panel\\test\\small-devices.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_paper_dropdown_input__gitignore {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-dropdown-input\\.gitignore", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_paper_dropdown_input__travis_yml {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-dropdown-input\\.travis.yml", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_paper_dropdown_input_bower_json {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-dropdown-input\\bower.json", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_paper_dropdown_input_CONTRIBUTING_md {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-dropdown-input\\CONTRIBUTING.md", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_paper_dropdown_input_index_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-dropdown-input\\index.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_paper_dropdown_input_paper_dropdown_input_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-dropdown-input\\paper-dropdown-input.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_paper_dropdown_input_paper_dropdown_input_icons_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-dropdown-input\\paper-dropdown-input-icons.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_paper_dropdown_input_paper_dropdown_input_light_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-dropdown-input\\paper-dropdown-input-light.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_paper_dropdown_input_paper_dropdown_input_shared_styles_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-dropdown-input\\paper-dropdown-input-shared-styles.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_paper_dropdown_input_README_md {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-dropdown-input\\README.md", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_paper_dropdown_menu__gitignore {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-dropdown-menu\\.gitignore", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_paper_dropdown_menu__travis_yml {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-dropdown-menu\\.travis.yml", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_paper_dropdown_menu_bower_json {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-dropdown-menu\\bower.json", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_paper_dropdown_menu_CONTRIBUTING_md {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-dropdown-menu\\CONTRIBUTING.md", resourceCulture);
                return ((byte[])(obj));
            }
        }
    }
}
