namespace PriviTro.EmbeddedResources {
    using System;
    
    
    internal partial class ResourceFilesData {
        
        internal static byte[] Html_Javascripts_polymer_components_web_animations_js_src_transform_handler_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\web-animations-js\\src\\transform-handler." +
                        "js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_web_animations_js_src_visibility_handler_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\web-animations-js\\src\\visibility-handler.j" +
                        "s", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_web_animations_js_src_web_animations_bonus_cancel_events_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\web-animations-js\\src\\web-animations-bonus-can" +
                        "cel-events.js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_web_animations_js_src_web_animations_bonus_object_form_keyframes_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\web-animations-js\\src\\web-animations-bonus-obj" +
                        "ect-form-keyframes.js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_web_animations_js_src_web_animations_next_animation_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\web-animations-js\\src\\web-animations-next-anim" +
                        "ation.js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_web_animations_js_web_animations_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\web-animations-js\\web-animations.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_web_animations_js_web_animations_min_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\web-animations-js\\web-animations.min.js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_web_animations_js_web_animations_min_js_map {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\web-animations-js\\web-animations.min.js.map", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_web_animations_js_web_animations_next_lite_min_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\web-animations-js\\web-animations-next-lite.min" +
                        ".js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_web_animations_js_web_animations_next_lite_min_js_map {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\web-animations-js\\web-animations-next-lite.min" +
                        ".js.map", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_web_animations_js_web_animations_next_min_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\web-animations-js\\web-animations-next.min.js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_web_animations_js_web_animations_next_min_js_map {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\web-animations-js\\web-animations-next.min.js.m" +
                        "ap", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_webcomponentsjs_bower_json {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\webcomponentsjs\\bower.json", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_webcomponentsjs_build_log {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\webcomponentsjs\\build.log", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_webcomponentsjs_CustomElements_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\webcomponentsjs\\CustomElements.js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_webcomponentsjs_CustomElements_min_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\webcomponentsjs\\CustomElements.min.js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_webcomponentsjs_HTMLImports_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\webcomponentsjs\\HTMLImports.js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_webcomponentsjs_HTMLImports_min_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\webcomponentsjs\\HTMLImports.min.js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_webcomponentsjs_MutationObserver_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\webcomponentsjs\\MutationObserver.js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_webcomponentsjs_MutationObserver_min_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\webcomponentsjs\\MutationObserver.min.js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_webcomponentsjs_package_json {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\webcomponentsjs\\package.json", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_webcomponentsjs_README_md {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\webcomponentsjs\\README.md", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_webcomponentsjs_ShadowDOM_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\webcomponentsjs\\ShadowDOM.js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_webcomponentsjs_ShadowDOM_min_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\webcomponentsjs\\ShadowDOM.min.js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_webcomponentsjs_webcomponents_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\webcomponentsjs\\webcomponents.js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_webcomponentsjs_webcomponents_lite_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\webcomponentsjs\\webcomponents-lite.js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_webcomponentsjs_webcomponents_lite_min_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\webcomponentsjs\\webcomponents-lite.min.js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_polymer_components_webcomponentsjs_webcomponents_min_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\polymer_components\\webcomponentsjs\\webcomponents.min.js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_prototype_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\prototype.js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Javascripts_prototype_min_js {
            get {
                object obj = ResourceManager.GetObject("Html\\Javascripts\\prototype.min.js", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Links_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Links.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Material_DevicesList_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Material_DevicesList.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Material_DialogLoading_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Material_DialogLoading.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Material_ErrorList_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Material_ErrorList.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Material_ErrorListCounter_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Material_ErrorListCounter.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Material_GlobalAllCalls_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Material_GlobalAllCalls.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Material_QueueAllCalls_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Material_QueueAllCalls.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Material_QueueCallDetails_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Material_QueueCallDetails.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Material_QueueCalls_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Material_QueueCalls.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Material_QueueList_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Material_QueueList.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Memory_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Memory.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Options_Reporting_Actions_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Options\\Reporting\\Actions.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Options_Wallboard_Javascripts_JSON_DevicesList_json {
            get {
                object obj = ResourceManager.GetObject("Html\\Options\\Wallboard\\Javascripts\\JSON\\DevicesList.json", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Options_Wallboard_Javascripts_JSON_GroupList_json {
            get {
                object obj = ResourceManager.GetObject("Html\\Options\\Wallboard\\Javascripts\\JSON\\GroupList.json", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_Options_Wallboard_Javascripts_JSON_QueueMembers_json {
            get {
                object obj = ResourceManager.GetObject("Html\\Options\\Wallboard\\Javascripts\\JSON\\QueueMembers.json", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_QueueList_Data_html {
            get {
                object obj = ResourceManager.GetObject("Html\\QueueList_Data.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_QueueList_html {
            get {
                object obj = ResourceManager.GetObject("Html\\QueueList.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_QueueMembers_Data_html {
            get {
                object obj = ResourceManager.GetObject("Html\\QueueMembers_Data.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_QueueMembers_html {
            get {
                object obj = ResourceManager.GetObject("Html\\QueueMembers.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_QueueMembersSmall_Data_html {
            get {
                object obj = ResourceManager.GetObject("Html\\QueueMembersSmall_Data.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_QueueMembersSmall_html {
            get {
                object obj = ResourceManager.GetObject("Html\\QueueMembersSmall.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_ReportAgent_html {
            get {
                object obj = ResourceManager.GetObject("Html\\ReportAgent.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Html_UserOrGroupState_html {
            get {
                object obj = ResourceManager.GetObject("Html\\UserOrGroupState.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Reports_Templates_Agent_Sets_Default_HTML_Default_fcp {
            get {
                object obj = ResourceManager.GetObject("Reports\\Templates\\Agent\\Sets\\Default\\HTML\\Default.fcp", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Reports_Templates_Agent_Sets_Default_HTML_Default_html {
            get {
                object obj = ResourceManager.GetObject("Reports\\Templates\\Agent\\Sets\\Default\\HTML\\Default.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Reports_Templates_Agent_Sets_Default_HTML_Default_htmlconv {
            get {
                object obj = ResourceManager.GetObject("Reports\\Templates\\Agent\\Sets\\Default\\HTML\\Default.htmlconv", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Reports_Templates_Agent_Sets_Default_HTML_Default_inc {
            get {
                object obj = ResourceManager.GetObject("Reports\\Templates\\Agent\\Sets\\Default\\HTML\\Default.inc", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Reports_Templates_Agent_Sets_Default_HTML_Default_incconv {
            get {
                object obj = ResourceManager.GetObject("Reports\\Templates\\Agent\\Sets\\Default\\HTML\\Default.incconv", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Reports_Templates_Agent_Sets_Default_HTML_Default_tee {
            get {
                object obj = ResourceManager.GetObject("Reports\\Templates\\Agent\\Sets\\Default\\HTML\\Default.tee", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Reports_Templates_Agent_Sets_Default_HTML_Default_var {
            get {
                object obj = ResourceManager.GetObject("Reports\\Templates\\Agent\\Sets\\Default\\HTML\\Default.var", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Reports_Templates_Agent_Sets_Default_HTML_Default_varconv {
            get {
                object obj = ResourceManager.GetObject("Reports\\Templates\\Agent\\Sets\\Default\\HTML\\Default.varconv", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Reports_Templates_Agent_Sets_Default_HTML_Default_xml {
            get {
                object obj = ResourceManager.GetObject("Reports\\Templates\\Agent\\Sets\\Default\\HTML\\Default.xml", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Reports_Templates_Agent_Sets_Default_HTML_Default_xmlconv {
            get {
                object obj = ResourceManager.GetObject("Reports\\Templates\\Agent\\Sets\\Default\\HTML\\Default.xmlconv", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Scripts_actionCallQueue_ase {
            get {
                object obj = ResourceManager.GetObject("Scripts\\actionCallQueue.ase", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Scripts_actionCallQueue_vbs {
            get {
                object obj = ResourceManager.GetObject("Scripts\\actionCallQueue.vbs", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Scripts_actionCallQueueAddMember_ase {
            get {
                object obj = ResourceManager.GetObject("Scripts\\actionCallQueueAddMember.ase", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Scripts_actionCallQueueAddMember_vbs {
            get {
                object obj = ResourceManager.GetObject("Scripts\\actionCallQueueAddMember.vbs", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Scripts_actionCallQueueClearPostProcessingTime_ase {
            get {
                object obj = ResourceManager.GetObject("Scripts\\actionCallQueueClearPostProcessingTime.ase", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Scripts_actionCallQueueClearPostProcessingTime_vbs {
            get {
                object obj = ResourceManager.GetObject("Scripts\\actionCallQueueClearPostProcessingTime.vbs", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Scripts_actionCallQueueCountBusyMembers_ase {
            get {
                object obj = ResourceManager.GetObject("Scripts\\actionCallQueueCountBusyMembers.ase", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Scripts_actionCallQueueCountBusyMembers_vbs {
            get {
                object obj = ResourceManager.GetObject("Scripts\\actionCallQueueCountBusyMembers.vbs", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Scripts_actionCallQueueCountFreeMembers_ase {
            get {
                object obj = ResourceManager.GetObject("Scripts\\actionCallQueueCountFreeMembers.ase", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Scripts_actionCallQueueCountFreeMembers_vbs {
            get {
                object obj = ResourceManager.GetObject("Scripts\\actionCallQueueCountFreeMembers.vbs", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Scripts_actionCallQueueCountLoggedOnMembers_ase {
            get {
                object obj = ResourceManager.GetObject("Scripts\\actionCallQueueCountLoggedOnMembers.ase", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Scripts_actionCallQueueCountLoggedOnMembers_vbs {
            get {
                object obj = ResourceManager.GetObject("Scripts\\actionCallQueueCountLoggedOnMembers.vbs", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Scripts_actionCallQueueExecuteTrigger_ase {
            get {
                object obj = ResourceManager.GetObject("Scripts\\actionCallQueueExecuteTrigger.ase", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Scripts_actionCallQueueExecuteTrigger_vbs {
            get {
                object obj = ResourceManager.GetObject("Scripts\\actionCallQueueExecuteTrigger.vbs", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Scripts_actionCallQueueGetParameter_ase {
            get {
                object obj = ResourceManager.GetObject("Scripts\\actionCallQueueGetParameter.ase", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Scripts_actionCallQueueGetParameter_vbs {
            get {
                object obj = ResourceManager.GetObject("Scripts\\actionCallQueueGetParameter.vbs", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Scripts_actionCallQueueGetPersistentProperty_ase {
            get {
                object obj = ResourceManager.GetObject("Scripts\\actionCallQueueGetPersistentProperty.ase", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Scripts_actionCallQueueGetPersistentProperty_vbs {
            get {
                object obj = ResourceManager.GetObject("Scripts\\actionCallQueueGetPersistentProperty.vbs", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Scripts_actionCallQueueGetQueueState_ase {
            get {
                object obj = ResourceManager.GetObject("Scripts\\actionCallQueueGetQueueState.ase", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Scripts_actionCallQueueGetQueueState_vbs {
            get {
                object obj = ResourceManager.GetObject("Scripts\\actionCallQueueGetQueueState.vbs", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Scripts_actionCallQueuePickupCall_ase {
            get {
                object obj = ResourceManager.GetObject("Scripts\\actionCallQueuePickupCall.ase", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Scripts_actionCallQueuePickupCall_vbs {
            get {
                object obj = ResourceManager.GetObject("Scripts\\actionCallQueuePickupCall.vbs", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Scripts_actionCallQueuePlayTTSAnnouncement_ase {
            get {
                object obj = ResourceManager.GetObject("Scripts\\actionCallQueuePlayTTSAnnouncement.ase", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Scripts_actionCallQueuePlayTTSAnnouncement_vbs {
            get {
                object obj = ResourceManager.GetObject("Scripts\\actionCallQueuePlayTTSAnnouncement.vbs", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Scripts_actionCallQueueRemoveMember_ase {
            get {
                object obj = ResourceManager.GetObject("Scripts\\actionCallQueueRemoveMember.ase", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Scripts_actionCallQueueRemoveMember_vbs {
            get {
                object obj = ResourceManager.GetObject("Scripts\\actionCallQueueRemoveMember.vbs", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Scripts_actionCallQueueSetDeviceProperties_ase {
            get {
                object obj = ResourceManager.GetObject("Scripts\\actionCallQueueSetDeviceProperties.ase", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Scripts_actionCallQueueSetDeviceProperties_vbs {
            get {
                object obj = ResourceManager.GetObject("Scripts\\actionCallQueueSetDeviceProperties.vbs", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Scripts_actionCallQueueSetParameter_ase {
            get {
                object obj = ResourceManager.GetObject("Scripts\\actionCallQueueSetParameter.ase", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Scripts_actionCallQueueSetParameter_vbs {
            get {
                object obj = ResourceManager.GetObject("Scripts\\actionCallQueueSetParameter.vbs", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Scripts_actionCallQueueSetPersistentProperty_ase {
            get {
                object obj = ResourceManager.GetObject("Scripts\\actionCallQueueSetPersistentProperty.ase", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Scripts_actionCallQueueSetPersistentProperty_vbs {
            get {
                object obj = ResourceManager.GetObject("Scripts\\actionCallQueueSetPersistentProperty.vbs", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Scripts_actionCallQueueSetPostProcessingTime_ase {
            get {
                object obj = ResourceManager.GetObject("Scripts\\actionCallQueueSetPostProcessingTime.ase", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Scripts_actionCallQueueSetPostProcessingTime_vbs {
            get {
                object obj = ResourceManager.GetObject("Scripts\\actionCallQueueSetPostProcessingTime.vbs", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Scripts_actionIsRemoteUserOrGroupFree_ase {
            get {
                object obj = ResourceManager.GetObject("Scripts\\actionIsRemoteUserOrGroupFree.ase", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Scripts_actionIsRemoteUserOrGroupFree_vbs {
            get {
                object obj = ResourceManager.GetObject("Scripts\\actionIsRemoteUserOrGroupFree.vbs", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Scripts_actionIsRemoteUserOrGroupLoggedOn_ase {
            get {
                object obj = ResourceManager.GetObject("Scripts\\actionIsRemoteUserOrGroupLoggedOn.ase", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Scripts_actionIsRemoteUserOrGroupLoggedOn_vbs {
            get {
                object obj = ResourceManager.GetObject("Scripts\\actionIsRemoteUserOrGroupLoggedOn.vbs", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Scripts_actionQueueCustom_ase {
            get {
                object obj = ResourceManager.GetObject("Scripts\\actionQueueCustom.ase", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Scripts_actionQueueCustom_vbs {
            get {
                object obj = ResourceManager.GetObject("Scripts\\actionQueueCustom.vbs", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Scripts_AdminCenter_callrouting_vbs {
            get {
                object obj = ResourceManager.GetObject("Scripts\\AdminCenter\\callrouting.vbs", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Scripts_AdminCenter_crmhst_dat {
            get {
                object obj = ResourceManager.GetObject("Scripts\\AdminCenter\\crmhst.dat", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Scripts_AdminCenter_ruleHotlines_immer_auch_auf_root____ {
            get {
                object obj = ResourceManager.GetObject("Scripts\\AdminCenter\\ruleHotlines_immer auch auf root.!!!", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Scripts_AdminCenter_ruleHotlines_rse {
            get {
                object obj = ResourceManager.GetObject("Scripts\\AdminCenter\\ruleHotlines.rse", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Scripts_AdminCenter_ruleHotlines_vbs {
            get {
                object obj = ResourceManager.GetObject("Scripts\\AdminCenter\\ruleHotlines.vbs", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Scripts_AdminCenter_user_book_srb {
            get {
                object obj = ResourceManager.GetObject("Scripts\\AdminCenter\\user_book.srb", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Scripts_Conference_actionCallQueueConference_ase {
            get {
                object obj = ResourceManager.GetObject("Scripts\\Conference\\actionCallQueueConference.ase", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Scripts_Conference_actionCallQueueConference_vbs {
            get {
                object obj = ResourceManager.GetObject("Scripts\\Conference\\actionCallQueueConference.vbs", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Scripts_Conference_callrouting_vbs {
            get {
                object obj = ResourceManager.GetObject("Scripts\\Conference\\callrouting.vbs", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Scripts_Conference_crmhst_dat {
            get {
                object obj = ResourceManager.GetObject("Scripts\\Conference\\crmhst.dat", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Scripts_Conference_ruleConference_rse {
            get {
                object obj = ResourceManager.GetObject("Scripts\\Conference\\ruleConference.rse", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Scripts_Conference_ruleConference_vbs {
            get {
                object obj = ResourceManager.GetObject("Scripts\\Conference\\ruleConference.vbs", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Scripts_Conference_user_book_srb {
            get {
                object obj = ResourceManager.GetObject("Scripts\\Conference\\user_book.srb", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Scripts_ruleHotlines_rse {
            get {
                object obj = ResourceManager.GetObject("Scripts\\ruleHotlines.rse", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Scripts_ruleHotlines_vbs {
            get {
                object obj = ResourceManager.GetObject("Scripts\\ruleHotlines.vbs", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Scripts_Samples_GroupLogonLogoff_rse {
            get {
                object obj = ResourceManager.GetObject("Scripts\\Samples\\GroupLogonLogoff.rse", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Scripts_Samples_PostProcessingTime_rse {
            get {
                object obj = ResourceManager.GetObject("Scripts\\Samples\\PostProcessingTime.rse", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Scripts_User_callrouting_vbs {
            get {
                object obj = ResourceManager.GetObject("Scripts\\User\\callrouting.vbs", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Scripts_User_crmhst_dat {
            get {
                object obj = ResourceManager.GetObject("Scripts\\User\\crmhst.dat", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Scripts_User_user_book_srb {
            get {
                object obj = ResourceManager.GetObject("Scripts\\User\\user_book.srb", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Skins_valdaNo_Call_Queue_2023__right__bottom_slim___Reporting__cab {
            get {
                object obj = ResourceManager.GetObject("Skins\\valdaNo Call Queue 2023 (right, bottom slim + Reporting).cab", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Skins_valdaNo_Call_Queue_2023__right__bottom_slim__cab {
            get {
                object obj = ResourceManager.GetObject("Skins\\valdaNo Call Queue 2023 (right, bottom slim).cab", resourceCulture);
                return ((byte[])(obj));
            }
        }
    }
}
