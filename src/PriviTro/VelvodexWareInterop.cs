using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using IpPbxSrv;

namespace PriviTro
{
    /// <summary>
    /// The COM object that the CallQueue block of the PBX's call-routing script creates for each
    /// call. ProcessCall hands the call to a new ScriptingEngine and answers, like Proceed, with
    /// the HookSignaling the script acts on: CustomAction1 (run the custom delivery function) or
    /// CustomAction2 (run the changed state function), after which the script calls Proceed, or
    /// Finished / Cancelled, after which ReturnValue is the call's result. The running engines are
    /// kept in ScriptingEngines, ended ones in ScriptingEnginesGC until the script releases them.
    /// </summary>
    [ComVisible(true)]
    [ProgId("PriviTro.CallQueue")]
    [ClassInterface(ClassInterfaceType.AutoDual)]
    public class VelvodexWareInterop : IDisposable
    {
        public static readonly ConcurrentDictionary<PBXScript, ScriptingEngine> ScriptingEngines = new ConcurrentDictionary<PBXScript, ScriptingEngine>();
        public static readonly ConcurrentDictionary<PBXScript, ScriptingEngine> ScriptingEnginesGC = new ConcurrentDictionary<PBXScript, ScriptingEngine>();

        private PBXScript Script;
        private ScriptingEngine Engine;

        public int ProcessCall(PBXScript PbxScript, PBXScriptCall PbxCall, PBXScriptUser PbxUser, IDictionary<string, string> Parameters)
        {
            Script = PbxScript;
            Engine = new ScriptingEngine(PbxScript, PbxCall, PbxUser, Parameters);
            ScriptingEngines[Script] = Engine;
            return Wait();
        }

        /// <summary>The hook function has returned: the engine goes on.</summary>
        public int Proceed()
        {
            Engine.EventProceed.Set();
            return Wait();
        }

        public int ReturnValue => Engine.ReturnValue;

        /// <summary>A parameter of the call, for the hook functions.</summary>
        public string GetParameter(string Name) => Engine.Parameters.TryGetValue(Name, out var Value) ? Value : string.Empty;

        /// <summary>Changes a parameter of the call from a hook function, unless the engine has locked it.</summary>
        public void SetParameter(string Name, string Value)
        {
            if (Engine.ParametersLocked.Contains(Name))
                return;
            Engine.Parameters[Name] = Value;
            Engine.ParametersChanged.Add(Name);
        }

        private int Wait()
        {
            Engine.EventInterruptOrFinished.WaitOne();
            var EventType = Engine.EventType;
            if ((EventType == HookSignaling.Finished || EventType == HookSignaling.Cancelled) && ScriptingEngines.TryRemove(Script, out _))
                ScriptingEnginesGC[Script] = Engine;
            return (int)EventType;
        }

        /// <summary>The script lets the object go: an engine still running is cancelled, an ended one disposed.</summary>
        public void Dispose()
        {
            if (Engine == null)
                return;
            ScriptingEngines.TryRemove(Script, out _);
            ScriptingEnginesGC.TryRemove(Script, out _);
            Engine.Dispose();
        }

        /// <summary>At the program's stop: the scripts of the running calls are told Cancelled.</summary>
        public static void DisposeAll()
        {
            foreach (var Engine in ScriptingEngines.Values)
                Engine.Dispose();
        }
    }
}
