using System;
using Microsoft.JScript;

public class ScriptLauncher {

    public static void Main (String[] args) {
        // Creates the script engine and its global scope, passing mscorlib and
        // System.Windows.Forms as references.
        GlobalScope globalScope = Microsoft.JScript.Vsa.VsaEngine.CreateEngineAndGetGlobalScope(true, new String[]{"mscorlib, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089", "System.Windows.Forms, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089"});
        FlashToggler scopeClass = new FlashToggler(globalScope);
        // Run finds its this-object at the top of the engine's script object stack, so the push
        // must come before Run and the pop after.
        globalScope.engine.PushScriptObject(scopeClass);
        scopeClass.Run();
        globalScope.engine.PopScriptObject();
    }
}
