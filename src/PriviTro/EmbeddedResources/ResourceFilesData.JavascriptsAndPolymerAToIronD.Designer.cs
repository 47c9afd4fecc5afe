namespace PriviTro.EmbeddedResources {
    internal partial class ResourceFilesData {
        
        internal static byte[] Html_Javascripts_JSON_QueueAllLostCalls_json {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\JSON\\QueueAllLostCalls.json", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_JSON_QueueCallback_json {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\JSON\\QueueCallback.json", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_JSON_QueueCalls_json {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\JSON\\QueueCalls.json", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_JSON_QueueList_json {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\JSON\\QueueList.json", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_JSON_QueueLostCalls_json {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\JSON\\QueueLostCalls.json", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_JSON_QueueMembers_json {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\JSON\\QueueMembers.json", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_JSON_QueueMembersListTest_json {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\JSON\\QueueMembersListTest.json", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_JSON_QueueVoicemails_json {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\JSON\\QueueVoicemails.json", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_JSON_UserOrGroupState_json {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\JSON\\UserOrGroupState.json", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_language_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\language.js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_material_callqueue_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\material.callqueue.js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_material_devices_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\material.devices.js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_material_min_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\material.min.js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_objects_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\objects.js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_admin_center_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\admin-center.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_announcements_dropdown_menu_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\announcements-dropdown-menu.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_announcements_list_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\announcements-list.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_assigned_numbers_list_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\assigned-numbers-list.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_conference_room_container_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\conference-room-container.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_default_views_calls_view_container_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\default-views-calls-view-container.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_default_views_global_calls_view_container_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\default-views-global-calls-view-container.html" +
                        "", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_default_views_groups_view_container_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\default-views-groups-view-container.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_default_views_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\default-views.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_device_container_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\device-container.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_font_roboto_bower_json {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\font-roboto\\bower.json", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_font_roboto_README_md {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\font-roboto\\README.md", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_font_roboto_roboto_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\font-roboto\\roboto.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_forwarding_destinations_dialog_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\forwarding-destinations-dialog.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_forwarding_destinations_list_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\forwarding-destinations-list.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_holidays_dialog_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\holidays-dialog.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_iron_a11y_announcer_bower_json {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\iron-a11y-announcer\\bower.json", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_iron_a11y_announcer_CONTRIBUTING_md {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\iron-a11y-announcer\\CONTRIBUTING.md", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_iron_a11y_announcer_demo_index_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\iron-a11y-announcer\\demo\\index.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_iron_a11y_announcer_demo_x_announces_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\iron-a11y-announcer\\demo\\x-announces.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_iron_a11y_announcer_index_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\iron-a11y-announcer\\index.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_iron_a11y_announcer_iron_a11y_announcer_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\iron-a11y-announcer\\iron-a11y-announcer.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_iron_a11y_announcer_README_md {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\iron-a11y-announcer\\README.md", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_iron_a11y_announcer_test_index_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\iron-a11y-announcer\\test\\index.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_iron_a11y_announcer_test_iron_a11y_announcer_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\iron-a11y-announcer\\test\\iron-a11y-announcer." +
                        "html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_iron_a11y_keys__github_ISSUE_TEMPLATE_md {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\iron-a11y-keys\\.github\\ISSUE_TEMPLATE.md", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_iron_a11y_keys__gitignore {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\iron-a11y-keys\\.gitignore", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_iron_a11y_keys__travis_yml {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\iron-a11y-keys\\.travis.yml", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_iron_a11y_keys_behavior_bower_json {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\iron-a11y-keys-behavior\\bower.json", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_iron_a11y_keys_behavior_CONTRIBUTING_md {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\iron-a11y-keys-behavior\\CONTRIBUTING.md", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_iron_a11y_keys_behavior_demo_index_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\iron-a11y-keys-behavior\\demo\\index.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_iron_a11y_keys_behavior_demo_x_key_aware_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\iron-a11y-keys-behavior\\demo\\x-key-aware.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_iron_a11y_keys_behavior_index_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\iron-a11y-keys-behavior\\index.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_iron_a11y_keys_behavior_iron_a11y_keys_behavior_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\iron-a11y-keys-behavior\\iron-a11y-keys-behavio" +
                        "r.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_iron_a11y_keys_behavior_README_md {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\iron-a11y-keys-behavior\\README.md", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_iron_a11y_keys_behavior_test_basic_test_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\iron-a11y-keys-behavior\\test\\basic-test.html" +
                        "", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_iron_a11y_keys_behavior_test_index_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\iron-a11y-keys-behavior\\test\\index.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_iron_a11y_keys_bower_json {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\iron-a11y-keys\\bower.json", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_iron_a11y_keys_CONTRIBUTING_md {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\iron-a11y-keys\\CONTRIBUTING.md", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_iron_a11y_keys_demo_index_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\iron-a11y-keys\\demo\\index.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_iron_a11y_keys_demo_x_key_aware_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\iron-a11y-keys\\demo\\x-key-aware.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_iron_a11y_keys_index_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\iron-a11y-keys\\index.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_iron_a11y_keys_iron_a11y_keys_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\iron-a11y-keys\\iron-a11y-keys.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_iron_a11y_keys_README_md {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\iron-a11y-keys\\README.md", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_iron_a11y_keys_test_basic_test_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\iron-a11y-keys\\test\\basic-test.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_iron_a11y_keys_test_index_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\iron-a11y-keys\\test\\index.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_iron_autogrow_textarea_bower_json {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\iron-autogrow-textarea\\bower.json", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_iron_autogrow_textarea_CONTRIBUTING_md {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\iron-autogrow-textarea\\CONTRIBUTING.md", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_iron_autogrow_textarea_demo_index_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\iron-autogrow-textarea\\demo\\index.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_iron_autogrow_textarea_hero_svg {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\iron-autogrow-textarea\\hero.svg", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_iron_autogrow_textarea_index_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\iron-autogrow-textarea\\index.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_iron_autogrow_textarea_iron_autogrow_textarea_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\iron-autogrow-textarea\\iron-autogrow-textarea." +
                        "html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_iron_autogrow_textarea_README_md {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\iron-autogrow-textarea\\README.md", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_iron_autogrow_textarea_test_basic_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\iron-autogrow-textarea\\test\\basic.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_iron_autogrow_textarea_test_index_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\iron-autogrow-textarea\\test\\index.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_iron_behaviors_bower_json {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\iron-behaviors\\bower.json", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_iron_behaviors_CONTRIBUTING_md {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\iron-behaviors\\CONTRIBUTING.md", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_iron_behaviors_demo_index_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\iron-behaviors\\demo\\index.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_iron_behaviors_demo_simple_button_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\iron-behaviors\\demo\\simple-button.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_iron_behaviors_index_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\iron-behaviors\\index.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_iron_behaviors_iron_button_state_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\iron-behaviors\\iron-button-state.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_iron_behaviors_iron_control_state_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\iron-behaviors\\iron-control-state.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_iron_behaviors_README_md {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\iron-behaviors\\README.md", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_iron_behaviors_test_active_state_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\iron-behaviors\\test\\active-state.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_iron_behaviors_test_disabled_state_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\iron-behaviors\\test\\disabled-state.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_iron_behaviors_test_focused_state_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\iron-behaviors\\test\\focused-state.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_iron_behaviors_test_index_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\iron-behaviors\\test\\index.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_iron_behaviors_test_test_elements_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\iron-behaviors\\test\\test-elements.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_iron_checked_element_behavior_bower_json {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\iron-checked-element-behavior\\bower.json", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_iron_checked_element_behavior_CONTRIBUTING_md {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\iron-checked-element-behavior\\CONTRIBUTING.md" +
                        "", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_iron_checked_element_behavior_demo_index_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\iron-checked-element-behavior\\demo\\index.html" +
                        "", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_iron_checked_element_behavior_demo_simple_checkbox_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\iron-checked-element-behavior\\demo\\simple-chec" +
                        "kbox.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_iron_checked_element_behavior_index_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\iron-checked-element-behavior\\index.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_iron_checked_element_behavior_iron_checked_element_behavior_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\iron-checked-element-behavior\\iron-checked-elem" +
                        "ent-behavior.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_iron_checked_element_behavior_README_md {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\iron-checked-element-behavior\\README.md", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_iron_checked_element_behavior_test_basic_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\iron-checked-element-behavior\\test\\basic.html" +
                        "", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_iron_checked_element_behavior_test_index_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\iron-checked-element-behavior\\test\\index.html" +
                        "", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_iron_checked_element_behavior_test_simple_checkbox_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\iron-checked-element-behavior\\test\\simple-chec" +
                        "kbox.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_iron_collapse_bower_json {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\iron-collapse\\bower.json", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_iron_collapse_CONTRIBUTING_md {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\iron-collapse\\CONTRIBUTING.md", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_iron_collapse_demo_index_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\iron-collapse\\demo\\index.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_iron_collapse_hero_svg {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\iron-collapse\\hero.svg", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_iron_collapse_index_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\iron-collapse\\index.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_iron_collapse_iron_collapse_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\iron-collapse\\iron-collapse.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_iron_collapse_README_md {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\iron-collapse\\README.md", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_iron_collapse_test_a11y_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\iron-collapse\\test\\a11y.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_iron_collapse_test_basic_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\iron-collapse\\test\\basic.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_iron_collapse_test_flex_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\iron-collapse\\test\\flex.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_iron_collapse_test_horizontal_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\iron-collapse\\test\\horizontal.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_iron_collapse_test_index_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\iron-collapse\\test\\index.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_iron_collapse_test_nested_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\iron-collapse\\test\\nested.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_iron_dropdown_bower_json {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\iron-dropdown\\bower.json", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_iron_dropdown_CONTRIBUTING_md {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\iron-dropdown\\CONTRIBUTING.md", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_iron_dropdown_demo_grow_height_animation_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\iron-dropdown\\demo\\grow-height-animation.html" +
                        "", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_iron_dropdown_demo_index_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\iron-dropdown\\demo\\index.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_iron_dropdown_demo_x_select_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\iron-dropdown\\demo\\x-select.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_iron_dropdown_index_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\iron-dropdown\\index.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
    }
}
