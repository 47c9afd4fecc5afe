namespace PriviTro.EmbeddedResources {
    internal partial class ResourceFilesData {
        
        internal static byte[] Html_Javascripts_polymer_components_neon_animation_demo_reprojection_reprojected_pages_html
        {
            get
            {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\neon-animation\\demo\\reprojection\\reprojected-pages" +
                        ".html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_neon_animation_demo_shared_styles_html
        {
            get
            {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\neon-animation\\demo\\shared-styles.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_neon_animation_demo_tiles_circles_page_html
        {
            get
            {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\neon-animation\\demo\\tiles\\circles-page.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_neon_animation_demo_tiles_index_html
        {
            get
            {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\neon-animation\\demo\\tiles\\index.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_neon_animation_demo_tiles_squares_page_html
        {
            get
            {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\neon-animation\\demo\\tiles\\squares-page.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_neon_animation_guides_neon_animation_md
        {
            get
            {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\neon-animation\\guides\\neon-animation.md", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_neon_animation_index_html
        {
            get
            {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\neon-animation\\index.html", resourceCulture);
                return ((byte[])(obj));
            }
        }

        internal static byte[] Html_Javascripts_polymer_components_neon_animation_neon_animatable_behavior_html
        {
            get
            {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\neon-animation\\neon-animatable-behavior.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_neon_animation_neon_animatable_html
        {
            get
            {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\neon-animation\\neon-animatable.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_neon_animation_neon_animated_pages_html
        {
            get
            {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\neon-animation\\neon-animated-pages.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_neon_animation_neon_animation_behavior_html
        {
            get
            {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\neon-animation\\neon-animation-behavior.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_neon_animation_neon_animation_html
        {
            get
            {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\neon-animation\\neon-animation.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_neon_animation_neon_animation_runner_behavior_html
        {
            get
            {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\neon-animation\\neon-animation-runner-behavior.html" +
                        "", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_neon_animation_neon_animations_html
        {
            get
            {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\neon-animation\\neon-animations.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_neon_animation_neon_shared_element_animatable_behavior_html
        {
            get
            {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\neon-animation\\neon-shared-element-animatable-beha" +
                        "vior.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_neon_animation_neon_shared_element_animation_behavior_html
        {
            get
            {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\neon-animation\\neon-shared-element-animation-behavi" +
                        "or.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_neon_animation_README_md
        {
            get
            {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\neon-animation\\README.md", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_neon_animation_test_index_html
        {
            get
            {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\neon-animation\\test\\index.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_neon_animation_test_neon_animated_pages_descendant_selection_html
        {
            get
            {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\neon-animation\\test\\neon-animated-pages-descendan" +
                        "t-selection.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_neon_animation_test_neon_animated_pages_html
        {
            get
            {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\neon-animation\\test\\neon-animated-pages.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_neon_animation_test_neon_animated_pages_lazy_html
        {
            get
            {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\neon-animation\\test\\neon-animated-pages-lazy.html" +
                        "", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_neon_animation_test_test_resizable_pages_html
        {
            get
            {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\neon-animation\\test\\test-resizable-pages.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_neon_animation_web_animations_html
        {
            get
            {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\neon-animation\\web-animations.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_overflow_action_html
        {
            get
            {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\overflow-action.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_paper_avatar__gitignore
        {
            get
            {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-avatar\\.gitignore", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_paper_avatar__travis_yml
        {
            get
            {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-avatar\\.travis.yml", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_paper_avatar_bower_json
        {
            get
            {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-avatar\\bower.json", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_paper_avatar_demo_index_html
        {
            get
            {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-avatar\\demo\\index.html", resourceCulture);
                return ((byte[])(obj));
            }
        }

        internal static byte[] Html_Javascripts_polymer_components_paper_avatar_index_html
        {
            get
            {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-avatar\\index.html", resourceCulture);
                return ((byte[])(obj));
            }
        }

        internal static byte[] Html_Javascripts_polymer_components_paper_avatar_LICENSE
        {
            get
            {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-avatar\\LICENSE", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_paper_avatar_paper_avatar_html
        {
            get
            {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-avatar\\paper-avatar.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_paper_avatar_README_md
        {
            get
            {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-avatar\\README.md", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_paper_avatar_test_paper_avatar_test_html
        {
            get
            {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-avatar\\test\\paper-avatar_test.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_paper_badge_bower_json
        {
            get
            {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-badge\\bower.json", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_paper_badge_CONTRIBUTING_md
        {
            get
            {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-badge\\CONTRIBUTING.md", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_paper_badge_demo_index_html
        {
            get
            {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-badge\\demo\\index.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_paper_badge_demo_test_button_html
        {
            get
            {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-badge\\demo\\test-button.html", resourceCulture);
                return ((byte[])(obj));
            }
        }

        internal static byte[] Html_Javascripts_polymer_components_paper_badge_index_html
        {
            get
            {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-badge\\index.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_paper_badge_paper_badge_html
        {
            get
            {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-badge\\paper-badge.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_paper_badge_README_md
        {
            get
            {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-badge\\README.md", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_paper_badge_test_basic_html
        {
            get
            {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-badge\\test\\basic.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_paper_badge_test_index_html
        {
            get
            {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-badge\\test\\index.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_paper_badge_test_test_button_html
        {
            get
            {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-badge\\test\\test-button.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_paper_behaviors_bower_json
        {
            get
            {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-behaviors\\bower.json", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_paper_behaviors_CONTRIBUTING_md
        {
            get
            {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-behaviors\\CONTRIBUTING.md", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_paper_behaviors_demo_index_html
        {
            get
            {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-behaviors\\demo\\index.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_paper_behaviors_demo_paper_button_html
        {
            get
            {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-behaviors\\demo\\paper-button.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_paper_behaviors_demo_paper_radio_button_html
        {
            get
            {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-behaviors\\demo\\paper-radio-button.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_paper_behaviors_index_html
        {
            get
            {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-behaviors\\index.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_paper_behaviors_paper_button_behavior_html
        {
            get
            {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-behaviors\\paper-button-behavior.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_paper_behaviors_paper_checked_element_behavior_html
        {
            get
            {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-behaviors\\paper-checked-element-behavior.ht" +
                        "ml", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_paper_behaviors_paper_inky_focus_behavior_html
        {
            get
            {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-behaviors\\paper-inky-focus-behavior.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_paper_behaviors_paper_ripple_behavior_html
        {
            get
            {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-behaviors\\paper-ripple-behavior.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_paper_behaviors_README_md
        {
            get
            {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-behaviors\\README.md", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_paper_behaviors_test_index_html
        {
            get
            {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-behaviors\\test\\index.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_paper_behaviors_test_paper_button_behavior_html
        {
            get
            {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-behaviors\\test\\paper-button-behavior.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_paper_behaviors_test_paper_checked_element_behavior_html
        {
            get
            {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-behaviors\\test\\paper-checked-element-behav" +
                        "ior.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_paper_behaviors_test_paper_radio_button_behavior_html
        {
            get
            {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-behaviors\\test\\paper-radio-button-behavior.h" +
                        "tml", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_paper_behaviors_test_paper_ripple_behavior_html
        {
            get
            {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-behaviors\\test\\paper-ripple-behavior.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_paper_behaviors_test_shadowed_ripple_html
        {
            get
            {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-behaviors\\test\\shadowed-ripple.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_paper_behaviors_test_test_button_html
        {
            get
            {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-behaviors\\test\\test-button.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_paper_behaviors_test_test_radio_button_html
        {
            get
            {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-behaviors\\test\\test-radio-button.html", resourceCulture);
                return ((byte[])(obj));
            }
        }

        internal static byte[] Html_Javascripts_polymer_components_paper_button__github_ISSUE_TEMPLATE_md
        {
            get
            {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-button\\.github\\ISSUE_TEMPLATE.md", resourceCulture);
                return ((byte[])(obj));
            }
        }

        internal static byte[] Html_Javascripts_polymer_components_paper_button__gitignore
        {
            get
            {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-button\\.gitignore", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_paper_button__travis_yml
        {
            get
            {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-button\\.travis.yml", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_paper_button_bower_json
        {
            get
            {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-button\\bower.json", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_paper_button_CONTRIBUTING_md
        {
            get
            {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-button\\CONTRIBUTING.md", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_paper_button_demo_index_html
        {
            get
            {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-button\\demo\\index.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_paper_button_index_html
        {
            get
            {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-button\\index.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_paper_button_paper_button_html
        {
            get
            {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-button\\paper-button.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_paper_button_README_md
        {
            get
            {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-button\\README.md", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_paper_button_test_index_html
        {
            get
            {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-button\\test\\index.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_paper_button_test_paper_button_html
        {
            get
            {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-button\\test\\paper-button.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_paper_card__github_ISSUE_TEMPLATE_md
        {
            get
            {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-card\\.github\\ISSUE_TEMPLATE.md", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_paper_card__gitignore
        {
            get
            {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-card\\.gitignore", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_paper_card__travis_yml
        {
            get
            {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-card\\.travis.yml", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_paper_card_bower_json
        {
            get
            {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-card\\bower.json", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_paper_card_CONTRIBUTING_md
        {
            get
            {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-card\\CONTRIBUTING.md", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_paper_card_demo_cafe_png
        {
            get
            {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-card\\demo\\cafe.png", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_paper_card_demo_donuts_png
        {
            get
            {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-card\\demo\\donuts.png", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_paper_card_demo_house_png
        {
            get
            {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-card\\demo\\house.png", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_paper_card_demo_index_html
        {
            get
            {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-card\\demo\\index.html", resourceCulture);
                return ((byte[])(obj));
            }
        }

        internal static byte[] Html_Javascripts_polymer_components_paper_card_demo_travel_png
        {
            get
            {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-card\\demo\\travel.png", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_paper_card_demo_trip_png
        {
            get
            {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-card\\demo\\trip.png", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_paper_card_index_html
        {
            get
            {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-card\\index.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_paper_card_paper_card_html
        {
            get
            {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-card\\paper-card.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_paper_card_README_md
        {
            get
            {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-card\\README.md", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_paper_card_test_basic_html
        {
            get
            {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-card\\test\\basic.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_paper_card_test_index_html
        {
            get
            {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-card\\test\\index.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_paper_checkbox_bower_json
        {
            get
            {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-checkbox\\bower.json", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_paper_checkbox_CONTRIBUTING_md
        {
            get
            {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-checkbox\\CONTRIBUTING.md", resourceCulture);
                return ((byte[])(obj));
            }
        }

        internal static byte[] Html_Javascripts_polymer_components_paper_checkbox_demo_index_html
        {
            get
            {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-checkbox\\demo\\index.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_paper_checkbox_index_html
        {
            get
            {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-checkbox\\index.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_paper_checkbox_metadata_html
        {
            get
            {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-checkbox\\metadata.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_paper_checkbox_paper_checkbox_html
        {
            get
            {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-checkbox\\paper-checkbox.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_paper_checkbox_README_md
        {
            get
            {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-checkbox\\README.md", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_paper_checkbox_test_basic_html
        {
            get
            {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-checkbox\\test\\basic.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_paper_checkbox_test_index_html
        {
            get
            {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-checkbox\\test\\index.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_paper_chip__gitignore
        {
            get
            {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-chip\\.gitignore", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_paper_chip_bower_json
        {
            get
            {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-chip\\bower.json", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_paper_chip_demo_avatars_html
        {
            get
            {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-chip\\demo\\avatars.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_paper_chip_demo_index_html
        {
            get
            {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-chip\\demo\\index.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_paper_chip_gulpfile_js
        {
            get
            {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-chip\\gulpfile.js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_paper_chip_index_html
        {
            get
            {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-chip\\index.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_paper_chip_LICENSE
        {
            get
            {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-chip\\LICENSE", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_paper_chip_package_json
        {
            get
            {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-chip\\package.json", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_paper_chip_paper_chip_html
        {
            get
            {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-chip\\paper-chip.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_paper_chip_README_md
        {
            get
            {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-chip\\README.md", resourceCulture);
                return ((byte[])(obj));
            }
        }

        internal static byte[] Html_Javascripts_polymer_components_paper_collapse_item_paper_collapse_item_master__gitignore
        {
            get
            {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-collapse-item\\paper-collapse-item-master\\.gi" +
                        "tignore", resourceCulture);
                return ((byte[])(obj));
            }
        }

        internal static byte[] Html_Javascripts_polymer_components_paper_collapse_item_paper_collapse_item_master__travis_yml
        {
            get
            {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-collapse-item\\paper-collapse-item-master\\.tr" +
                        "avis.yml", resourceCulture);
                return ((byte[])(obj));
            }
        }

        internal static byte[] Html_Javascripts_polymer_components_paper_collapse_item_paper_collapse_item_master_bower_json
        {
            get
            {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\paper-collapse-item\\paper-collapse-item-master\\bo" +
                        "wer.json", resourceCulture);
                return ((byte[])(obj));
            }
        }
    }
}
