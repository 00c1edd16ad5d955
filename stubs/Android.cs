// Stand-in for the headset's Android runtime behind Unity's AndroidJavaObject, written for this project:
// UnityPlayer's currentActivity, its package manager, launch intents for the apps in Host.InstalledApps,
// and startActivity, which starts the app (printed) and throws on a null intent, as Java does.
using System;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        readonly string javaName;

        internal AndroidJavaObject(string javaName) => this.javaName = javaName;

        public T GetStatic<T>(string fieldName) => (T)(object)new AndroidJavaObject(fieldName);

        public T Call<T>(string methodName, params object[] args)
        {
            if (methodName == "getLaunchIntentForPackage")
                return (T)(object)(Host.InstalledApps.Contains((string)args[0]) ? new AndroidJavaObject((string)args[0]) : null);
            return (T)(object)new AndroidJavaObject(methodName);
        }

        public void Call(string methodName, params object[] args)
        {
            var intent = (AndroidJavaObject)args[0];
            if (intent == null)
                throw new NullReferenceException(methodName + ": the intent is null");
            Console.WriteLine("[app] starts " + intent.javaName);
        }

        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}
