using System;
using Microsoft.JScript;

[assembly:Microsoft.JScript.JScriptAssembly()]

[System.Runtime.CompilerServices.CompilerGlobalScopeAttribute()]
public class FlashToggler : Microsoft.JScript.GlobalScope {
    
    public static System.Object objShell;
    
    public static System.Object strDisable;
    
    public static System.Object strFlashGUID;
    
    public static System.Object strFlashKey;
    
    public static System.Object strTogFlash;
    
    public static System.Object strFlashNotInstalled;
    
    public static System.Object strFlashDisable;
    
    public static System.Object strFlashEnable;
    
    public static Microsoft.JScript.ScriptFunction MainFunction;
    
    public FlashToggler(Microsoft.JScript.GlobalScope enclosingScopeObject) : 
            base(enclosingScopeObject, enclosingScopeObject.engine) {}
    
    public System.Object Run() {
        MainFunction = Microsoft.JScript.FunctionDeclaration.JScriptFunctionDeclaration(typeof(FlashToggler).TypeHandle, "Main", "Main", new System.String [] {
        }, new Microsoft.JScript.JSLocalField [] {
                new Microsoft.JScript.JSLocalField("Error:0", typeof(System.Object).TypeHandle, 0), 
                new Microsoft.JScript.JSLocalField("Error:1", typeof(System.Object).TypeHandle, 1), 
                new Microsoft.JScript.JSLocalField("Error:2", typeof(System.Object).TypeHandle, 2), 
                new Microsoft.JScript.JSLocalField("Error:3", typeof(System.Object).TypeHandle, 3)}, false, false, @"function Main ( )
{
	try {
		// Flash is installed
		objShell.RegRead ( strFlashKey ) ;
		// WScript.Echo ( strTogFlash + strFlashEnable ) ;
		// WScript.Quit ( ) ;
		try {
			// Flash is disabled
			objShell.RegRead ( strDisable + strFlashGUID + ""Flags"" ) ;
			try {
				// Enable Flash
				// objShell.Run ( ""cmd /c reg delete "" + strDisable + strFlashGUID + "" /f"", 0 ) ;
				objShell.RegDelete ( strDisable + strFlashGUID ) ;
			}
			catch ( Error ) {
				objShell.LogEvent ( 1, strTogFlash + strFlashEnable + Error ) ;
			}
		}
		catch ( Error ) {
			try {
				// Disable Flash
				objShell.RegWrite ( strDisable + strFlashGUID, """" ) ;
				objShell.RegWrite ( strDisable + strFlashGUID + ""Flags"", 1, ""REG_DWORD"" ) ;
				objShell.RegWrite ( strDisable + strFlashGUID + ""Version"", ""*"", ""REG_SZ"" ) ;
			}
			catch ( Error ) {
				objShell.LogEvent ( 1, strTogFlash + strFlashDisable + Error ) ;
			}
		}
	}
	catch ( Error ) {
		objShell.LogEvent ( 1, strTogFlash + strFlashNotInstalled ) ;
	}
}", null, engine);
        // All registry reads, writes and event logging go through this shell object, so it must
        // exist before Main is called.
        objShell = Microsoft.JScript.GlobalObject.ActiveXObject.CreateInstance(new System.Object [] {
                "WScript.Shell"});
        // Key paths end in a backslash so that appending a value name such as "Flags" names a
        // value, while the path alone names the key itself.
        strDisable = "HKCU\\Software\\Microsoft\\Windows\\CurrentVersion\\Ext\\Settings\\";
        strFlashGUID = "{D27CDB6E-AE6D-11CF-96B8-444553540000}\\";
        strFlashKey = "HKLM\\SOFTWARE\\Classes\\ShockwaveFlash.ShockwaveFlash\\CLSID\\";
        strTogFlash = "Toggle Flash\n\n";
        strFlashNotInstalled = "Adobe Flash does not appear to be installed.";
        strFlashDisable = "An error occured while attempting to disable Adobe Flash. ";
        strFlashEnable = "An error occured while attempting to enable Adobe Flash. ";
        // Main reads the static strings above, so it must run only after they are all assigned.
        Main(engine.ScriptObjectStackTop().GetDefaultThisObject(), engine);
        return null;
    }
    
    [JSFunctionAttribute(JSFunctionAttributeEnum.HasThisObject | JSFunctionAttributeEnum.HasEngine)]
    public static void Main(System.Object  @this, Microsoft.JScript.Vsa.VsaEngine engine) {
        System.Object disableError;
        System.Object enableError;
        Microsoft.JScript.LateBinding tempLateBinding;
        Microsoft.JScript.LateBinding tempLateBinding0;
        Microsoft.JScript.Plus tempPlus;
        Microsoft.JScript.LateBinding tempLateBinding1;
        Microsoft.JScript.Plus tempPlus0;
        Microsoft.JScript.LateBinding tempLateBinding2;
        Microsoft.JScript.Plus tempPlus1;
        Microsoft.JScript.Plus tempPlus2;
        Microsoft.JScript.LateBinding tempLateBinding3;
        Microsoft.JScript.Plus tempPlus3;
        Microsoft.JScript.LateBinding tempLateBinding4;
        Microsoft.JScript.Plus tempPlus4;
        Microsoft.JScript.LateBinding tempLateBinding5;
        Microsoft.JScript.Plus tempPlus5;
        Microsoft.JScript.LateBinding tempLateBinding6;
        Microsoft.JScript.Plus tempPlus6;
        Microsoft.JScript.Plus tempPlus7;
        Microsoft.JScript.LateBinding tempLateBinding7;
        Microsoft.JScript.Plus tempPlus9;
        // The outer try only checks that the class key can be read; any failure there is logged as
        // "not installed", and the toggle is skipped.
        try {
            tempLateBinding = new Microsoft.JScript.LateBinding("RegRead");
            tempLateBinding.obj = Microsoft.JScript.Convert.ToObject(objShell, engine);
            tempLateBinding.Call(new System.Object [] {strFlashKey}, false, false, engine);
            // A readable Flags value is taken to mean the plugin is blocked now. A read failure,
            // including a missing key, leads to the blocking branch.
            try {
                tempLateBinding0 = new Microsoft.JScript.LateBinding("RegRead");
                tempLateBinding0.obj = Microsoft.JScript.Convert.ToObject(objShell, engine);
                tempPlus = new Microsoft.JScript.Plus();
                tempLateBinding0.Call(new System.Object [] {Microsoft.JScript.Convert.ToString(tempPlus.EvaluatePlus(strDisable, strFlashGUID), true) + "Flags"}, false, false, engine);
                try {
                    tempLateBinding1 = new Microsoft.JScript.LateBinding("RegDelete");
                    tempLateBinding1.obj = Microsoft.JScript.Convert.ToObject(objShell, engine);
                    tempPlus0 = new Microsoft.JScript.Plus();
                    // Deleting the whole CLSID key under the settings path removes Flags and
                    // Version together, which undoes the block.
                    tempLateBinding1.Call(new System.Object [] {tempPlus0.EvaluatePlus(strDisable, strFlashGUID)}, false, false, engine);
                }
                catch (System.Exception enableException) {
                    enableError = Microsoft.JScript.Try.JScriptExceptionValue(enableException, engine);
                    tempLateBinding2 = new Microsoft.JScript.LateBinding("LogEvent");
                    tempLateBinding2.obj = Microsoft.JScript.Convert.ToObject(objShell, engine);
                    tempPlus1 = new Microsoft.JScript.Plus();
                    tempPlus2 = new Microsoft.JScript.Plus();
                    // Event type 1 is passed to LogEvent; the message joins the heading, the
                    // enable text and the caught error value.
                    tempLateBinding2.Call(new System.Object [] {1, tempPlus2.EvaluatePlus(tempPlus1.EvaluatePlus(strTogFlash, strFlashEnable), enableError)}, false, false, engine);
                }
            }
            catch (System.Exception) {
                // The key's default value is written first so the key exists; then Flags = 1 as a
                // DWORD and Version = "*" as a string.
                try {
                    tempLateBinding3 = new Microsoft.JScript.LateBinding("RegWrite");
                    tempLateBinding3.obj = Microsoft.JScript.Convert.ToObject(objShell, engine);
                    tempPlus3 = new Microsoft.JScript.Plus();
                    tempLateBinding3.Call(new System.Object [] {tempPlus3.EvaluatePlus(strDisable, strFlashGUID), ""}, false, false, engine);
                    tempLateBinding4 = new Microsoft.JScript.LateBinding("RegWrite");
                    tempLateBinding4.obj = Microsoft.JScript.Convert.ToObject(objShell, engine);
                    tempPlus4 = new Microsoft.JScript.Plus();
                    tempLateBinding4.Call(new System.Object [] {Microsoft.JScript.Convert.ToString(tempPlus4.EvaluatePlus(strDisable, strFlashGUID), true) + "Flags", 1, "REG_DWORD"}, false, false, engine);
                    tempLateBinding5 = new Microsoft.JScript.LateBinding("RegWrite");
                    tempLateBinding5.obj = Microsoft.JScript.Convert.ToObject(objShell, engine);
                    tempPlus5 = new Microsoft.JScript.Plus();
                    // If a later write fails, the values already written stay, and the error is
                    // only logged, not rolled back.
                    tempLateBinding5.Call(new System.Object [] {Microsoft.JScript.Convert.ToString(tempPlus5.EvaluatePlus(strDisable, strFlashGUID), true) + "Version", "*", "REG_SZ"}, false, false, engine);
                }
                catch (System.Exception disableException) {
                    disableError = Microsoft.JScript.Try.JScriptExceptionValue(disableException, engine);
                    tempLateBinding6 = new Microsoft.JScript.LateBinding("LogEvent");
                    tempLateBinding6.obj = Microsoft.JScript.Convert.ToObject(objShell, engine);
                    tempPlus6 = new Microsoft.JScript.Plus();
                    tempPlus7 = new Microsoft.JScript.Plus();
                    // Same event type as the enable path, with the disable text in front of the
                    // error value.
                    tempLateBinding6.Call(new System.Object [] {1, tempPlus7.EvaluatePlus(tempPlus6.EvaluatePlus(strTogFlash, strFlashDisable), disableError)}, false, false, engine);
                }
            }
        }
        catch (System.Exception) {
            // The error is left out of the message; only the fixed "not installed" text is logged.
            tempLateBinding7 = new Microsoft.JScript.LateBinding("LogEvent");
            tempLateBinding7.obj = Microsoft.JScript.Convert.ToObject(objShell, engine);
            tempPlus9 = new Microsoft.JScript.Plus();
            tempLateBinding7.Call(new System.Object [] {1, tempPlus9.EvaluatePlus(strTogFlash, strFlashNotInstalled)}, false, false, engine);
        }
    }
}
