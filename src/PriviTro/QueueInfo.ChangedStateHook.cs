using PlugInInterface.Enums;
using System.Data;
using System.Linq;
using System.Drawing;

namespace PriviTro
{
  public static partial class QueueInfo
  {
    /// <summary>
    /// SetCallProperty for the call's scripting engine. IgnoreLicense lets the engine finish a
    /// call whose licence has gone. On a CDRState change whose engine has the state bit (2) of
    /// CustomDelivery set, and whose CustomDeliveryStatusFilter is empty or names the state, the
    /// script's changed state function is called and waited for up to CustomDeliveryTimeout
    /// seconds; Error tells that the caller hung up meanwhile.
    /// </summary>
    public static RESULT SetCallProperty(DataRow Call, string QueueID, string CallID, string PropertyName, object PropertyValue, ScriptingEngine ScriptingEngine, bool IgnoreLicense = false)
    {
      var Result = SetCallProperty(Call, QueueID, CallID, PropertyName, PropertyValue, IgnoreLicense);
      if (PropertyName != "CDRState" || ScriptingEngine == null || !int.TryParse(ScriptingEngine.Parameters["CustomDelivery"], out int CustomDelivery) || (CustomDelivery & 2) != 2)
        return Result;
      if (ScriptingEngine.Parameters.TryGetValue("CustomDeliveryStatusFilter", out string Filter) && !string.IsNullOrEmpty(Filter) && !Filter.Split(',', ';').Contains(PropertyValue.ToString()))
        return Result;
      ScriptingEngine.LogString("Changed state, calling changed state function", false);
      ScriptingEngine.EventType = HookSignaling.CustomAction2;
      ScriptingEngine.EventInterruptOrFinished.Set();
      if (!ScriptingEngine.EventProceed.WaitOne(Globals.CustomDeliveryTimeout * 1000, false))
      {
        ScriptingEngine.LogString(true, "Changed state mode, changed state function returned with timeout!!!", Color.LightSteelBlue);
        if (ScriptingEngine.EventType == HookSignaling.Cancelled)
          return RESULT.Error;
      }
      else
        ScriptingEngine.LogString(true, "Changed state mode, change state function returned, state: " + PropertyValue, Color.LightSteelBlue);
      ScriptingEngine.EventType = HookSignaling.Unknown;
      return Result;
    }
  }
}
