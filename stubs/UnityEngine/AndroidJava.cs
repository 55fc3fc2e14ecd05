// Stand-in for the engine (UnityEngine): the Android bridge (AndroidJavaObject, AndroidJavaClass,
// AndroidJavaRunnable). No Android device and no Java VM are here, so this behaves as the engine
// does off-device: creating an AndroidJavaObject or AndroidJavaClass throws the engine's
// "JNI: Init'd ... with null ptr!" exception, which the scripts catch and log. The call members
// therefore never reach a Java object; they answer the type's default value.
using System;

namespace UnityEngine
{
    public delegate void AndroidJavaRunnable();

    public class AndroidJavaException : Exception
    {
        public AndroidJavaException(string message) : base(message) { }
    }

    public class AndroidJavaObject : IDisposable
    {
        public AndroidJavaObject(string className, params object[] args) : this("AndroidJavaObject")
        {
        }

        internal AndroidJavaObject(string kind)
        {
            // Off-device the engine gets no Java reference back and throws here.
            throw new Exception("JNI: Init'd " + kind + " with null ptr!");
        }

        public void Call(string methodName, params object[] args) { }
        public ReturnType Call<ReturnType>(string methodName, params object[] args) { return default(ReturnType); }
        public void CallStatic(string methodName, params object[] args) { }
        public ReturnType CallStatic<ReturnType>(string methodName, params object[] args) { return default(ReturnType); }
        public FieldType Get<FieldType>(string fieldName) { return default(FieldType); }
        public void Set<FieldType>(string fieldName, FieldType val) { }
        public FieldType GetStatic<FieldType>(string fieldName) { return default(FieldType); }
        public void SetStatic<FieldType>(string fieldName, FieldType val) { }
        public IntPtr GetRawObject() { return IntPtr.Zero; }
        public IntPtr GetRawClass() { return IntPtr.Zero; }
        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base("AndroidJavaClass")
        {
        }
    }
}
