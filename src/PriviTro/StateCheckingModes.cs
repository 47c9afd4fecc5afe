namespace PriviTro {
    /// <summary>
    /// How the queue service judges whether an agent can take a call. Values have no explicit
    /// numbers, so order fixes the stored integers; add new members only at the end. Strict
    /// variants check logon state, each allowing one extra condition such as alerting, internal or
    /// external calls, or away and do-not-disturb. Device checks logon and that no call is active.
    /// Always does the same but rings every reachable device, and AlwaysButExitOnLoggedOff also
    /// logs the agent out once all devices are logged off. Pickup only signals the call when the
    /// agent picks up and needs Standby or Always selected. Remote1 to Remote19 all share one
    /// description: the server holds no state for the device. Keep them consecutive, since their
    /// integers follow Pickup directly. Multiple sits after them with the same summary as Strict
    /// but a separate value.
    /// </summary>
    public enum StateCheckingModes {
        /// <summary>
        /// Der Statustyp ist nicht bekannt.
        /// </summary>
        Unknown,
        /// <summary>
        /// Es wird nur der Status 'Angemeldet' (für alle Geräte oder den jeweiligen Endpunkt) überprüft.
        /// </summary>
        Strict,
        /// <summary>
        /// Es wird nur der Status 'Angemeldet' bzw. ein Gespräch (für alle Geräte oder den jeweiligen Endpunkt) überprüft.
        /// </summary>
        StrictWithAlerting,
        /// <summary>
        /// Es wird nur der Status 'Angemeldet' bzw. ein internes Gespräch (für alle Geräte oder den jeweiligen Endpunkt) überprüft.
        /// </summary>
        StrictWithInternalCalls,
        /// <summary>
        /// Es wird nur der Status 'Angemeldet' bzw. ein externes Gespräch (für alle Geräte oder den jeweiligen Endpunkt) überprüft.
        /// </summary>
        StrictWithExternalCalls,
        /// <summary>
        /// Es wird nur der Status 'Angemeldet' bzw. der 'Abwesend' bzw 'Nicht Stören'  (für alle Geräte oder den jeweiligen Endpunkt) überprüft.
        /// </summary>
        StrictWithAwayOrDoNotDisturb,
        /// <summary>
        /// Der Queue Dienst prüft ob der Teilnehmer an dem Gerät angemeldet und nicht in einem Telefonat ist.
        /// </summary>
        Device,
        /// <summary>
        /// Der Queue Dienst prüft ob der Teilnehmer an dem Gerät angemeldet und nicht in einem Telefonat ist.    
        /// Sendet Gesprächsanfragen an alle erreichbaren Geräte
        /// </summary>
        Always,
        /// <summary>
        /// Wie  <see cref="Always"/>, aber bei Abmeldung von allen Geräten wird der Agent ausgeloggt.
        /// </summary>
        AlwaysButExitOnLoggedOff,
        /// <summary>
        /// Dieser Modus wird mit der Velvodex Server 10 kompatibilität eingeführt.
        /// Bei diesem Modus wird bei der Gesprächszuordnung zum Agenten nur dann Anklingeln lassen, wenn der
        /// Teilnehmer abhebt. Wird der Anruf an den Agenten nicht signalisiert. Das verhalten entspricht
        /// dem Verhalten der Radialphone Wählanlage.
        /// Um diese Einstellung zu nutzen muss entweder der Modus Standby oder Alwyas ausgewählt sein.
        /// </summary>
        Pickup,
        /// <summary>
        /// Der Server hat für diese Gerät keine Zustandsinformation
        /// </summary>
        Remote1,
        /// <summary>
        /// Der Server hat für diese Gerät keine Zustandsinformation
        /// </summary>
        Remote2,
        /// <summary>
        /// Der Server hat für diese Gerät keine Zustandsinformation
        /// </summary>
        Remote3,
        /// <summary>
        /// Der Server hat für diese Gerät keine Zustandsinformation
        /// </summary>
        Remote4,
        /// <summary>
        /// Der Server hat für diese Gerät keine Zustandsinformation
        /// </summary>
        Remote5,
        /// <summary>
        /// Der Server hat für diese Gerät keine Zustandsinformation
        /// </summary>
        Remote6,
        /// <summary>
        /// Der Server hat für diese Gerät keine Zustandsinformation
        /// </summary>
        Remote7,
        /// <summary>
        /// Der Server hat für diese Gerät keine Zustandsinformation
        /// </summary>
        Remote8,
        /// <summary>
        /// Der Server hat für diese Gerät keine Zustandsinformation
        /// </summary>
        Remote9,
        /// <summary>
        /// Der Server hat für diese Gerät keine Zustandsinformation
        /// </summary>
        Remote10,
        /// <summary>
        /// Der Server hat für diese Gerät keine Zustandsinformation
        /// </summary>
        Remote11,
        /// <summary>
        /// Der Server hat für diese Gerät keine Zustandsinformation
        /// </summary>
        Remote12,
        /// <summary>
        /// Der Server hat für diese Gerät keine Zustandsinformation
        /// </summary>
        Remote13,
        /// <summary>
        /// Der Server hat für diese Gerät keine Zustandsinformation
        /// </summary>
        Remote14,
        /// <summary>
        /// Der Server hat für diese Gerät keine Zustandsinformation
        /// </summary>
        Remote15,
        /// <summary>
        /// Der Server hat für diese Gerät keine Zustandsinformation
        /// </summary>
        Remote16,
        /// <summary>
        /// Der Server hat für diese Gerät keine Zustandsinformation
        /// </summary>
        Remote17,
        /// <summary>
        /// Der Server hat für diese Gerät keine Zustandsinformation
        /// </summary>
        Remote18,
        /// <summary>
        /// Der Server hat für diese Gerät keine Zustandsinformation
        /// </summary>
        Remote19,
        /// <summary>
        /// Es wird nur der Status 'Angemeldet' (für alle Geräte oder den jeweiligen Endpunkt) überprüft.
        /// </summary>
        Multiple,
        /// <summary>
        /// Only 'logged on' is checked: a logged-on user counts as available in any state.
        /// </summary>
        Logged,
        /// <summary>
        /// 'Logged on' and free is checked: a logged-on user in a call, away or do not disturb counts as busy.
        /// </summary>
        Logged_Strict
    }
}
