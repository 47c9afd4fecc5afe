namespace PriviTro.EmbeddedResources {
    using System;

    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal partial class ResourceFilesData {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal ResourceFilesData() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if ((resourceMan == null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("PriviTro.EmbeddedResources.ResourceFilesData", typeof(ResourceFilesData).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] Config_Conferences_MailTemplates_de_Default___Kopie_vcs_bak {
            get {
                object obj = ResourceManager.GetObject("Config\\Conferences\\MailTemplates\\de\\Default - Kopie.vcs.bak", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] Config_Conferences_MailTemplates_de_Default_vcs {
            get {
                object obj = ResourceManager.GetObject("Config\\Conferences\\MailTemplates\\de\\Default.vcs", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] Config_Conferences_MailTemplates_en_Default_vcs {
            get {
                object obj = ResourceManager.GetObject("Config\\Conferences\\MailTemplates\\en\\Default.vcs", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] Config_Conferences_SoundFiles_de_VelvodexConferenceInvitation___Connect_to_conference_wav {
            get {
                object obj = ResourceManager.GetObject("Config\\Conferences\\SoundFiles\\de\\VelvodexConferenceInvitation - Connect to conference" +
                        ".wav", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] Config_Conferences_SoundFiles_de_VelvodexConferenceInvitation___Good_Day_wav {
            get {
                object obj = ResourceManager.GetObject("Config\\Conferences\\SoundFiles\\de\\VelvodexConferenceInvitation - Good Day.wav", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] Config_Conferences_SoundFiles_de_VelvodexConferenceInvitation___Good_Evening_wav {
            get {
                object obj = ResourceManager.GetObject("Config\\Conferences\\SoundFiles\\de\\VelvodexConferenceInvitation - Good Evening.wav", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] Config_Conferences_SoundFiles_de_VelvodexConferenceInvitation___Good_Morning_wav {
            get {
                object obj = ResourceManager.GetObject("Config\\Conferences\\SoundFiles\\de\\VelvodexConferenceInvitation - Good Morning.wav", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] Config_Conferences_SoundFiles_de_VelvodexConferenceInvitation___Pause_wav {
            get {
                object obj = ResourceManager.GetObject("Config\\Conferences\\SoundFiles\\de\\VelvodexConferenceInvitation - Pause.wav", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] Config_Conferences_SoundFiles_de_VelvodexConferenceInvitation___PIN_input_wav {
            get {
                object obj = ResourceManager.GetObject("Config\\Conferences\\SoundFiles\\de\\VelvodexConferenceInvitation - PIN input.wav", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] Config_Conferences_SoundFiles_de_VelvodexConferenceInvitation___PIN_wrong_wav {
            get {
                object obj = ResourceManager.GetObject("Config\\Conferences\\SoundFiles\\de\\VelvodexConferenceInvitation - PIN wrong.wav", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] Config_Conferences_SoundFiles_de_VelvodexConferenceInvitation___Ringtone_connect_wav {
            get {
                object obj = ResourceManager.GetObject("Config\\Conferences\\SoundFiles\\de\\VelvodexConferenceInvitation - Ringtone connect.wav", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] Config_Conferences_SoundFiles_de_VelvodexConferenceInvitation___Wait_for_moderator_wav {
            get {
                object obj = ResourceManager.GetObject("Config\\Conferences\\SoundFiles\\de\\VelvodexConferenceInvitation - Wait for moderator.wav", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] Config_Conferences_SoundFiles_de_VelvodexConferenceInvitation___Welcome_wav {
            get {
                object obj = ResourceManager.GetObject("Config\\Conferences\\SoundFiles\\de\\VelvodexConferenceInvitation - Welcome.wav", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] Config_Conferences_SoundFiles_en_VelvodexConferenceInvitation___Connect_to_conference_wav {
            get {
                object obj = ResourceManager.GetObject("Config\\Conferences\\SoundFiles\\en\\VelvodexConferenceInvitation - Connect to conference" +
                        ".wav", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] Config_Conferences_SoundFiles_en_VelvodexConferenceInvitation___Good_Day_wav {
            get {
                object obj = ResourceManager.GetObject("Config\\Conferences\\SoundFiles\\en\\VelvodexConferenceInvitation - Good Day.wav", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] Config_Conferences_SoundFiles_en_VelvodexConferenceInvitation___Good_Evening_wav {
            get {
                object obj = ResourceManager.GetObject("Config\\Conferences\\SoundFiles\\en\\VelvodexConferenceInvitation - Good Evening.wav", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] Config_Conferences_SoundFiles_en_VelvodexConferenceInvitation___Good_Morning_wav {
            get {
                object obj = ResourceManager.GetObject("Config\\Conferences\\SoundFiles\\en\\VelvodexConferenceInvitation - Good Morning.wav", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] Config_Conferences_SoundFiles_en_VelvodexConferenceInvitation___Pause_wav {
            get {
                object obj = ResourceManager.GetObject("Config\\Conferences\\SoundFiles\\en\\VelvodexConferenceInvitation - Pause.wav", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] Config_Conferences_SoundFiles_en_VelvodexConferenceInvitation___PIN_input_wav {
            get {
                object obj = ResourceManager.GetObject("Config\\Conferences\\SoundFiles\\en\\VelvodexConferenceInvitation - PIN input.wav", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] Config_Conferences_SoundFiles_en_VelvodexConferenceInvitation___PIN_wrong_wav {
            get {
                object obj = ResourceManager.GetObject("Config\\Conferences\\SoundFiles\\en\\VelvodexConferenceInvitation - PIN wrong.wav", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] Config_Conferences_SoundFiles_en_VelvodexConferenceInvitation___Ringtone_connect_wav {
            get {
                object obj = ResourceManager.GetObject("Config\\Conferences\\SoundFiles\\en\\VelvodexConferenceInvitation - Ringtone connect.wav", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] Config_Conferences_SoundFiles_en_VelvodexConferenceInvitation___Wait_for_moderator_wav {
            get {
                object obj = ResourceManager.GetObject("Config\\Conferences\\SoundFiles\\en\\VelvodexConferenceInvitation - Wait for moderator.wav", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] Config_Conferences_SoundFiles_en_VelvodexConferenceInvitation___Welcome_wav {
            get {
                object obj = ResourceManager.GetObject("Config\\Conferences\\SoundFiles\\en\\VelvodexConferenceInvitation - Welcome.wav", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] Config_Global_CallInfoIncoming_txt {
            get {
                object obj = ResourceManager.GetObject("Config\\Global\\CallInfoIncoming.txt", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] Config_Global_CallInfoInternal_txt {
            get {
                object obj = ResourceManager.GetObject("Config\\Global\\CallInfoInternal.txt", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] Config_Global_CallInfoOutgoing_txt {
            get {
                object obj = ResourceManager.GetObject("Config\\Global\\CallInfoOutgoing.txt", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] Config_Groups_MemberList_txt {
            get {
                object obj = ResourceManager.GetObject("Config\\Groups\\MemberList.txt", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] Config_Queues_CallInfoActiveCalls_txt {
            get {
                object obj = ResourceManager.GetObject("Config\\Queues\\CallInfoActiveCalls.txt", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] Config_Queues_CallInfoCalls_txt {
            get {
                object obj = ResourceManager.GetObject("Config\\Queues\\CallInfoCalls.txt", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] Config_Queues_CallInfoLostCalls_txt {
            get {
                object obj = ResourceManager.GetObject("Config\\Queues\\CallInfoLostCalls.txt", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] Config_Queues_CallInfoVoicemails_txt {
            get {
                object obj = ResourceManager.GetObject("Config\\Queues\\CallInfoVoicemails.txt", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] Html_Actions_html {
            get {
                object obj = ResourceManager.GetObject("Html\\Actions.html", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] Html_CSS_CallQueue_css {
            get {
                object obj = ResourceManager.GetObject("Html\\CSS\\CallQueue.css", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] Html_CSS_CallQueueCallInfo_css {
            get {
                object obj = ResourceManager.GetObject("Html\\CSS\\CallQueueCallInfo.css", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] Html_CSS_CallQueueColors_css {
            get {
                object obj = ResourceManager.GetObject("Html\\CSS\\CallQueueColors.css", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] Html_CSS_CallQueueSmall_css {
            get {
                object obj = ResourceManager.GetObject("Html\\CSS\\CallQueueSmall.css", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] Html_CSS_Fonts__2n2p__Y08sg57CNWQfKNvesZW2xOQ_xsNqO47m55DA_woff2 {
            get {
                object obj = ResourceManager.GetObject("Html\\CSS\\Fonts\\-2n2p-_Y08sg57CNWQfKNvesZW2xOQ-xsNqO47m55DA.woff2", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] Html_CSS_Fonts__L14Jk06m6pUHB_5mXQQnRJtnKITppOI_IvcXXDNrsc_woff2 {
            get {
                object obj = ResourceManager.GetObject("Html\\CSS\\Fonts\\-L14Jk06m6pUHB-5mXQQnRJtnKITppOI_IvcXXDNrsc.woff2", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] Html_CSS_Fonts_0eC6fl06luXEYWpBSJvXCBJtnKITppOI_IvcXXDNrsc_woff2 {
            get {
                object obj = ResourceManager.GetObject("Html\\CSS\\Fonts\\0eC6fl06luXEYWpBSJvXCBJtnKITppOI_IvcXXDNrsc.woff2", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] Html_CSS_Fonts_77FXFjRbGzN4aCrSFhlh3hJtnKITppOI_IvcXXDNrsc_woff2 {
            get {
                object obj = ResourceManager.GetObject("Html\\CSS\\Fonts\\77FXFjRbGzN4aCrSFhlh3hJtnKITppOI_IvcXXDNrsc.woff2", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] Html_CSS_Fonts_97uahxiqZRoncBaCEI3aWxJtnKITppOI_IvcXXDNrsc_woff2 {
            get {
                object obj = ResourceManager.GetObject("Html\\CSS\\Fonts\\97uahxiqZRoncBaCEI3aWxJtnKITppOI_IvcXXDNrsc.woff2", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] Html_CSS_Fonts_CWB0XYA8bzo0kSThX0UTuA_woff2 {
            get {
                object obj = ResourceManager.GetObject("Html\\CSS\\Fonts\\CWB0XYA8bzo0kSThX0UTuA.woff2", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] Html_CSS_Fonts_d_6IYplOFocCacKzxwXSOFtXRa8TVwTICgirnJhmVJw_woff2 {
            get {
                object obj = ResourceManager.GetObject("Html\\CSS\\Fonts\\d-6IYplOFocCacKzxwXSOFtXRa8TVwTICgirnJhmVJw.woff2", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] Html_CSS_Fonts_ek4gzZ_GeXAPcSbHtCeQI_esZW2xOQ_xsNqO47m55DA_woff2 {
            get {
                object obj = ResourceManager.GetObject("Html\\CSS\\Fonts\\ek4gzZ-GeXAPcSbHtCeQI_esZW2xOQ-xsNqO47m55DA.woff2", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] Html_CSS_Fonts_Fcx7Wwv8OzT71A3E1XOAjvesZW2xOQ_xsNqO47m55DA_woff2 {
            get {
                object obj = ResourceManager.GetObject("Html\\CSS\\Fonts\\Fcx7Wwv8OzT71A3E1XOAjvesZW2xOQ-xsNqO47m55DA.woff2", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] Html_CSS_Fonts_Fl4y0QdOxyyTHEGMXX8kcRJtnKITppOI_IvcXXDNrsc_woff2 {
            get {
                object obj = ResourceManager.GetObject("Html\\CSS\\Fonts\\Fl4y0QdOxyyTHEGMXX8kcRJtnKITppOI_IvcXXDNrsc.woff2", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] Html_CSS_Fonts_Hgo13k_tfSpn0qi1SFdUfVtXRa8TVwTICgirnJhmVJw_woff2 {
            get {
                object obj = ResourceManager.GetObject("Html\\CSS\\Fonts\\Hgo13k-tfSpn0qi1SFdUfVtXRa8TVwTICgirnJhmVJw.woff2", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] Html_CSS_Fonts_I3S1wsgSg9YCurV6PUkTORJtnKITppOI_IvcXXDNrsc_woff2 {
            get {
                object obj = ResourceManager.GetObject("Html\\CSS\\Fonts\\I3S1wsgSg9YCurV6PUkTORJtnKITppOI_IvcXXDNrsc.woff2", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] Html_CSS_Fonts_isZ_wbCXNKAbnjo6_TwHThJtnKITppOI_IvcXXDNrsc_woff2 {
            get {
                object obj = ResourceManager.GetObject("Html\\CSS\\Fonts\\isZ-wbCXNKAbnjo6_TwHThJtnKITppOI_IvcXXDNrsc.woff2", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] Html_CSS_Fonts_jSN2CGVDbcVyCnfJfjSdfBJtnKITppOI_IvcXXDNrsc_woff2 {
            get {
                object obj = ResourceManager.GetObject("Html\\CSS\\Fonts\\jSN2CGVDbcVyCnfJfjSdfBJtnKITppOI_IvcXXDNrsc.woff2", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] Html_CSS_Fonts_MaterialIcons_Regular_eot {
            get {
                object obj = ResourceManager.GetObject("Html\\CSS\\Fonts\\MaterialIcons-Regular.eot", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] Html_CSS_Fonts_MaterialIcons_Regular_ttf {
            get {
                object obj = ResourceManager.GetObject("Html\\CSS\\Fonts\\MaterialIcons-Regular.ttf", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] Html_CSS_Fonts_MaterialIcons_Regular_woff {
            get {
                object obj = ResourceManager.GetObject("Html\\CSS\\Fonts\\MaterialIcons-Regular.woff", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] Html_CSS_Fonts_MaterialIcons_Regular_woff2 {
            get {
                object obj = ResourceManager.GetObject("Html\\CSS\\Fonts\\MaterialIcons-Regular.woff2", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] Html_CSS_Fonts_MaterialIcons_woff2 {
            get {
                object obj = ResourceManager.GetObject("Html\\CSS\\Fonts\\MaterialIcons.woff2", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] Html_CSS_Fonts_mbmhprMH69Zi6eEPBYVFhRJtnKITppOI_IvcXXDNrsc_woff2 {
            get {
                object obj = ResourceManager.GetObject("Html\\CSS\\Fonts\\mbmhprMH69Zi6eEPBYVFhRJtnKITppOI_IvcXXDNrsc.woff2", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] Html_CSS_Fonts_mErvLBYg_cXG3rLvUsKT_fesZW2xOQ_xsNqO47m55DA_woff2 {
            get {
                object obj = ResourceManager.GetObject("Html\\CSS\\Fonts\\mErvLBYg_cXG3rLvUsKT_fesZW2xOQ-xsNqO47m55DA.woff2", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] Html_CSS_Fonts_mx9Uck6uB63VIKFYnEMXrRJtnKITppOI_IvcXXDNrsc_woff2 {
            get {
                object obj = ResourceManager.GetObject("Html\\CSS\\Fonts\\mx9Uck6uB63VIKFYnEMXrRJtnKITppOI_IvcXXDNrsc.woff2", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] Html_CSS_Fonts_NdF9MtnOpLzo_noMoG0miPesZW2xOQ_xsNqO47m55DA_woff2 {
            get {
                object obj = ResourceManager.GetObject("Html\\CSS\\Fonts\\NdF9MtnOpLzo-noMoG0miPesZW2xOQ-xsNqO47m55DA.woff2", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] Html_CSS_Fonts_NYDWBdD4gIq26G5XYbHsFBJtnKITppOI_IvcXXDNrsc_woff2 {
            get {
                object obj = ResourceManager.GetObject("Html\\CSS\\Fonts\\NYDWBdD4gIq26G5XYbHsFBJtnKITppOI_IvcXXDNrsc.woff2", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] Html_CSS_Fonts_oHi30kwQWvpCWqAhzHcCSBJtnKITppOI_IvcXXDNrsc_woff2 {
            get {
                object obj = ResourceManager.GetObject("Html\\CSS\\Fonts\\oHi30kwQWvpCWqAhzHcCSBJtnKITppOI_IvcXXDNrsc.woff2", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] Html_CSS_Fonts_oOeFwZNlrTefzLYmlVV1UBJtnKITppOI_IvcXXDNrsc_woff2 {
            get {
                object obj = ResourceManager.GetObject("Html\\CSS\\Fonts\\oOeFwZNlrTefzLYmlVV1UBJtnKITppOI_IvcXXDNrsc.woff2", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] Html_CSS_Fonts_Pru33qjShpZSmG3z6VYwnRJtnKITppOI_IvcXXDNrsc_woff2 {
            get {
                object obj = ResourceManager.GetObject("Html\\CSS\\Fonts\\Pru33qjShpZSmG3z6VYwnRJtnKITppOI_IvcXXDNrsc.woff2", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] Html_CSS_Fonts_PwZc_YbIL414wB9rB1IAPRJtnKITppOI_IvcXXDNrsc_woff2 {
            get {
                object obj = ResourceManager.GetObject("Html\\CSS\\Fonts\\PwZc-YbIL414wB9rB1IAPRJtnKITppOI_IvcXXDNrsc.woff2", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] Html_CSS_Fonts_rGvHdJnr2l75qb0YND9NyBJtnKITppOI_IvcXXDNrsc_woff2 {
            get {
                object obj = ResourceManager.GetObject("Html\\CSS\\Fonts\\rGvHdJnr2l75qb0YND9NyBJtnKITppOI_IvcXXDNrsc.woff2", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] Html_CSS_Fonts_RxZJdnzeo3R5zSexge8UUVtXRa8TVwTICgirnJhmVJw_woff2 {
            get {
                object obj = ResourceManager.GetObject("Html\\CSS\\Fonts\\RxZJdnzeo3R5zSexge8UUVtXRa8TVwTICgirnJhmVJw.woff2", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] Html_CSS_Fonts_u0TOpm082MNkS5K0Q4rhqvesZW2xOQ_xsNqO47m55DA_woff2 {
            get {
                object obj = ResourceManager.GetObject("Html\\CSS\\Fonts\\u0TOpm082MNkS5K0Q4rhqvesZW2xOQ-xsNqO47m55DA.woff2", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] Html_CSS_Fonts_UX6i4JxQDm3fVTc1CPuwqhJtnKITppOI_IvcXXDNrsc_woff2 {
            get {
                object obj = ResourceManager.GetObject("Html\\CSS\\Fonts\\UX6i4JxQDm3fVTc1CPuwqhJtnKITppOI_IvcXXDNrsc.woff2", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] Html_CSS_Fonts_ZLqKeelYbATG60EpZBSDyxJtnKITppOI_IvcXXDNrsc_woff2 {
            get {
                object obj = ResourceManager.GetObject("Html\\CSS\\Fonts\\ZLqKeelYbATG60EpZBSDyxJtnKITppOI_IvcXXDNrsc.woff2", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] Html_CSS_material_colors_css {
            get {
                object obj = ResourceManager.GetObject("Html\\CSS\\material.colors.css", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] Html_CSS_material_custom_css {
            get {
                object obj = ResourceManager.GetObject("Html\\CSS\\material.custom.css", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] Html_CSS_material_fix_css {
            get {
                object obj = ResourceManager.GetObject("Html\\CSS\\material.fix.css", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] Html_CSS_material_fonts_css {
            get {
                object obj = ResourceManager.GetObject("Html\\CSS\\material.fonts.css", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] Html_CSS_material_min_css {
            get {
                object obj = ResourceManager.GetObject("Html\\CSS\\material.min.css", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] Html_CSS_WebExtensions_2015_css {
            get {
                object obj = ResourceManager.GetObject("Html\\CSS\\WebExtensions_2015.css", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] Html_CSS_WebExtensions_2020_css {
            get {
                object obj = ResourceManager.GetObject("Html\\CSS\\WebExtensions_2020.css", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] Html_Images_2015_CallAddInfo_png {
            get {
                object obj = ResourceManager.GetObject("Html\\Images\\2015\\CallAddInfo.png", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] Html_Images_2015_CallAddInfoAvailable_png {
            get {
                object obj = ResourceManager.GetObject("Html\\Images\\2015\\CallAddInfoAvailable.png", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] Html_Images_2015_CallAddInfoDisabled_png {
            get {
                object obj = ResourceManager.GetObject("Html\\Images\\2015\\CallAddInfoDisabled.png", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] Html_Images_2015_CallBlockCallback_png {
            get {
                object obj = ResourceManager.GetObject("Html\\Images\\2015\\CallBlockCallback.png", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] Html_Images_2015_CallBlockCallbackDisabled_png {
            get {
                object obj = ResourceManager.GetObject("Html\\Images\\2015\\CallBlockCallbackDisabled.png", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] Html_Images_2015_CallCancel_png {
            get {
                object obj = ResourceManager.GetObject("Html\\Images\\2015\\CallCancel.png", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] Html_Images_2015_CallCancelCallback_png {
            get {
                object obj = ResourceManager.GetObject("Html\\Images\\2015\\CallCancelCallback.png", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] Html_Images_2015_CallCancelDisabled_png {
            get {
                object obj = ResourceManager.GetObject("Html\\Images\\2015\\CallCancelDisabled.png", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] Html_Images_2015_CallDown_png {
            get {
                object obj = ResourceManager.GetObject("Html\\Images\\2015\\CallDown.png", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] Html_Images_2015_CallDownDisabled_png {
            get {
                object obj = ResourceManager.GetObject("Html\\Images\\2015\\CallDownDisabled.png", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] Html_Images_2015_CallExecuteCallback_png {
            get {
                object obj = ResourceManager.GetObject("Html\\Images\\2015\\CallExecuteCallback.png", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] Html_Images_2015_CallExecuteCallbackDisabled_png {
            get {
                object obj = ResourceManager.GetObject("Html\\Images\\2015\\CallExecuteCallbackDisabled.png", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] Html_Images_2015_CallInfo_png {
            get {
                object obj = ResourceManager.GetObject("Html\\Images\\2015\\CallInfo.png", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] Html_Images_2015_CallPlayVoicemail_png {
            get {
                object obj = ResourceManager.GetObject("Html\\Images\\2015\\CallPlayVoicemail.png", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] Html_Images_2015_CallPlayVoicemailDisabled_gif {
            get {
                object obj = ResourceManager.GetObject("Html\\Images\\2015\\CallPlayVoicemailDisabled.gif", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] Html_Images_2015_CallPlayVoicemailDisabled_png {
            get {
                object obj = ResourceManager.GetObject("Html\\Images\\2015\\CallPlayVoicemailDisabled.png", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] Html_Images_2015_CallRemoveCallback_png {
            get {
                object obj = ResourceManager.GetObject("Html\\Images\\2015\\CallRemoveCallback.png", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] Html_Images_2015_CallTop_png {
            get {
                object obj = ResourceManager.GetObject("Html\\Images\\2015\\CallTop.png", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] Html_Images_2015_CallTopDisabled_png {
            get {
                object obj = ResourceManager.GetObject("Html\\Images\\2015\\CallTopDisabled.png", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] Html_Images_2015_CallUp_png {
            get {
                object obj = ResourceManager.GetObject("Html\\Images\\2015\\CallUp.png", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] Html_Images_2015_CallUpDisabled_png {
            get {
                object obj = ResourceManager.GetObject("Html\\Images\\2015\\CallUpDisabled.png", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] Html_Images_2015_Cancel_png {
            get {
                object obj = ResourceManager.GetObject("Html\\Images\\2015\\Cancel.png", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] Html_Images_2015_DeviceEdit_png {
            get {
                object obj = ResourceManager.GetObject("Html\\Images\\2015\\DeviceEdit.png", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] Html_Images_2015_DevicePing_png {
            get {
                object obj = ResourceManager.GetObject("Html\\Images\\2015\\DevicePing.png", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] Html_Images_2015_DeviceRemove_png {
            get {
                object obj = ResourceManager.GetObject("Html\\Images\\2015\\DeviceRemove.png", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] Html_Images_2015_LinkArrow_png {
            get {
                object obj = ResourceManager.GetObject("Html\\Images\\2015\\LinkArrow.png", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        internal static byte[] Html_Images_2015_MemberDisableMobileExtensions_png {
            get {
                object obj = ResourceManager.GetObject("Html\\Images\\2015\\MemberDisableMobileExtensions.png", resourceCulture);
                return ((byte[])(obj));
            }
        }
    }
}
