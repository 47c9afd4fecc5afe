namespace PriviTro {
    /// <summary>
    /// Members carry no explicit values, so reordering changes the integers other code may store or
    /// compare. Free, InCall, Busy and Alerting mark local device states; the Remote values report
    /// states after status synchronisation. Null has no summary and sits last, after RemoteError.
    /// </summary>
    public enum LogonState {
        /// <summary>
        /// Der Status des Gerätes ist nicht bekannt.
        /// </summary>
        Unknown,
        /// <summary>
        /// Die Teilnehmer am Gerät ist nicht angemeldet.
        /// @Cwlinkto:admin-api_events_loggedoff
        /// </summary>
        LoggedOff,
        /// <summary>
        /// Der Teilnehmer am Gerät ist angemeldet, ist über das Gerät aber nicht zu erreichen. 
        /// @Cwlinkto:admin-api_events_loggedon
        /// </summary>
        LoggedOn,
        /// <summary>
        /// Der Teilnehmer ist am Gerät angemeldet und frei.
        /// @Cwlinkto:admin-api_events_free
        /// </summary>
        Free,
        /// <summary>
        /// Der Teilnehmer ist im Gespräch (zugewiesener Status vom Server).
        /// @Cwlinkto:admin-api_events_incall
        /// </summary>
        InCall,
        /// <summary>
        /// Der Teilnehmer ist "Besetzt" (zugewiesener Status vom Server).
        /// @Cwlinkto:admin-api_events_busy
        /// </summary>
        Busy,
        /// <summary>
        /// Der Teilnehmer wird gerufen, hat aber noch nicht abgehoben (zugewiesener Status vom Server).
        /// @Cwlinkto:admin-api_events_alerting
        /// </summary>
        Alerting,
        /// <summary>
        /// Der Teilnehmer ist 'Abwesend' (zugewiesener Status vom Server).
        /// @Cwlinkto:admin-api_events_away
        /// </summary>
        Away,
        /// <summary>
        /// Der Teilnehmer ist 'Nicht Stören' (zugewiesener Status vom Server).
        /// @Cwlinkto:admin-api_events_donotdistrub
        /// </summary>
        DoNotDisturb,
        /// <summary>
        /// Der Teilnehmer ist 'Abwesend' oder 'Nicht Stören' (zugewiesener Status vom Server).
        /// </summary>
        AwayOrDoNotDisturb,
        /// <summary>
        /// Der Teilnehmer ist 'Verfügbar' (zugewiesener Status vom Server).
        /// @Cwlinkto:admin-api_events_available
        /// </summary>
        Available,
        /// <summary>
        /// Der Teilnehmer ist 'Dauerhaft verfügbar' (zugewiesener Status vom Server).
        /// @Cwlinkto:admin-api_events_always
        /// </summary>
        Always,
        /// <summary>
        /// Der Teilnehmer hat abgehoben und ist verbunden.
        /// </summary>
        Pickup,
        /// <summary>
        /// Der Teilnehmer ist nach Status-Synchronisation abgemeldet
        /// @Cwlinkto:admin-api_events_remoteloggedoff
        /// </summary>
        RemoteLoggedOff,
        /// <summary>
        /// Der Teilnehmer ist nach Status-Synchronisation als 'BUSY' gemeldet
        /// @Cwlinkto:admin-api_events_remotebusy
        /// </summary>
        RemoteBusy,
        /// <summary>
        /// Der Teilnehmer ist nach Status-Synchronisation als 'FREE' gemeldet
        /// @Cwlinkto:admin-api_events_remotefree
        /// </summary>
        RemoteFree,
        /// <summary>
        /// Der Teilnehmer ist nach Status-Synchronisation nicht erreichbar
        /// @Cwlinkto:admin-api_events_remoteerror
        /// </summary>
        RemoteError,
        /// <summary>
        /// Last member; keep it at the end so earlier values keep their integers.
        /// </summary>
        Null
    }
}
