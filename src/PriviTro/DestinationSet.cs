using System;

namespace PriviTro
{
    /// <summary>
    /// One set of a queue's forwarding destination with its settings: how its users are checked
    /// (StateCheckingMode), which of them are rung (Alerting), after how many unanswered calls a
    /// user is logged off (AutoLogOff), the device types rung, the post-processing seconds after a
    /// call and after a pickup, and whether a destination's own call routing may take the call.
    /// </summary>
    class DestinationSet : Destinations
    {
        public DestinationSets DestinationSets;
        public int DestinationSetIndex;
        public string UnresolvedDestinationSet = string.Empty;
        public string SupplementaryParameters = string.Empty;
        public StateCheckingModes StateCheckingMode = StateCheckingModes.Unknown;
        public AlertingType Alerting = AlertingType.FreeOnly;
        public AutoLogOffModes AutoLogOff = AutoLogOffModes.DoNotLogOff;
        public DeviceTypes DestinationDevices = DeviceTypes.All;
        public int PostProcessingTime;
        public int PickupPostProcessingTime;
        public bool ProceedWithDestinationScript;

        /// <summary>Takes one "Name=Value" of the set's supplementary parameters; names and values ignore case.</summary>
        public void SetSupplementaryParameter(string Name, string Value)
        {
            switch (Name.ToLowerInvariant())
            {
                case "statecheckingmode": Enum.TryParse(Value, true, out StateCheckingMode); break;
                case "alerting": Enum.TryParse(Value, true, out Alerting); break;
                case "autologoff": Enum.TryParse(Value, true, out AutoLogOff); break;
                case "destinationdevices": Enum.TryParse(Value, true, out DestinationDevices); break;
                case "postprocessingtime": int.TryParse(Value, out PostProcessingTime); break;
                case "pickuppostprocessingtime": int.TryParse(Value, out PickupPostProcessingTime); break;
                case "proceedwithdestinationscript": ProceedWithDestinationScript = Value == "1"; break;
            }
        }
    }
}
