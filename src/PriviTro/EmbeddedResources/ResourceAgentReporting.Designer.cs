namespace PriviTro.EmbeddedResources {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class ResourceAgentReporting {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal ResourceAgentReporting() {
        }
        
        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("PriviTro.EmbeddedResources.ResourceAgentReporting", typeof(ResourceAgentReporting).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Overrides the current thread's CurrentUICulture property for all
        ///   resource lookups using this strongly typed resource class.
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
        
        internal static byte[] Html_Options_AgentReporting_config_json {
            get {
                object obj = ResourceManager.GetObject("Html\\Options\\AgentReporting\\config.json", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Options_AgentReporting_index_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Options\\AgentReporting\\index.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Options_AgentReporting_node_modules__polymer_font_roboto_roboto_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Options\\AgentReporting\\node_modules\\@polymer\\font-roboto\\roboto.js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Options_AgentReporting_node_modules__polymer_iron_a11y_announcer_iron_a11y_announcer_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Options\\AgentReporting\\node_modules\\@polymer\\iron-a11y-announcer\\iron-a11y-" +
                        "announcer.js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Options_AgentReporting_node_modules__polymer_iron_a11y_keys_behavior_iron_a11y_keys_behavior_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Options\\AgentReporting\\node_modules\\@polymer\\iron-a11y-keys-behavior\\iron-a1" +
                        "1y-keys-behavior.js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Options_AgentReporting_node_modules__polymer_iron_behaviors_iron_button_state_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Options\\AgentReporting\\node_modules\\@polymer\\iron-behaviors\\iron-button-state" +
                        ".js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Options_AgentReporting_node_modules__polymer_iron_behaviors_iron_control_state_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Options\\AgentReporting\\node_modules\\@polymer\\iron-behaviors\\iron-control-stat" +
                        "e.js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Options_AgentReporting_node_modules__polymer_iron_checked_element_behavior_iron_checked_element_behavior_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Options\\AgentReporting\\node_modules\\@polymer\\iron-checked-element-behavior\\iro" +
                        "n-checked-element-behavior.js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Options_AgentReporting_node_modules__polymer_iron_dropdown_iron_dropdown_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Options\\AgentReporting\\node_modules\\@polymer\\iron-dropdown\\iron-dropdown.js" +
                        "", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Options_AgentReporting_node_modules__polymer_iron_fit_behavior_iron_fit_behavior_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Options\\AgentReporting\\node_modules\\@polymer\\iron-fit-behavior\\iron-fit-beha" +
                        "vior.js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Options_AgentReporting_node_modules__polymer_iron_flex_layout_iron_flex_layout_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Options\\AgentReporting\\node_modules\\@polymer\\iron-flex-layout\\iron-flex-layo" +
                        "ut.js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Options_AgentReporting_node_modules__polymer_iron_form_element_behavior_iron_form_element_behavior_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Options\\AgentReporting\\node_modules\\@polymer\\iron-form-element-behavior\\iron-" +
                        "form-element-behavior.js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Options_AgentReporting_node_modules__polymer_iron_icon_iron_icon_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Options\\AgentReporting\\node_modules\\@polymer\\iron-icon\\iron-icon.js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Options_AgentReporting_node_modules__polymer_iron_icons_av_icons_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Options\\AgentReporting\\node_modules\\@polymer\\iron-icons\\av-icons.js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Options_AgentReporting_node_modules__polymer_iron_icons_communication_icons_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Options\\AgentReporting\\node_modules\\@polymer\\iron-icons\\communication-icons.js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Options_AgentReporting_node_modules__polymer_iron_icons_device_icons_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Options\\AgentReporting\\node_modules\\@polymer\\iron-icons\\device-icons.js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Options_AgentReporting_node_modules__polymer_iron_icons_editor_icons_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Options\\AgentReporting\\node_modules\\@polymer\\iron-icons\\editor-icons.js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Options_AgentReporting_node_modules__polymer_iron_icons_image_icons_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Options\\AgentReporting\\node_modules\\@polymer\\iron-icons\\image-icons.js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Options_AgentReporting_node_modules__polymer_iron_icons_iron_icons_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Options\\AgentReporting\\node_modules\\@polymer\\iron-icons\\iron-icons.js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Options_AgentReporting_node_modules__polymer_iron_icons_notification_icons_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Options\\AgentReporting\\node_modules\\@polymer\\iron-icons\\notification-icons." +
                        "js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Options_AgentReporting_node_modules__polymer_iron_icons_social_icons_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Options\\AgentReporting\\node_modules\\@polymer\\iron-icons\\social-icons.js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Options_AgentReporting_node_modules__polymer_iron_iconset_svg_iron_iconset_svg_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Options\\AgentReporting\\node_modules\\@polymer\\iron-iconset-svg\\iron-iconset-sv" +
                        "g.js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Options_AgentReporting_node_modules__polymer_iron_input_iron_input_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Options\\AgentReporting\\node_modules\\@polymer\\iron-input\\iron-input.js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Options_AgentReporting_node_modules__polymer_iron_menu_behavior_iron_menu_behavior_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Options\\AgentReporting\\node_modules\\@polymer\\iron-menu-behavior\\iron-menu-beh" +
                        "avior.js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Options_AgentReporting_node_modules__polymer_iron_meta_iron_meta_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Options\\AgentReporting\\node_modules\\@polymer\\iron-meta\\iron-meta.js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Options_AgentReporting_node_modules__polymer_iron_overlay_behavior_iron_focusables_helper_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Options\\AgentReporting\\node_modules\\@polymer\\iron-overlay-behavior\\iron-focus" +
                        "ables-helper.js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Options_AgentReporting_node_modules__polymer_iron_overlay_behavior_iron_overlay_backdrop_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Options\\AgentReporting\\node_modules\\@polymer\\iron-overlay-behavior\\iron-overlay" +
                        "-backdrop.js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Options_AgentReporting_node_modules__polymer_iron_overlay_behavior_iron_overlay_behavior_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Options\\AgentReporting\\node_modules\\@polymer\\iron-overlay-behavior\\iron-overlay" +
                        "-behavior.js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Options_AgentReporting_node_modules__polymer_iron_overlay_behavior_iron_overlay_manager_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Options\\AgentReporting\\node_modules\\@polymer\\iron-overlay-behavior\\iron-overlay" +
                        "-manager.js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Options_AgentReporting_node_modules__polymer_iron_overlay_behavior_iron_scroll_manager_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Options\\AgentReporting\\node_modules\\@polymer\\iron-overlay-behavior\\iron-scroll" +
                        "-manager.js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Options_AgentReporting_node_modules__polymer_iron_resizable_behavior_iron_resizable_behavior_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Options\\AgentReporting\\node_modules\\@polymer\\iron-resizable-behavior\\iron-resizable-" +
                        "behavior.js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Options_AgentReporting_node_modules__polymer_iron_selector_iron_multi_selectable_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Options\\AgentReporting\\node_modules\\@polymer\\iron-selector\\iron-multi-selectab" +
                        "le.js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Options_AgentReporting_node_modules__polymer_iron_selector_iron_selectable_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Options\\AgentReporting\\node_modules\\@polymer\\iron-selector\\iron-selectable.js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Options_AgentReporting_node_modules__polymer_iron_selector_iron_selection_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Options\\AgentReporting\\node_modules\\@polymer\\iron-selector\\iron-selection.js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Options_AgentReporting_node_modules__polymer_iron_validatable_behavior_iron_validatable_behavior_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Options\\AgentReporting\\node_modules\\@polymer\\iron-validatable-behavior\\iron-" +
                        "validatable-behavior.js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Options_AgentReporting_node_modules__polymer_neon_animation_animations_fade_in_animation_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Options\\AgentReporting\\node_modules\\@polymer\\neon-animation\\animations\\fade-in" +
                        "-animation.js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Options_AgentReporting_node_modules__polymer_neon_animation_animations_fade_out_animation_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Options\\AgentReporting\\node_modules\\@polymer\\neon-animation\\animations\\fade-ou" +
                        "t-animation.js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Options_AgentReporting_node_modules__polymer_neon_animation_neon_animatable_behavior_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Options\\AgentReporting\\node_modules\\@polymer\\neon-animation\\neon-animatable-beha" +
                        "vior.js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Options_AgentReporting_node_modules__polymer_neon_animation_neon_animation_behavior_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Options\\AgentReporting\\node_modules\\@polymer\\neon-animation\\neon-animation-beha" +
                        "vior.js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Options_AgentReporting_node_modules__polymer_neon_animation_neon_animation_runner_behavior_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Options\\AgentReporting\\node_modules\\@polymer\\neon-animation\\neon-animation-runne" +
                        "r-behavior.js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Options_AgentReporting_node_modules__polymer_paper_behaviors_paper_checked_element_behavior_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Options\\AgentReporting\\node_modules\\@polymer\\paper-behaviors\\paper-checked-elem" +
                        "ent-behavior.js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Options_AgentReporting_node_modules__polymer_paper_behaviors_paper_inky_focus_behavior_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Options\\AgentReporting\\node_modules\\@polymer\\paper-behaviors\\paper-inky-focus-be" +
                        "havior.js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Options_AgentReporting_node_modules__polymer_paper_behaviors_paper_ripple_behavior_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Options\\AgentReporting\\node_modules\\@polymer\\paper-behaviors\\paper-ripple-behavi" +
                        "or.js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Options_AgentReporting_node_modules__polymer_paper_checkbox_paper_checkbox_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Options\\AgentReporting\\node_modules\\@polymer\\paper-checkbox\\paper-checkbox.js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Options_AgentReporting_node_modules__polymer_paper_dropdown_menu_paper_dropdown_menu_icons_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Options\\AgentReporting\\node_modules\\@polymer\\paper-dropdown-menu\\paper-dropdown-" +
                        "menu-icons.js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Options_AgentReporting_node_modules__polymer_paper_dropdown_menu_paper_dropdown_menu_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Options\\AgentReporting\\node_modules\\@polymer\\paper-dropdown-menu\\paper-dropdown" +
                        "-menu.js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Options_AgentReporting_node_modules__polymer_paper_dropdown_menu_paper_dropdown_menu_shared_styles_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Options\\AgentReporting\\node_modules\\@polymer\\paper-dropdown-menu\\paper-dropdown" +
                        "-menu-shared-styles.js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Options_AgentReporting_node_modules__polymer_paper_input_paper_input_addon_behavior_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Options\\AgentReporting\\node_modules\\@polymer\\paper-input\\paper-input-addon-beh" +
                        "avior.js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Options_AgentReporting_node_modules__polymer_paper_input_paper_input_behavior_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Options\\AgentReporting\\node_modules\\@polymer\\paper-input\\paper-input-behavior.j" +
                        "s", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Options_AgentReporting_node_modules__polymer_paper_input_paper_input_char_counter_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Options\\AgentReporting\\node_modules\\@polymer\\paper-input\\paper-input-char-count" +
                        "er.js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Options_AgentReporting_node_modules__polymer_paper_input_paper_input_container_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Options\\AgentReporting\\node_modules\\@polymer\\paper-input\\paper-input-container." +
                        "js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Options_AgentReporting_node_modules__polymer_paper_input_paper_input_error_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Options\\AgentReporting\\node_modules\\@polymer\\paper-input\\paper-input-error.js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Options_AgentReporting_node_modules__polymer_paper_input_paper_input_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Options\\AgentReporting\\node_modules\\@polymer\\paper-input\\paper-input.js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Options_AgentReporting_node_modules__polymer_paper_item_paper_icon_item_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Options\\AgentReporting\\node_modules\\@polymer\\paper-item\\paper-icon-item.js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Options_AgentReporting_node_modules__polymer_paper_item_paper_item_behavior_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Options\\AgentReporting\\node_modules\\@polymer\\paper-item\\paper-item-behavior.js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Options_AgentReporting_node_modules__polymer_paper_item_paper_item_body_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Options\\AgentReporting\\node_modules\\@polymer\\paper-item\\paper-item-body.js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Options_AgentReporting_node_modules__polymer_paper_item_paper_item_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Options\\AgentReporting\\node_modules\\@polymer\\paper-item\\paper-item.js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Options_AgentReporting_node_modules__polymer_paper_item_paper_item_shared_styles_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Options\\AgentReporting\\node_modules\\@polymer\\paper-item\\paper-item-shared-style" +
                        "s.js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Options_AgentReporting_node_modules__polymer_paper_listbox_paper_listbox_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Options\\AgentReporting\\node_modules\\@polymer\\paper-listbox\\paper-listbox.js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Options_AgentReporting_node_modules__polymer_paper_menu_button_paper_menu_button_animations_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Options\\AgentReporting\\node_modules\\@polymer\\paper-menu-button\\paper-menu-butto" +
                        "n-animations.js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Options_AgentReporting_node_modules__polymer_paper_menu_button_paper_menu_button_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Options\\AgentReporting\\node_modules\\@polymer\\paper-menu-button\\paper-menu-butto" +
                        "n.js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Options_AgentReporting_node_modules__polymer_paper_ripple_paper_ripple_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Options\\AgentReporting\\node_modules\\@polymer\\paper-ripple\\paper-ripple.js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Options_AgentReporting_node_modules__polymer_paper_styles_color_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Options\\AgentReporting\\node_modules\\@polymer\\paper-styles\\color.js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Options_AgentReporting_node_modules__polymer_paper_styles_default_theme_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Options\\AgentReporting\\node_modules\\@polymer\\paper-styles\\default-theme.js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Options_AgentReporting_node_modules__polymer_paper_styles_paper_styles_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Options\\AgentReporting\\node_modules\\@polymer\\paper-styles\\paper-styles.js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Options_AgentReporting_node_modules__polymer_paper_styles_shadow_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Options\\AgentReporting\\node_modules\\@polymer\\paper-styles\\shadow.js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Options_AgentReporting_node_modules__polymer_paper_styles_typography_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Options\\AgentReporting\\node_modules\\@polymer\\paper-styles\\typography.js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Options_AgentReporting_node_modules__polymer_paper_toggle_button_paper_toggle_button_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Options\\AgentReporting\\node_modules\\@polymer\\paper-toggle-button\\paper-toggle-b" +
                        "utton.js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Options_AgentReporting_node_modules__polymer_paper_tooltip_paper_tooltip_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Options\\AgentReporting\\node_modules\\@polymer\\paper-tooltip\\paper-tooltip.js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Options_AgentReporting_node_modules__polymer_polymer_lib_elements_array_selector_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Options\\AgentReporting\\node_modules\\@polymer\\polymer\\lib\\elements\\array-selec" +
                        "tor.js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Options_AgentReporting_node_modules__polymer_polymer_lib_elements_custom_style_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Options\\AgentReporting\\node_modules\\@polymer\\polymer\\lib\\elements\\custom-style" +
                        ".js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Options_AgentReporting_node_modules__polymer_polymer_lib_elements_dom_bind_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Options\\AgentReporting\\node_modules\\@polymer\\polymer\\lib\\elements\\dom-bind.js" +
                        "", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Options_AgentReporting_node_modules__polymer_polymer_lib_elements_dom_if_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Options\\AgentReporting\\node_modules\\@polymer\\polymer\\lib\\elements\\dom-if.js" +
                        "", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Options_AgentReporting_node_modules__polymer_polymer_lib_elements_dom_module_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Options\\AgentReporting\\node_modules\\@polymer\\polymer\\lib\\elements\\dom-module" +
                        ".js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Options_AgentReporting_node_modules__polymer_polymer_lib_elements_dom_repeat_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Options\\AgentReporting\\node_modules\\@polymer\\polymer\\lib\\elements\\dom-repeat" +
                        ".js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Options_AgentReporting_node_modules__polymer_polymer_lib_legacy_class_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Options\\AgentReporting\\node_modules\\@polymer\\polymer\\lib\\legacy\\class.js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Options_AgentReporting_node_modules__polymer_polymer_lib_legacy_legacy_element_mixin_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Options\\AgentReporting\\node_modules\\@polymer\\polymer\\lib\\legacy\\legacy-eleme" +
                        "nt-mixin.js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Options_AgentReporting_node_modules__polymer_polymer_lib_legacy_mutable_data_behavior_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Options\\AgentReporting\\node_modules\\@polymer\\polymer\\lib\\legacy\\mutable-data" +
                        "-behavior.js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Options_AgentReporting_node_modules__polymer_polymer_lib_legacy_polymer_dom_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Options\\AgentReporting\\node_modules\\@polymer\\polymer\\lib\\legacy\\polymer.dom." +
                        "js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Options_AgentReporting_node_modules__polymer_polymer_lib_legacy_polymer_fn_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Options\\AgentReporting\\node_modules\\@polymer\\polymer\\lib\\legacy\\polymer-fn.js" +
                        "", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Options_AgentReporting_node_modules__polymer_polymer_lib_legacy_templatizer_behavior_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Options\\AgentReporting\\node_modules\\@polymer\\polymer\\lib\\legacy\\templatizer-beha" +
                        "vior.js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Options_AgentReporting_node_modules__polymer_polymer_lib_mixins_dir_mixin_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Options\\AgentReporting\\node_modules\\@polymer\\polymer\\lib\\mixins\\dir-mixin.js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Options_AgentReporting_node_modules__polymer_polymer_lib_mixins_disable_upgrade_mixin_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Options\\AgentReporting\\node_modules\\@polymer\\polymer\\lib\\mixins\\disable-upgrade" +
                        "-mixin.js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Options_AgentReporting_node_modules__polymer_polymer_lib_mixins_element_mixin_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Options\\AgentReporting\\node_modules\\@polymer\\polymer\\lib\\mixins\\element-mixin." +
                        "js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Options_AgentReporting_node_modules__polymer_polymer_lib_mixins_gesture_event_listeners_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Options\\AgentReporting\\node_modules\\@polymer\\polymer\\lib\\mixins\\gesture-even" +
                        "t-listeners.js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Options_AgentReporting_node_modules__polymer_polymer_lib_mixins_mutable_data_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Options\\AgentReporting\\node_modules\\@polymer\\polymer\\lib\\mixins\\mutable-data.j" +
                        "s", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Options_AgentReporting_node_modules__polymer_polymer_lib_mixins_properties_changed_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Options\\AgentReporting\\node_modules\\@polymer\\polymer\\lib\\mixins\\properties-" +
                        "changed.js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Options_AgentReporting_node_modules__polymer_polymer_lib_mixins_properties_mixin_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Options\\AgentReporting\\node_modules\\@polymer\\polymer\\lib\\mixins\\properties-mi" +
                        "xin.js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Options_AgentReporting_node_modules__polymer_polymer_lib_mixins_property_accessors_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Options\\AgentReporting\\node_modules\\@polymer\\polymer\\lib\\mixins\\property-acc" +
                        "essors.js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Options_AgentReporting_node_modules__polymer_polymer_lib_mixins_property_effects_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Options\\AgentReporting\\node_modules\\@polymer\\polymer\\lib\\mixins\\property-eff" +
                        "ects.js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Options_AgentReporting_node_modules__polymer_polymer_lib_mixins_template_stamp_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Options\\AgentReporting\\node_modules\\@polymer\\polymer\\lib\\mixins\\template-stam" +
                        "p.js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Options_AgentReporting_node_modules__polymer_polymer_lib_utils_array_splice_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Options\\AgentReporting\\node_modules\\@polymer\\polymer\\lib\\utils\\array-splice.js" +
                        "", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Options_AgentReporting_node_modules__polymer_polymer_lib_utils_async_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Options\\AgentReporting\\node_modules\\@polymer\\polymer\\lib\\utils\\async.js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Options_AgentReporting_node_modules__polymer_polymer_lib_utils_boot_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Options\\AgentReporting\\node_modules\\@polymer\\polymer\\lib\\utils\\boot.js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Options_AgentReporting_node_modules__polymer_polymer_lib_utils_case_map_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Options\\AgentReporting\\node_modules\\@polymer\\polymer\\lib\\utils\\case-map.js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Options_AgentReporting_node_modules__polymer_polymer_lib_utils_debounce_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Options\\AgentReporting\\node_modules\\@polymer\\polymer\\lib\\utils\\debounce.js" +
                        "", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Options_AgentReporting_node_modules__polymer_polymer_lib_utils_flattened_nodes_observer_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Options\\AgentReporting\\node_modules\\@polymer\\polymer\\lib\\utils\\flattened-node" +
                        "s-observer.js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Options_AgentReporting_node_modules__polymer_polymer_lib_utils_flush_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Options\\AgentReporting\\node_modules\\@polymer\\polymer\\lib\\utils\\flush.js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Options_AgentReporting_node_modules__polymer_polymer_lib_utils_gestures_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Options\\AgentReporting\\node_modules\\@polymer\\polymer\\lib\\utils\\gestures.js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Options_AgentReporting_node_modules__polymer_polymer_lib_utils_hide_template_controls_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Options\\AgentReporting\\node_modules\\@polymer\\polymer\\lib\\utils\\hide-template-" +
                        "controls.js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Options_AgentReporting_node_modules__polymer_polymer_lib_utils_html_tag_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Options\\AgentReporting\\node_modules\\@polymer\\polymer\\lib\\utils\\html-tag.js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Options_AgentReporting_node_modules__polymer_polymer_lib_utils_mixin_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Options\\AgentReporting\\node_modules\\@polymer\\polymer\\lib\\utils\\mixin.js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Options_AgentReporting_node_modules__polymer_polymer_lib_utils_path_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Options\\AgentReporting\\node_modules\\@polymer\\polymer\\lib\\utils\\path.js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Options_AgentReporting_node_modules__polymer_polymer_lib_utils_render_status_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Options\\AgentReporting\\node_modules\\@polymer\\polymer\\lib\\utils\\render-status.j" +
                        "s", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Options_AgentReporting_node_modules__polymer_polymer_lib_utils_resolve_url_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Options\\AgentReporting\\node_modules\\@polymer\\polymer\\lib\\utils\\resolve-url.js" +
                        "", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Options_AgentReporting_node_modules__polymer_polymer_lib_utils_scope_subtree_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Options\\AgentReporting\\node_modules\\@polymer\\polymer\\lib\\utils\\scope-subtree" +
                        ".js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Options_AgentReporting_node_modules__polymer_polymer_lib_utils_settings_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Options\\AgentReporting\\node_modules\\@polymer\\polymer\\lib\\utils\\settings.js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Options_AgentReporting_node_modules__polymer_polymer_lib_utils_style_gather_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Options\\AgentReporting\\node_modules\\@polymer\\polymer\\lib\\utils\\style-gather.j" +
                        "s", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Options_AgentReporting_node_modules__polymer_polymer_lib_utils_telemetry_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Options\\AgentReporting\\node_modules\\@polymer\\polymer\\lib\\utils\\telemetry.js" +
                        "", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Options_AgentReporting_node_modules__polymer_polymer_lib_utils_templatize_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Options\\AgentReporting\\node_modules\\@polymer\\polymer\\lib\\utils\\templatize.js" +
                        "", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Options_AgentReporting_node_modules__polymer_polymer_lib_utils_unresolved_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Options\\AgentReporting\\node_modules\\@polymer\\polymer\\lib\\utils\\unresolved.js" +
                        "", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Options_AgentReporting_node_modules__polymer_polymer_lib_utils_wrap_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Options\\AgentReporting\\node_modules\\@polymer\\polymer\\lib\\utils\\wrap.js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Options_AgentReporting_node_modules__polymer_polymer_polymer_element_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Options\\AgentReporting\\node_modules\\@polymer\\polymer\\polymer-element.js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Options_AgentReporting_node_modules__polymer_polymer_polymer_legacy_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Options\\AgentReporting\\node_modules\\@polymer\\polymer\\polymer-legacy.js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Options_AgentReporting_node_modules__webcomponents_shadycss_entrypoints_apply_shim_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Options\\AgentReporting\\node_modules\\@webcomponents\\shadycss\\entrypoints\\apply" +
                        "-shim.js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Options_AgentReporting_node_modules__webcomponents_shadycss_entrypoints_custom_style_interface_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Options\\AgentReporting\\node_modules\\@webcomponents\\shadycss\\entrypoints\\custo" +
                        "m-style-interface.js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Options_AgentReporting_node_modules__webcomponents_shadycss_src_apply_shim_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Options\\AgentReporting\\node_modules\\@webcomponents\\shadycss\\src\\apply-shim.js" +
                        "", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Options_AgentReporting_node_modules__webcomponents_shadycss_src_apply_shim_utils_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Options\\AgentReporting\\node_modules\\@webcomponents\\shadycss\\src\\apply-shim-ut" +
                        "ils.js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Options_AgentReporting_node_modules__webcomponents_shadycss_src_common_regex_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Options\\AgentReporting\\node_modules\\@webcomponents\\shadycss\\src\\common-regex" +
                        ".js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Options_AgentReporting_node_modules__webcomponents_shadycss_src_common_utils_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Options\\AgentReporting\\node_modules\\@webcomponents\\shadycss\\src\\common-utils." +
                        "js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Options_AgentReporting_node_modules__webcomponents_shadycss_src_css_parse_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Options\\AgentReporting\\node_modules\\@webcomponents\\shadycss\\src\\css-parse.js" +
                        "", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Options_AgentReporting_node_modules__webcomponents_shadycss_src_custom_style_interface_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Options\\AgentReporting\\node_modules\\@webcomponents\\shadycss\\src\\custom-style" +
                        "-interface.js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Options_AgentReporting_node_modules__webcomponents_shadycss_src_document_wait_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Options\\AgentReporting\\node_modules\\@webcomponents\\shadycss\\src\\document-wai" +
                        "t.js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Options_AgentReporting_node_modules__webcomponents_shadycss_src_style_settings_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Options\\AgentReporting\\node_modules\\@webcomponents\\shadycss\\src\\style-setting" +
                        "s.js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Options_AgentReporting_node_modules__webcomponents_shadycss_src_style_util_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Options\\AgentReporting\\node_modules\\@webcomponents\\shadycss\\src\\style-util.js" +
                        "", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Options_AgentReporting_node_modules__webcomponents_shadycss_src_template_map_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Options\\AgentReporting\\node_modules\\@webcomponents\\shadycss\\src\\template-map." +
                        "js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Options_AgentReporting_node_modules__webcomponents_shadycss_src_unscoped_style_handler_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Options\\AgentReporting\\node_modules\\@webcomponents\\shadycss\\src\\unscoped-styl" +
                        "e-handler.js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Options_AgentReporting_node_modules__webcomponents_webcomponentsjs_custom_elements_es5_adapter_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Options\\AgentReporting\\node_modules\\@webcomponents\\webcomponentsjs\\custom-eleme" +
                        "nts-es5-adapter.js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Options_AgentReporting_node_modules__webcomponents_webcomponentsjs_webcomponents_bundle_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Options\\AgentReporting\\node_modules\\@webcomponents\\webcomponentsjs\\webcomponent" +
                        "s-bundle.js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Options_AgentReporting_node_modules_chart_js_dist_Chart_bundle_min_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Options\\AgentReporting\\node_modules\\chart.js\\dist\\Chart.bundle.min.js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Options_AgentReporting_node_modules_chart_js_dist_chart_esm_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Options\\AgentReporting\\node_modules\\chart.js\\dist\\chart.esm.js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Options_AgentReporting_node_modules_chart_js_dist_chunks_helpers_segment_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Options\\AgentReporting\\node_modules\\chart.js\\dist\\chunks\\helpers.segment.js" +
                        "", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Options_AgentReporting_node_modules_d3_array_src_array_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Options\\AgentReporting\\node_modules\\d3-array\\src\\array.js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Options_AgentReporting_node_modules_d3_array_src_ascending_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Options\\AgentReporting\\node_modules\\d3-array\\src\\ascending.js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Options_AgentReporting_node_modules_d3_array_src_bin_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Options\\AgentReporting\\node_modules\\d3-array\\src\\bin.js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Options_AgentReporting_node_modules_d3_array_src_bisect_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Options\\AgentReporting\\node_modules\\d3-array\\src\\bisect.js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Options_AgentReporting_node_modules_d3_array_src_bisector_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Options\\AgentReporting\\node_modules\\d3-array\\src\\bisector.js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Options_AgentReporting_node_modules_d3_array_src_constant_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Options\\AgentReporting\\node_modules\\d3-array\\src\\constant.js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Options_AgentReporting_node_modules_d3_array_src_count_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Options\\AgentReporting\\node_modules\\d3-array\\src\\count.js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Options_AgentReporting_node_modules_d3_array_src_cross_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Options\\AgentReporting\\node_modules\\d3-array\\src\\cross.js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Options_AgentReporting_node_modules_d3_array_src_cumsum_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Options\\AgentReporting\\node_modules\\d3-array\\src\\cumsum.js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Options_AgentReporting_node_modules_d3_array_src_descending_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Options\\AgentReporting\\node_modules\\d3-array\\src\\descending.js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Options_AgentReporting_node_modules_d3_array_src_deviation_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Options\\AgentReporting\\node_modules\\d3-array\\src\\deviation.js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Options_AgentReporting_node_modules_d3_array_src_difference_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Options\\AgentReporting\\node_modules\\d3-array\\src\\difference.js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Options_AgentReporting_node_modules_d3_array_src_disjoint_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Options\\AgentReporting\\node_modules\\d3-array\\src\\disjoint.js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Options_AgentReporting_node_modules_d3_array_src_every_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Options\\AgentReporting\\node_modules\\d3-array\\src\\every.js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Options_AgentReporting_node_modules_d3_array_src_extent_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Options\\AgentReporting\\node_modules\\d3-array\\src\\extent.js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Options_AgentReporting_node_modules_d3_array_src_filter_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Options\\AgentReporting\\node_modules\\d3-array\\src\\filter.js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Options_AgentReporting_node_modules_d3_array_src_fsum_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Options\\AgentReporting\\node_modules\\d3-array\\src\\fsum.js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Options_AgentReporting_node_modules_d3_array_src_greatest_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Options\\AgentReporting\\node_modules\\d3-array\\src\\greatest.js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Options_AgentReporting_node_modules_d3_array_src_greatestIndex_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Options\\AgentReporting\\node_modules\\d3-array\\src\\greatestIndex.js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Options_AgentReporting_node_modules_d3_array_src_group_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Options\\AgentReporting\\node_modules\\d3-array\\src\\group.js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Options_AgentReporting_node_modules_d3_array_src_groupSort_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Options\\AgentReporting\\node_modules\\d3-array\\src\\groupSort.js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Options_AgentReporting_node_modules_d3_array_src_identity_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Options\\AgentReporting\\node_modules\\d3-array\\src\\identity.js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Options_AgentReporting_node_modules_d3_array_src_index_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Options\\AgentReporting\\node_modules\\d3-array\\src\\index.js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Options_AgentReporting_node_modules_d3_array_src_intersection_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Options\\AgentReporting\\node_modules\\d3-array\\src\\intersection.js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Options_AgentReporting_node_modules_d3_array_src_least_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Options\\AgentReporting\\node_modules\\d3-array\\src\\least.js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Options_AgentReporting_node_modules_d3_array_src_leastIndex_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Options\\AgentReporting\\node_modules\\d3-array\\src\\leastIndex.js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Options_AgentReporting_node_modules_d3_array_src_map_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Options\\AgentReporting\\node_modules\\d3-array\\src\\map.js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Options_AgentReporting_node_modules_d3_array_src_max_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Options\\AgentReporting\\node_modules\\d3-array\\src\\max.js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Options_AgentReporting_node_modules_d3_array_src_maxIndex_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Options\\AgentReporting\\node_modules\\d3-array\\src\\maxIndex.js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Options_AgentReporting_node_modules_d3_array_src_mean_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Options\\AgentReporting\\node_modules\\d3-array\\src\\mean.js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Options_AgentReporting_node_modules_d3_array_src_median_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Options\\AgentReporting\\node_modules\\d3-array\\src\\median.js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Options_AgentReporting_node_modules_d3_array_src_merge_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Options\\AgentReporting\\node_modules\\d3-array\\src\\merge.js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Options_AgentReporting_node_modules_d3_array_src_min_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Options\\AgentReporting\\node_modules\\d3-array\\src\\min.js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Options_AgentReporting_node_modules_d3_array_src_minIndex_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Options\\AgentReporting\\node_modules\\d3-array\\src\\minIndex.js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Options_AgentReporting_node_modules_d3_array_src_mode_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Options\\AgentReporting\\node_modules\\d3-array\\src\\mode.js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Options_AgentReporting_node_modules_d3_array_src_nice_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Options\\AgentReporting\\node_modules\\d3-array\\src\\nice.js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Options_AgentReporting_node_modules_d3_array_src_number_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Options\\AgentReporting\\node_modules\\d3-array\\src\\number.js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Options_AgentReporting_node_modules_d3_array_src_pairs_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Options\\AgentReporting\\node_modules\\d3-array\\src\\pairs.js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Options_AgentReporting_node_modules_d3_array_src_permute_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Options\\AgentReporting\\node_modules\\d3-array\\src\\permute.js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Options_AgentReporting_node_modules_d3_array_src_quantile_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Options\\AgentReporting\\node_modules\\d3-array\\src\\quantile.js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Options_AgentReporting_node_modules_d3_array_src_quickselect_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Options\\AgentReporting\\node_modules\\d3-array\\src\\quickselect.js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Options_AgentReporting_node_modules_d3_array_src_range_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Options\\AgentReporting\\node_modules\\d3-array\\src\\range.js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Options_AgentReporting_node_modules_d3_array_src_rank_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Options\\AgentReporting\\node_modules\\d3-array\\src\\rank.js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Options_AgentReporting_node_modules_d3_array_src_reduce_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Options\\AgentReporting\\node_modules\\d3-array\\src\\reduce.js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Options_AgentReporting_node_modules_d3_array_src_reverse_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Options\\AgentReporting\\node_modules\\d3-array\\src\\reverse.js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Options_AgentReporting_node_modules_d3_array_src_scan_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Options\\AgentReporting\\node_modules\\d3-array\\src\\scan.js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Options_AgentReporting_node_modules_d3_array_src_shuffle_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Options\\AgentReporting\\node_modules\\d3-array\\src\\shuffle.js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Options_AgentReporting_node_modules_d3_array_src_some_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Options\\AgentReporting\\node_modules\\d3-array\\src\\some.js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Options_AgentReporting_node_modules_d3_array_src_sort_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Options\\AgentReporting\\node_modules\\d3-array\\src\\sort.js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Options_AgentReporting_node_modules_d3_array_src_subset_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Options\\AgentReporting\\node_modules\\d3-array\\src\\subset.js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Options_AgentReporting_node_modules_d3_array_src_sum_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Options\\AgentReporting\\node_modules\\d3-array\\src\\sum.js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Options_AgentReporting_node_modules_d3_array_src_superset_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Options\\AgentReporting\\node_modules\\d3-array\\src\\superset.js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Options_AgentReporting_node_modules_d3_array_src_threshold_freedmanDiaconis_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Options\\AgentReporting\\node_modules\\d3-array\\src\\threshold\\freedmanDiaconis." +
                        "js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Options_AgentReporting_node_modules_d3_array_src_threshold_scott_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Options\\AgentReporting\\node_modules\\d3-array\\src\\threshold\\scott.js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Options_AgentReporting_node_modules_d3_array_src_threshold_sturges_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Options\\AgentReporting\\node_modules\\d3-array\\src\\threshold\\sturges.js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Options_AgentReporting_node_modules_d3_array_src_ticks_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Options\\AgentReporting\\node_modules\\d3-array\\src\\ticks.js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Options_AgentReporting_node_modules_d3_array_src_transpose_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Options\\AgentReporting\\node_modules\\d3-array\\src\\transpose.js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Options_AgentReporting_node_modules_d3_array_src_union_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Options\\AgentReporting\\node_modules\\d3-array\\src\\union.js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Options_AgentReporting_node_modules_d3_array_src_variance_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Options\\AgentReporting\\node_modules\\d3-array\\src\\variance.js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Options_AgentReporting_node_modules_d3_array_src_zip_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Options\\AgentReporting\\node_modules\\d3-array\\src\\zip.js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Options_AgentReporting_node_modules_dayjs_dayjs_min_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Options\\AgentReporting\\node_modules\\dayjs\\dayjs.min.js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Options_AgentReporting_node_modules_dayjs_esm_constant_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Options\\AgentReporting\\node_modules\\dayjs\\esm\\constant.js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Options_AgentReporting_node_modules_dayjs_esm_plugin_duration_index_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Options\\AgentReporting\\node_modules\\dayjs\\esm\\plugin\\duration\\index.js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Options_AgentReporting_node_modules_dayjs_esm_plugin_isBetween_index_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Options\\AgentReporting\\node_modules\\dayjs\\esm\\plugin\\isBetween\\index.js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Options_AgentReporting_node_modules_dayjs_esm_plugin_isSameOrAfter_index_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Options\\AgentReporting\\node_modules\\dayjs\\esm\\plugin\\isSameOrAfter\\index.js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Options_AgentReporting_node_modules_dayjs_esm_plugin_localizedFormat_index_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Options\\AgentReporting\\node_modules\\dayjs\\esm\\plugin\\localizedFormat\\index.js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Options_AgentReporting_node_modules_dayjs_esm_plugin_localizedFormat_utils_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Options\\AgentReporting\\node_modules\\dayjs\\esm\\plugin\\localizedFormat\\utils.js" +
                        "", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Options_AgentReporting_node_modules_dayjs_esm_plugin_relativeTime_index_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Options\\AgentReporting\\node_modules\\dayjs\\esm\\plugin\\relativeTime\\index.js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Options_AgentReporting_node_modules_dayjs_esm_plugin_utc_index_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Options\\AgentReporting\\node_modules\\dayjs\\esm\\plugin\\utc\\index.js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Options_AgentReporting_node_modules_dayjs_locale_de_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Options\\AgentReporting\\node_modules\\dayjs\\locale\\de.js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Options_AgentReporting_node_modules_internmap_src_index_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Options\\AgentReporting\\node_modules\\internmap\\src\\index.js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Options_AgentReporting_node_modules_moment_src_lib_create_check_overflow_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Options\\AgentReporting\\node_modules\\moment\\src\\lib\\create\\check-overflow.js" +
                        "", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Options_AgentReporting_node_modules_moment_src_lib_create_date_from_array_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Options\\AgentReporting\\node_modules\\moment\\src\\lib\\create\\date-from-array.j" +
                        "s", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Options_AgentReporting_node_modules_moment_src_lib_create_from_anything_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Options\\AgentReporting\\node_modules\\moment\\src\\lib\\create\\from-anything.js" +
                        "", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Options_AgentReporting_node_modules_moment_src_lib_create_from_array_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Options\\AgentReporting\\node_modules\\moment\\src\\lib\\create\\from-array.js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Options_AgentReporting_node_modules_moment_src_lib_create_from_object_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Options\\AgentReporting\\node_modules\\moment\\src\\lib\\create\\from-object.js" +
                        "", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Options_AgentReporting_node_modules_moment_src_lib_create_from_string_and_array_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Options\\AgentReporting\\node_modules\\moment\\src\\lib\\create\\from-string-and-a" +
                        "rray.js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Options_AgentReporting_node_modules_moment_src_lib_create_from_string_and_format_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Options\\AgentReporting\\node_modules\\moment\\src\\lib\\create\\from-string-and-f" +
                        "ormat.js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Options_AgentReporting_node_modules_moment_src_lib_create_from_string_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Options\\AgentReporting\\node_modules\\moment\\src\\lib\\create\\from-string.js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Options_AgentReporting_node_modules_moment_src_lib_create_local_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Options\\AgentReporting\\node_modules\\moment\\src\\lib\\create\\local.js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Options_AgentReporting_node_modules_moment_src_lib_create_parsing_flags_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Options\\AgentReporting\\node_modules\\moment\\src\\lib\\create\\parsing-flags.j" +
                        "s", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Options_AgentReporting_node_modules_moment_src_lib_create_utc_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Options\\AgentReporting\\node_modules\\moment\\src\\lib\\create\\utc.js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Options_AgentReporting_node_modules_moment_src_lib_create_valid_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Options\\AgentReporting\\node_modules\\moment\\src\\lib\\create\\valid.js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Options_AgentReporting_node_modules_moment_src_lib_duration_abs_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Options\\AgentReporting\\node_modules\\moment\\src\\lib\\duration\\abs.js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Options_AgentReporting_node_modules_moment_src_lib_duration_add_subtract_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Options\\AgentReporting\\node_modules\\moment\\src\\lib\\duration\\add-subtract.js" +
                        "", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Options_AgentReporting_node_modules_moment_src_lib_duration_as_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Options\\AgentReporting\\node_modules\\moment\\src\\lib\\duration\\as.js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Options_AgentReporting_node_modules_moment_src_lib_duration_bubble_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Options\\AgentReporting\\node_modules\\moment\\src\\lib\\duration\\bubble.js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Options_AgentReporting_node_modules_moment_src_lib_duration_clone_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Options\\AgentReporting\\node_modules\\moment\\src\\lib\\duration\\clone.js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Options_AgentReporting_node_modules_moment_src_lib_duration_constructor_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Options\\AgentReporting\\node_modules\\moment\\src\\lib\\duration\\constructor.js" +
                        "", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Options_AgentReporting_node_modules_moment_src_lib_duration_create_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Options\\AgentReporting\\node_modules\\moment\\src\\lib\\duration\\create.js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Options_AgentReporting_node_modules_moment_src_lib_duration_duration_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Options\\AgentReporting\\node_modules\\moment\\src\\lib\\duration\\duration.js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Options_AgentReporting_node_modules_moment_src_lib_duration_get_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Options\\AgentReporting\\node_modules\\moment\\src\\lib\\duration\\get.js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Options_AgentReporting_node_modules_moment_src_lib_duration_humanize_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Options\\AgentReporting\\node_modules\\moment\\src\\lib\\duration\\humanize.js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Options_AgentReporting_node_modules_moment_src_lib_duration_iso_string_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Options\\AgentReporting\\node_modules\\moment\\src\\lib\\duration\\iso-string.js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Options_AgentReporting_node_modules_moment_src_lib_duration_prototype_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Options\\AgentReporting\\node_modules\\moment\\src\\lib\\duration\\prototype.js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Options_AgentReporting_node_modules_moment_src_lib_duration_valid_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Options\\AgentReporting\\node_modules\\moment\\src\\lib\\duration\\valid.js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Options_AgentReporting_node_modules_moment_src_lib_format_format_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Options\\AgentReporting\\node_modules\\moment\\src\\lib\\format\\format.js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Options_AgentReporting_node_modules_moment_src_lib_locale_base_config_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Options\\AgentReporting\\node_modules\\moment\\src\\lib\\locale\\base-config.js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Options_AgentReporting_node_modules_moment_src_lib_locale_calendar_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Options\\AgentReporting\\node_modules\\moment\\src\\lib\\locale\\calendar.js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Options_AgentReporting_node_modules_moment_src_lib_locale_constructor_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Options\\AgentReporting\\node_modules\\moment\\src\\lib\\locale\\constructor.js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Options_AgentReporting_node_modules_moment_src_lib_locale_en_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Options\\AgentReporting\\node_modules\\moment\\src\\lib\\locale\\en.js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Options_AgentReporting_node_modules_moment_src_lib_locale_formats_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Options\\AgentReporting\\node_modules\\moment\\src\\lib\\locale\\formats.js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Options_AgentReporting_node_modules_moment_src_lib_locale_invalid_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Options\\AgentReporting\\node_modules\\moment\\src\\lib\\locale\\invalid.js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Options_AgentReporting_node_modules_moment_src_lib_locale_lists_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Options\\AgentReporting\\node_modules\\moment\\src\\lib\\locale\\lists.js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Options_AgentReporting_node_modules_moment_src_lib_locale_locale_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Options\\AgentReporting\\node_modules\\moment\\src\\lib\\locale\\locale.js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Options_AgentReporting_node_modules_moment_src_lib_locale_locales_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Options\\AgentReporting\\node_modules\\moment\\src\\lib\\locale\\locales.js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Options_AgentReporting_node_modules_moment_src_lib_locale_ordinal_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Options\\AgentReporting\\node_modules\\moment\\src\\lib\\locale\\ordinal.js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Options_AgentReporting_node_modules_moment_src_lib_locale_pre_post_format_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Options\\AgentReporting\\node_modules\\moment\\src\\lib\\locale\\pre-post-forma" +
                        "t.js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Options_AgentReporting_node_modules_moment_src_lib_locale_prototype_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Options\\AgentReporting\\node_modules\\moment\\src\\lib\\locale\\prototype.js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Options_AgentReporting_node_modules_moment_src_lib_locale_relative_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Options\\AgentReporting\\node_modules\\moment\\src\\lib\\locale\\relative.js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Options_AgentReporting_node_modules_moment_src_lib_locale_set_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Options\\AgentReporting\\node_modules\\moment\\src\\lib\\locale\\set.js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Options_AgentReporting_node_modules_moment_src_lib_moment_add_subtract_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Options\\AgentReporting\\node_modules\\moment\\src\\lib\\moment\\add-subtract.js" +
                        "", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Options_AgentReporting_node_modules_moment_src_lib_moment_calendar_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Options\\AgentReporting\\node_modules\\moment\\src\\lib\\moment\\calendar.js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Options_AgentReporting_node_modules_moment_src_lib_moment_clone_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Options\\AgentReporting\\node_modules\\moment\\src\\lib\\moment\\clone.js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Options_AgentReporting_node_modules_moment_src_lib_moment_compare_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Options\\AgentReporting\\node_modules\\moment\\src\\lib\\moment\\compare.js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Options_AgentReporting_node_modules_moment_src_lib_moment_constructor_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Options\\AgentReporting\\node_modules\\moment\\src\\lib\\moment\\constructor.js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Options_AgentReporting_node_modules_moment_src_lib_moment_creation_data_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Options\\AgentReporting\\node_modules\\moment\\src\\lib\\moment\\creation-data.js" +
                        "", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Options_AgentReporting_node_modules_moment_src_lib_moment_diff_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Options\\AgentReporting\\node_modules\\moment\\src\\lib\\moment\\diff.js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Options_AgentReporting_node_modules_moment_src_lib_moment_format_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Options\\AgentReporting\\node_modules\\moment\\src\\lib\\moment\\format.js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Options_AgentReporting_node_modules_moment_src_lib_moment_from_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Options\\AgentReporting\\node_modules\\moment\\src\\lib\\moment\\from.js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Options_AgentReporting_node_modules_moment_src_lib_moment_get_set_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Options\\AgentReporting\\node_modules\\moment\\src\\lib\\moment\\get-set.js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Options_AgentReporting_node_modules_moment_src_lib_moment_locale_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Options\\AgentReporting\\node_modules\\moment\\src\\lib\\moment\\locale.js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Options_AgentReporting_node_modules_moment_src_lib_moment_min_max_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Options\\AgentReporting\\node_modules\\moment\\src\\lib\\moment\\min-max.js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Options_AgentReporting_node_modules_moment_src_lib_moment_moment_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Options\\AgentReporting\\node_modules\\moment\\src\\lib\\moment\\moment.js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Options_AgentReporting_node_modules_moment_src_lib_moment_now_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Options\\AgentReporting\\node_modules\\moment\\src\\lib\\moment\\now.js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Options_AgentReporting_node_modules_moment_src_lib_moment_prototype_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Options\\AgentReporting\\node_modules\\moment\\src\\lib\\moment\\prototype.js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Options_AgentReporting_node_modules_moment_src_lib_moment_start_end_of_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Options\\AgentReporting\\node_modules\\moment\\src\\lib\\moment\\start-end-of.js" +
                        "", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Options_AgentReporting_node_modules_moment_src_lib_moment_to_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Options\\AgentReporting\\node_modules\\moment\\src\\lib\\moment\\to.js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Options_AgentReporting_node_modules_moment_src_lib_moment_to_type_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Options\\AgentReporting\\node_modules\\moment\\src\\lib\\moment\\to-type.js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Options_AgentReporting_node_modules_moment_src_lib_moment_valid_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Options\\AgentReporting\\node_modules\\moment\\src\\lib\\moment\\valid.js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Options_AgentReporting_node_modules_moment_src_lib_parse_regex_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Options\\AgentReporting\\node_modules\\moment\\src\\lib\\parse\\regex.js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Options_AgentReporting_node_modules_moment_src_lib_parse_token_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Options\\AgentReporting\\node_modules\\moment\\src\\lib\\parse\\token.js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Options_AgentReporting_node_modules_moment_src_lib_units_aliases_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Options\\AgentReporting\\node_modules\\moment\\src\\lib\\units\\aliases.js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Options_AgentReporting_node_modules_moment_src_lib_units_constants_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Options\\AgentReporting\\node_modules\\moment\\src\\lib\\units\\constants.js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Options_AgentReporting_node_modules_moment_src_lib_units_day_of_month_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Options\\AgentReporting\\node_modules\\moment\\src\\lib\\units\\day-of-month.js" +
                        "", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Options_AgentReporting_node_modules_moment_src_lib_units_day_of_week_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Options\\AgentReporting\\node_modules\\moment\\src\\lib\\units\\day-of-week.js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Options_AgentReporting_node_modules_moment_src_lib_units_day_of_year_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Options\\AgentReporting\\node_modules\\moment\\src\\lib\\units\\day-of-year.js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Options_AgentReporting_node_modules_moment_src_lib_units_era_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Options\\AgentReporting\\node_modules\\moment\\src\\lib\\units\\era.js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Options_AgentReporting_node_modules_moment_src_lib_units_hour_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Options\\AgentReporting\\node_modules\\moment\\src\\lib\\units\\hour.js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Options_AgentReporting_node_modules_moment_src_lib_units_millisecond_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Options\\AgentReporting\\node_modules\\moment\\src\\lib\\units\\millisecond.js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Options_AgentReporting_node_modules_moment_src_lib_units_minute_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Options\\AgentReporting\\node_modules\\moment\\src\\lib\\units\\minute.js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Options_AgentReporting_node_modules_moment_src_lib_units_month_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Options\\AgentReporting\\node_modules\\moment\\src\\lib\\units\\month.js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Options_AgentReporting_node_modules_moment_src_lib_units_offset_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Options\\AgentReporting\\node_modules\\moment\\src\\lib\\units\\offset.js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Options_AgentReporting_node_modules_moment_src_lib_units_priorities_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Options\\AgentReporting\\node_modules\\moment\\src\\lib\\units\\priorities.js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Options_AgentReporting_node_modules_moment_src_lib_units_quarter_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Options\\AgentReporting\\node_modules\\moment\\src\\lib\\units\\quarter.js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Options_AgentReporting_node_modules_moment_src_lib_units_second_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Options\\AgentReporting\\node_modules\\moment\\src\\lib\\units\\second.js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Options_AgentReporting_node_modules_moment_src_lib_units_timestamp_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Options\\AgentReporting\\node_modules\\moment\\src\\lib\\units\\timestamp.js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Options_AgentReporting_node_modules_moment_src_lib_units_timezone_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Options\\AgentReporting\\node_modules\\moment\\src\\lib\\units\\timezone.js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Options_AgentReporting_node_modules_moment_src_lib_units_units_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Options\\AgentReporting\\node_modules\\moment\\src\\lib\\units\\units.js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Options_AgentReporting_node_modules_moment_src_lib_units_week_calendar_utils_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Options\\AgentReporting\\node_modules\\moment\\src\\lib\\units\\week-calendar-utils" +
                        ".js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Options_AgentReporting_node_modules_moment_src_lib_units_week_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Options\\AgentReporting\\node_modules\\moment\\src\\lib\\units\\week.js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Options_AgentReporting_node_modules_moment_src_lib_units_week_year_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Options\\AgentReporting\\node_modules\\moment\\src\\lib\\units\\week-year.js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Options_AgentReporting_node_modules_moment_src_lib_units_year_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Options\\AgentReporting\\node_modules\\moment\\src\\lib\\units\\year.js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Options_AgentReporting_node_modules_moment_src_lib_utils_abs_ceil_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Options\\AgentReporting\\node_modules\\moment\\src\\lib\\utils\\abs-ceil.js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Options_AgentReporting_node_modules_moment_src_lib_utils_abs_floor_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Options\\AgentReporting\\node_modules\\moment\\src\\lib\\utils\\abs-floor.js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Options_AgentReporting_node_modules_moment_src_lib_utils_abs_round_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Options\\AgentReporting\\node_modules\\moment\\src\\lib\\utils\\abs-round.js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Options_AgentReporting_node_modules_moment_src_lib_utils_compare_arrays_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Options\\AgentReporting\\node_modules\\moment\\src\\lib\\utils\\compare-arrays.js" +
                        "", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Options_AgentReporting_node_modules_moment_src_lib_utils_defaults_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Options\\AgentReporting\\node_modules\\moment\\src\\lib\\utils\\defaults.js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Options_AgentReporting_node_modules_moment_src_lib_utils_deprecate_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Options\\AgentReporting\\node_modules\\moment\\src\\lib\\utils\\deprecate.js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Options_AgentReporting_node_modules_moment_src_lib_utils_extend_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Options\\AgentReporting\\node_modules\\moment\\src\\lib\\utils\\extend.js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Options_AgentReporting_node_modules_moment_src_lib_utils_has_own_prop_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Options\\AgentReporting\\node_modules\\moment\\src\\lib\\utils\\has-own-prop.js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Options_AgentReporting_node_modules_moment_src_lib_utils_hooks_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Options\\AgentReporting\\node_modules\\moment\\src\\lib\\utils\\hooks.js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Options_AgentReporting_node_modules_moment_src_lib_utils_index_of_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Options\\AgentReporting\\node_modules\\moment\\src\\lib\\utils\\index-of.js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Options_AgentReporting_node_modules_moment_src_lib_utils_is_array_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Options\\AgentReporting\\node_modules\\moment\\src\\lib\\utils\\is-array.js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Options_AgentReporting_node_modules_moment_src_lib_utils_is_calendar_spec_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Options\\AgentReporting\\node_modules\\moment\\src\\lib\\utils\\is-calendar-spec." +
                        "js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Options_AgentReporting_node_modules_moment_src_lib_utils_is_date_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Options\\AgentReporting\\node_modules\\moment\\src\\lib\\utils\\is-date.js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Options_AgentReporting_node_modules_moment_src_lib_utils_is_function_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Options\\AgentReporting\\node_modules\\moment\\src\\lib\\utils\\is-function.js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Options_AgentReporting_node_modules_moment_src_lib_utils_is_leap_year_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Options\\AgentReporting\\node_modules\\moment\\src\\lib\\utils\\is-leap-year.js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Options_AgentReporting_node_modules_moment_src_lib_utils_is_moment_input_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Options\\AgentReporting\\node_modules\\moment\\src\\lib\\utils\\is-moment-input.j" +
                        "s", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Options_AgentReporting_node_modules_moment_src_lib_utils_is_number_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Options\\AgentReporting\\node_modules\\moment\\src\\lib\\utils\\is-number.js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Options_AgentReporting_node_modules_moment_src_lib_utils_is_object_empty_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Options\\AgentReporting\\node_modules\\moment\\src\\lib\\utils\\is-object-empty.j" +
                        "s", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Options_AgentReporting_node_modules_moment_src_lib_utils_is_object_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Options\\AgentReporting\\node_modules\\moment\\src\\lib\\utils\\is-object.js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Options_AgentReporting_node_modules_moment_src_lib_utils_is_string_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Options\\AgentReporting\\node_modules\\moment\\src\\lib\\utils\\is-string.js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Options_AgentReporting_node_modules_moment_src_lib_utils_is_undefined_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Options\\AgentReporting\\node_modules\\moment\\src\\lib\\utils\\is-undefined.js" +
                        "", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Options_AgentReporting_node_modules_moment_src_lib_utils_keys_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Options\\AgentReporting\\node_modules\\moment\\src\\lib\\utils\\keys.js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Options_AgentReporting_node_modules_moment_src_lib_utils_map_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Options\\AgentReporting\\node_modules\\moment\\src\\lib\\utils\\map.js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Options_AgentReporting_node_modules_moment_src_lib_utils_mod_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Options\\AgentReporting\\node_modules\\moment\\src\\lib\\utils\\mod.js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Options_AgentReporting_node_modules_moment_src_lib_utils_some_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Options\\AgentReporting\\node_modules\\moment\\src\\lib\\utils\\some.js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Options_AgentReporting_node_modules_moment_src_lib_utils_to_int_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Options\\AgentReporting\\node_modules\\moment\\src\\lib\\utils\\to-int.js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Options_AgentReporting_node_modules_moment_src_lib_utils_zero_fill_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Options\\AgentReporting\\node_modules\\moment\\src\\lib\\utils\\zero-fill.js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Options_AgentReporting_node_modules_moment_src_locale_de_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Options\\AgentReporting\\node_modules\\moment\\src\\locale\\de.js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Options_AgentReporting_node_modules_moment_src_moment_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Options\\AgentReporting\\node_modules\\moment\\src\\moment.js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Options_AgentReporting_node_modules_paper_chip_paper_chip_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Options\\AgentReporting\\node_modules\\paper-chip\\paper-chip.js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Options_AgentReporting_node_modules_promise_polyfill_src_allSettled_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Options\\AgentReporting\\node_modules\\promise-polyfill\\src\\allSettled.js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Options_AgentReporting_node_modules_promise_polyfill_src_finally_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Options\\AgentReporting\\node_modules\\promise-polyfill\\src\\finally.js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Options_AgentReporting_node_modules_promise_polyfill_src_index_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Options\\AgentReporting\\node_modules\\promise-polyfill\\src\\index.js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Options_AgentReporting_node_modules_promise_polyfill_src_polyfill_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Options\\AgentReporting\\node_modules\\promise-polyfill\\src\\polyfill.js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Options_AgentReporting_node_modules_whatwg_fetch_fetch_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Options\\AgentReporting\\node_modules\\whatwg-fetch\\fetch.js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Options_AgentReporting_src_css_style_css {
            get {
                object obj = ResourceManager.GetObject("Html\\Options\\AgentReporting\\src\\css\\style.css", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Options_AgentReporting_src_js_agentReporting_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Options\\AgentReporting\\src\\js\\agentReporting.js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Options_AgentReporting_src_js_ajaxRequest_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Options\\AgentReporting\\src\\js\\ajaxRequest.js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Options_AgentReporting_src_js_chart_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Options\\AgentReporting\\src\\js\\chart.js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Options_AgentReporting_src_js_chart2_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Options\\AgentReporting\\src\\js\\chart2.js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Options_AgentReporting_src_js_components_custom_icons_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Options\\AgentReporting\\src\\js\\components\\custom-icons.js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Options_AgentReporting_src_js_components_paper_filter_chip_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Options\\AgentReporting\\src\\js\\components\\paper-filter-chip.js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Options_AgentReporting_src_js_components_paper_legend_checkbox_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Options\\AgentReporting\\src\\js\\components\\paper-legend-checkbox.js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Options_AgentReporting_src_js_components_tile_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Options\\AgentReporting\\src\\js\\components\\tile.js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Options_AgentReporting_src_js_formatter_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Options\\AgentReporting\\src\\js\\formatter.js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Options_AgentReporting_src_js_functions_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Options\\AgentReporting\\src\\js\\functions.js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Options_AgentReporting_src_js_language_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Options\\AgentReporting\\src\\js\\language.js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Options_AgentReporting_src_js_polyfills_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Options\\AgentReporting\\src\\js\\polyfills.js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Options_AgentReporting_src_js_reportingChart_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Options\\AgentReporting\\src\\js\\reportingChart.js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Options_AgentReporting_src_js_script_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Options\\AgentReporting\\src\\js\\script.js", resourceCulture);
                return ((byte[])(obj));
            }
        }
    }
}
