/*
 * Exposes embedded skin archives (.cab), announcement sound files (.wav) and a text file as byte
 * arrays through static read-only properties. Each getter passes a fixed resource key and the
 * class's resourceCulture to the shared ResourceManager, then casts the returned object to byte[].
 * No state is held beyond those two members, and the properties can be read in any order. Every
 * read performs a fresh lookup, so callers that use a resource several times may want to keep the
 * array they got.
 */
namespace PriviTro.EmbeddedResources {
    /// <summary>
    ///   Eine stark typisierte Ressourcenklasse zum Suchen von lokalisierten Zeichenfolgen usw.
    /// </summary>
    // Diese Klasse wurde automatisch von der StronglyTypedResourceBuilder-Klasse
    // über ein Tool wie ResGen oder Visual Studio generiert.
    // Um Änderungen hinzuzufügen oder zu entfernen, bearbeiten Sie die ResX-Datei und führen Sie ResGen
    // mit der Option /str erneut aus, oder erstellen Sie Ihr VS-Projekt neu.
    internal partial class ResourceFilesData {
        
        /// <summary>
        /// Property names follow their keys with each backslash, space, bracket, comma, plus sign,
        /// hyphen and dot turned into an underscore. For example, "Skins\valdaNo Conference 2023
        /// (small).cab" becomes Skins_valdaNo_Conference_2023__small__cab, because " (" gives two
        /// underscores, ")." gives two more, and "cab" follows. Renaming a resource therefore means
        /// changing both the key string and the property name.
        /// </summary>
        internal static byte[] Skins_valdaNo_Call_Queue_2023__right__bottom_wide___Reporting__cab {
            get {
                // The key has to match the resource name exactly, including the folder prefix. In
                // C# "\\" is one backslash, so the stored name is Skins\valdaNo Call Queue 2023
                // (right, bottom wide + Reporting).cab.
                object obj = ResourceManager.GetObject("Skins\\valdaNo Call Queue 2023 (right, bottom wide + Reporting).cab", resourceCulture);
                // If no resource has this key, GetObject returns null and the cast passes that
                // null through, so callers get null rather than an exception. If the stored object
                // is not a byte array, such as a string resource, the cast throws
                // InvalidCastException.
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        /// Same as the variant above, without the "+ Reporting" part in the key. Both keys must
        /// stay distinct, or the two properties would return the same archive.
        /// </summary>
        internal static byte[] Skins_valdaNo_Call_Queue_2023__right__bottom_wide__cab {
            get {
                // When resourceCulture is null, the lookup uses the current UI culture, and it
                // falls back to the neutral resources if no culture-specific entry exists.
                object obj = ResourceManager.GetObject("Skins\\valdaNo Call Queue 2023 (right, bottom wide).cab", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Skins_valdaNo_Call_Queue_2023__right__small__cab {
            get {
                object obj = ResourceManager.GetObject("Skins\\valdaNo Call Queue 2023 (right, small).cab", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Skins_valdaNo_Call_Queue_2023__right__wide__cab {
            get {
                object obj = ResourceManager.GetObject("Skins\\valdaNo Call Queue 2023 (right, wide).cab", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        /// The conference skins come in a small and a wide variant, which differ only by the
        /// bracketed suffix in the key.
        /// </summary>
        internal static byte[] Skins_valdaNo_Conference_2023__small__cab {
            get {
                object obj = ResourceManager.GetObject("Skins\\valdaNo Conference 2023 (small).cab", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Skins_valdaNo_Conference_2023__wide__cab {
            get {
                object obj = ResourceManager.GetObject("Skins\\valdaNo Conference 2023 (wide).cab", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        /// This key has no bracketed variant, so the property name has no double underscores before
        /// "cab".
        /// </summary>
        internal static byte[] Skins_valdaNo_Operator_Board_2023_cab {
            get {
                object obj = ResourceManager.GetObject("Skins\\valdaNo Operator Board 2023.cab", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        /// The sound properties all read keys from the Soundfiles folder. The " - " in each file
        /// name becomes three underscores in the property name: space, hyphen, space.
        /// </summary>
        internal static byte[] Soundfiles_Call_Queue___Announcement_wav {
            get {
                object obj = ResourceManager.GetObject("Soundfiles\\Call Queue - Announcement.wav", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        /// The callback prompts below cover connecting, a busy, unreachable or wrong-number
        /// destination, asking for the number and confirming registration. Each is a separate key,
        /// so one prompt can be replaced without affecting the others.
        /// </summary>
        internal static byte[] Soundfiles_Call_Queue___Callback_connect_to_destination_wav {
            get {
                object obj = ResourceManager.GetObject("Soundfiles\\Call Queue - Callback connect to destination.wav", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Soundfiles_Call_Queue___Callback_external_destination_busy_wav {
            get {
                object obj = ResourceManager.GetObject("Soundfiles\\Call Queue - Callback external destination busy.wav", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Soundfiles_Call_Queue___Callback_external_destination_unreachable_wav {
            get {
                object obj = ResourceManager.GetObject("Soundfiles\\Call Queue - Callback external destination unreachable.wav", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Soundfiles_Call_Queue___Callback_external_destination_wrong_number_wav {
            get {
                object obj = ResourceManager.GetObject("Soundfiles\\Call Queue - Callback external destination wrong number.wav", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Soundfiles_Call_Queue___Callback_number_wav {
            get {
                object obj = ResourceManager.GetObject("Soundfiles\\Call Queue - Callback number.wav", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Soundfiles_Call_Queue___Callback_registered_wav {
            get {
                object obj = ResourceManager.GetObject("Soundfiles\\Call Queue - Callback registered.wav", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        /// Closed, Holiday and Out of Office each have a plain prompt and a Voicemail variant
        /// further down. Both keys must be present for code that reads both properties to get
        /// non-null arrays.
        /// </summary>
        internal static byte[] Soundfiles_Call_Queue___Closed_wav {
            get {
                object obj = ResourceManager.GetObject("Soundfiles\\Call Queue - Closed.wav", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Soundfiles_Call_Queue___Holiday_wav {
            get {
                object obj = ResourceManager.GetObject("Soundfiles\\Call Queue - Holiday.wav", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Soundfiles_Call_Queue___Out_of_Office_wav {
            get {
                object obj = ResourceManager.GetObject("Soundfiles\\Call Queue - Out of Office.wav", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        /// The plain selection prompt and the "with Callback" variant are separate keys, and either
        /// one can be missing on its own.
        /// </summary>
        internal static byte[] Soundfiles_Call_Queue___Selection_wav {
            get {
                object obj = ResourceManager.GetObject("Soundfiles\\Call Queue - Selection.wav", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Soundfiles_Call_Queue___Selection_with_Callback_wav {
            get {
                object obj = ResourceManager.GetObject("Soundfiles\\Call Queue - Selection with Callback.wav", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Soundfiles_Call_Queue___Voicemail_Closed_wav {
            get {
                object obj = ResourceManager.GetObject("Soundfiles\\Call Queue - Voicemail Closed.wav", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Soundfiles_Call_Queue___Voicemail_Holiday_wav {
            get {
                object obj = ResourceManager.GetObject("Soundfiles\\Call Queue - Voicemail Holiday.wav", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Soundfiles_Call_Queue___Voicemail_Logged_Off_wav {
            get {
                object obj = ResourceManager.GetObject("Soundfiles\\Call Queue - Voicemail Logged Off.wav", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Soundfiles_Call_Queue___Voicemail_Out_of_Office_wav {
            get {
                object obj = ResourceManager.GetObject("Soundfiles\\Call Queue - Voicemail Out of Office.wav", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        /// The plain Voicemail key is separate from the Voicemail Closed, Holiday, Logged Off and
        /// Out of Office keys above.
        /// </summary>
        internal static byte[] Soundfiles_Call_Queue___Voicemail_wav {
            get {
                object obj = ResourceManager.GetObject("Soundfiles\\Call Queue - Voicemail.wav", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] Soundfiles_Call_Queue___Welcome_wav {
            get {
                object obj = ResourceManager.GetObject("Soundfiles\\Call Queue - Welcome.wav", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        /// The text file is read as raw bytes, not as a string, so the caller must choose an
        /// encoding to decode it.
        /// </summary>
        internal static byte[] Soundfiles_Texte_txt {
            get {
                object obj = ResourceManager.GetObject("Soundfiles\\Texte.txt", resourceCulture);
                // A string-typed resource under this key would make this cast throw, so the file
                // has to stay embedded as binary data.
                return ((byte[])(obj));
            }
        }
    }
}
