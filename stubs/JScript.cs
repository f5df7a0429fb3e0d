// Stand-in for the JScript .NET runtime (Microsoft.JScript), which no registry serves and Mono
// does not ship: only the types and members that src/ calls, each doing its work for a compiled
// script run from ScriptLauncher.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;
using Microsoft.JScript.Vsa;

namespace Microsoft.JScript {

    [AttributeUsage(AttributeTargets.Assembly)]
    public class JScriptAssemblyAttribute : Attribute {}

    [Flags]
    public enum JSFunctionAttributeEnum {
        HasThisObject = 1,
        HasEngine = 2
    }

    [AttributeUsage(AttributeTargets.Method)]
    public class JSFunctionAttribute : Attribute {
        public JSFunctionAttribute (JSFunctionAttributeEnum attributeValue) {}
    }

    public class GlobalScope {
        public VsaEngine engine;

        // The parent scope is not kept: compiled code reaches its globals as static fields, so no
        // name is looked up along a scope chain.
        public GlobalScope (GlobalScope parent, VsaEngine engine) {
            this.engine = engine;
        }

        public Object GetDefaultThisObject () {
            return this;
        }
    }

    public class JSLocalField {
        // The compiled method keeps its own locals; the description is not needed to run it.
        public JSLocalField (String name, RuntimeTypeHandle fieldType, int slotNumber) {}
    }

    // MainFunction is kept by the script but never called: Run calls Main directly.
    public class ScriptFunction {}

    public static class FunctionDeclaration {
        public static ScriptFunction JScriptFunctionDeclaration (RuntimeTypeHandle handle, String name, String methodName, String[] formalParameters, JSLocalField[] fields, bool mustSaveStackLocals, bool hasArgumentsObject, String text, Object declaringObject, VsaEngine engine) {
            return new ScriptFunction();
        }
    }

    public static class GlobalObject {
        public static class ActiveXObject {
            // There is no COM here: Visual Basic's CreateObject finds the class whose ProgId
            // attribute names the first argument.
            public static Object CreateInstance (params Object[] args) {
                return Microsoft.VisualBasic.Interaction.CreateObject(Convert.ToString(args[0], true));
            }
        }
    }

    public class LateBinding {
        public Object obj;
        private readonly String name;

        public LateBinding (String name) {
            this.name = name;
        }

        // Calls the named method of obj; a callee's own exception is thrown as it is, so that the
        // script's catch sees it rather than reflection's wrapper.
        public Object Call (Object[] arguments, bool construct, bool brackets, VsaEngine engine) {
            try {
                return obj.GetType().InvokeMember(name, BindingFlags.InvokeMethod | BindingFlags.Public | BindingFlags.Instance | BindingFlags.OptionalParamBinding, null, obj, arguments);
            }
            catch (TargetInvocationException e) {
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                throw;
            }
        }
    }

    public static class Convert {
        public static Object ToObject (Object value, VsaEngine engine) {
            return value;
        }

        // An error value reads as its message when it is joined into text.
        public static String ToString (Object value, bool explicitOK) {
            Exception error = value as Exception;
            return error != null ? error.Message : System.Convert.ToString(value);
        }
    }

    public class Plus {
        // The script only joins text with +.
        public Object EvaluatePlus (Object v1, Object v2) {
            return Convert.ToString(v1, true) + Convert.ToString(v2, true);
        }
    }

    public static class Try {
        public static Object JScriptExceptionValue (Exception e, VsaEngine engine) {
            return e;
        }
    }
}

namespace Microsoft.JScript.Vsa {

    public class VsaEngine {
        private readonly Stack<GlobalScope> scriptObjects = new Stack<GlobalScope>();

        // The stand-in resolves no names through referenced assemblies, so they are not loaded.
        public static GlobalScope CreateEngineAndGetGlobalScope (bool fast, String[] assemblyNames) {
            VsaEngine engine = new VsaEngine();
            GlobalScope scope = new GlobalScope(null, engine);
            engine.PushScriptObject(scope);
            return scope;
        }

        public void PushScriptObject (GlobalScope scriptObject) {
            scriptObjects.Push(scriptObject);
        }

        public GlobalScope PopScriptObject () {
            return scriptObjects.Pop();
        }

        public GlobalScope ScriptObjectStackTop () {
            return scriptObjects.Peek();
        }
    }
}
