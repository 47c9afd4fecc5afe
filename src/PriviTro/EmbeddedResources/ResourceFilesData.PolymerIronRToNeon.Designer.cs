namespace PriviTro.EmbeddedResources {
    internal partial class ResourceFilesData {

        internal static byte[] Html_Javascripts_polymer_components_iron_resizable_behavior_iron_resizable_behavior_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\iron-resizable-behavior\\iron-resizable-beh" +
                        "avior.html", resourceCulture);
                return ((byte[])(obj));
            }
        }

        internal static byte[] Html_Javascripts_polymer_components_iron_resizable_behavior_README_md {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\iron-resizable-behavior\\README.md", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_iron_resizable_behavior_test_basic_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\iron-resizable-behavior\\test\\basic.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_iron_resizable_behavior_test_index_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\iron-resizable-behavior\\test\\index.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_iron_resizable_behavior_test_iron_resizable_behavior_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\iron-resizable-behavior\\test\\iron-resizable" +
                        "-behavior.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_iron_resizable_behavior_test_test_elements_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\iron-resizable-behavior\\test\\test-elements" +
                        ".html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_iron_scroll_target_behavior__github_ISSUE_TEMPLATE_md {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\iron-scroll-target-behavior\\.github\\ISSUE_TE" +
                        "MPLATE.md", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_iron_scroll_target_behavior__gitignore {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\iron-scroll-target-behavior\\.gitignore", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_iron_scroll_target_behavior__travis_yml {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\iron-scroll-target-behavior\\.travis.yml", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_iron_scroll_target_behavior_bower_json {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\iron-scroll-target-behavior\\bower.json", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_iron_scroll_target_behavior_CONTRIBUTING_md {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\iron-scroll-target-behavior\\CONTRIBUTING.md", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_iron_scroll_target_behavior_index_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\iron-scroll-target-behavior\\index.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_iron_scroll_target_behavior_iron_scroll_target_behavior_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\iron-scroll-target-behavior\\iron-scroll-targe" +
                        "t-behavior.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_iron_scroll_target_behavior_README_md {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\iron-scroll-target-behavior\\README.md", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_iron_selector_bower_json {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\iron-selector\\bower.json", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_iron_selector_CONTRIBUTING_md {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\iron-selector\\CONTRIBUTING.md", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_iron_selector_demo_index_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\iron-selector\\demo\\index.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_iron_selector_index_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\iron-selector\\index.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_iron_selector_iron_multi_selectable_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\iron-selector\\iron-multi-selectable.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_iron_selector_iron_selectable_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\iron-selector\\iron-selectable.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_iron_selector_iron_selection_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\iron-selector\\iron-selection.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_iron_selector_iron_selector_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\iron-selector\\iron-selector.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_iron_selector_README_md {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\iron-selector\\README.md", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_iron_selector_test_activate_event_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\iron-selector\\test\\activate-event.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_iron_selector_test_attr_for_selected_elements_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\iron-selector\\test\\attr-for-selected-elemen" +
                        "ts.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_iron_selector_test_attr_for_selected_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\iron-selector\\test\\attr-for-selected.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_iron_selector_test_basic_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\iron-selector\\test\\basic.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_iron_selector_test_content_element_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\iron-selector\\test\\content-element.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_iron_selector_test_content_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\iron-selector\\test\\content.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_iron_selector_test_excluded_local_names_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\iron-selector\\test\\excluded-local-names.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_iron_selector_test_index_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\iron-selector\\test\\index.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_iron_selector_test_multi_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\iron-selector\\test\\multi.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_iron_selector_test_next_previous_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\iron-selector\\test\\next-previous.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_iron_selector_test_numeric_ids_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\iron-selector\\test\\numeric-ids.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_iron_selector_test_selected_attribute_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\iron-selector\\test\\selected-attribute.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_iron_selector_test_template_repeat_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\iron-selector\\test\\template-repeat.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_iron_swipeable_container__github_ISSUE_TEMPLATE_md {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\iron-swipeable-container\\.github\\ISSUE_TEMPLATE.m" +
                        "d", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_iron_swipeable_container__gitignore {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\iron-swipeable-container\\.gitignore", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_iron_swipeable_container__travis_yml {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\iron-swipeable-container\\.travis.yml", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_iron_swipeable_container_bower_json {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\iron-swipeable-container\\bower.json", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_iron_swipeable_container_CONTRIBUTING_md {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\iron-swipeable-container\\CONTRIBUTING.md", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_iron_swipeable_container_demo_index_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\iron-swipeable-container\\demo\\index.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_iron_swipeable_container_index_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\iron-swipeable-container\\index.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_iron_swipeable_container_iron_swipeable_container_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\iron-swipeable-container\\iron-swipeable-containe" +
                        "r.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_iron_swipeable_container_README_md {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\iron-swipeable-container\\README.md", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_iron_swipeable_container_test_basic_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\iron-swipeable-container\\test\\basic.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_iron_swipeable_container_test_index_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\iron-swipeable-container\\test\\index.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_iron_swipeable_container_test_test_element_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\iron-swipeable-container\\test\\test-element.ht" +
                        "ml", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_iron_validatable_behavior_bower_json {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\iron-validatable-behavior\\bower.json", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_iron_validatable_behavior_CONTRIBUTING_md {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\iron-validatable-behavior\\CONTRIBUTING.md", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_iron_validatable_behavior_demo_cats_only_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\iron-validatable-behavior\\demo\\cats-only.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_iron_validatable_behavior_demo_index_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\iron-validatable-behavior\\demo\\index.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_iron_validatable_behavior_demo_validatable_input_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\iron-validatable-behavior\\demo\\validatable-input" +
                        ".html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_iron_validatable_behavior_index_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\iron-validatable-behavior\\index.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_iron_validatable_behavior_iron_validatable_behavior_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\iron-validatable-behavior\\iron-validatable-behavi" +
                        "or.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_iron_validatable_behavior_README_md {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\iron-validatable-behavior\\README.md", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_iron_validatable_behavior_test_cats_only_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\iron-validatable-behavior\\test\\cats-only.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_iron_validatable_behavior_test_dogs_only_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\iron-validatable-behavior\\test\\dogs-only.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_iron_validatable_behavior_test_index_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\iron-validatable-behavior\\test\\index.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_iron_validatable_behavior_test_iron_validatable_behavior_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\iron-validatable-behavior\\test\\iron-validatabl" +
                        "e-behavior.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_iron_validatable_behavior_test_test_validatable_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\iron-validatable-behavior\\test\\test-validatable" +
                        ".html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_language_list_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\language-list.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_neon_animation_animations_cascaded_animation_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\neon-animation\\animations\\cascaded-animation.ht" +
                        "ml", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_neon_animation_animations_fade_in_animation_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\neon-animation\\animations\\fade-in-animation.htm" +
                        "l", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_neon_animation_animations_fade_out_animation_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\neon-animation\\animations\\fade-out-animation.ht" +
                        "ml", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_neon_animation_animations_hero_animation_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\neon-animation\\animations\\hero-animation.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_neon_animation_animations_opaque_animation_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\neon-animation\\animations\\opaque-animation.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_neon_animation_animations_reverse_ripple_animation_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\neon-animation\\animations\\reverse-ripple-animatio" +
                        "n.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_neon_animation_animations_ripple_animation_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\neon-animation\\animations\\ripple-animation.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_neon_animation_animations_scale_down_animation_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\neon-animation\\animations\\scale-down-animation.ht" +
                        "ml", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_neon_animation_animations_scale_up_animation_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\neon-animation\\animations\\scale-up-animation.htm" +
                        "l", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_neon_animation_animations_slide_down_animation_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\neon-animation\\animations\\slide-down-animation.h" +
                        "tml", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_neon_animation_animations_slide_from_bottom_animation_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\neon-animation\\animations\\slide-from-bottom-anima" +
                        "tion.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_neon_animation_animations_slide_from_left_animation_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\neon-animation\\animations\\slide-from-left-animati" +
                        "on.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_neon_animation_animations_slide_from_right_animation_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\neon-animation\\animations\\slide-from-right-animat" +
                        "ion.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_neon_animation_animations_slide_from_top_animation_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\neon-animation\\animations\\slide-from-top-animatio" +
                        "n.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_neon_animation_animations_slide_left_animation_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\neon-animation\\animations\\slide-left-animation.h" +
                        "tml", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_neon_animation_animations_slide_right_animation_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\neon-animation\\animations\\slide-right-animation.h" +
                        "tml", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_neon_animation_animations_slide_up_animation_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\neon-animation\\animations\\slide-up-animation.htm" +
                        "l", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_neon_animation_animations_transform_animation_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\neon-animation\\animations\\transform-animation.ht" +
                        "ml", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_neon_animation_bower_json {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\neon-animation\\bower.json", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_neon_animation_CONTRIBUTING_md {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\neon-animation\\CONTRIBUTING.md", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_neon_animation_demo_card_index_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\neon-animation\\demo\\card\\index.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_neon_animation_demo_card_x_card_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\neon-animation\\demo\\card\\x-card.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_neon_animation_demo_card_x_cards_list_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\neon-animation\\demo\\card\\x-cards-list.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_neon_animation_demo_declarative_index_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\neon-animation\\demo\\declarative\\index.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_neon_animation_demo_doc_index_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\neon-animation\\demo\\doc\\index.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_neon_animation_demo_doc_my_animatable_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\neon-animation\\demo\\doc\\my-animatable.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_neon_animation_demo_doc_my_dialog_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\neon-animation\\demo\\doc\\my-dialog.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_neon_animation_demo_dropdown_animated_dropdown_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\neon-animation\\demo\\dropdown\\animated-dropdown" +
                        ".html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_neon_animation_demo_dropdown_index_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\neon-animation\\demo\\dropdown\\index.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_neon_animation_demo_grid_animated_grid_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\neon-animation\\demo\\grid\\animated-grid.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_neon_animation_demo_grid_fullsize_page_with_card_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\neon-animation\\demo\\grid\\fullsize-page-with-card" +
                        ".html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_neon_animation_demo_grid_index_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\neon-animation\\demo\\grid\\index.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_neon_animation_demo_index_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\neon-animation\\demo\\index.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_neon_animation_demo_list_full_view_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\neon-animation\\demo\\list\\full-view.html", resourceCulture);
                return ((byte[])(obj));
            }
        }

        internal static byte[] Html_Javascripts_polymer_components_neon_animation_demo_list_index_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\neon-animation\\demo\\list\\index.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_neon_animation_demo_list_list_demo_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\neon-animation\\demo\\list\\list-demo.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_neon_animation_demo_list_list_view_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\neon-animation\\demo\\list\\list-view.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_neon_animation_demo_load_animated_grid_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\neon-animation\\demo\\load\\animated-grid.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_neon_animation_demo_load_full_page_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\neon-animation\\demo\\load\\full-page.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_neon_animation_demo_load_index_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\neon-animation\\demo\\load\\index.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_neon_animation_demo_reprojection_animated_grid_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\neon-animation\\demo\\reprojection\\animated-grid." +
                        "html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_neon_animation_demo_reprojection_fullsize_page_with_card_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\neon-animation\\demo\\reprojection\\fullsize-page-wi" +
                        "th-card.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_neon_animation_demo_reprojection_index_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\neon-animation\\demo\\reprojection\\index.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
    }
}
