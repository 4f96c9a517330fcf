// Stand-in for the Android bridge (AndroidJavaClass/AndroidJavaObject) and the game's Android activity: calls are
// recorded in AndroidJavaObject.calls and printed. There is no genuine package here: GetManifest answers
// "com.standin.activity;1", so the game's package check stays in force.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class AndroidJavaObject
    {
        public static List<string> calls = new List<string>();

        readonly string className;

        public AndroidJavaObject(string className, params object[] args) { this.className = className; }

        public void Call(string methodName, params object[] args) { Record(methodName, args); }

        public T Call<T>(string methodName, params object[] args)
        {
            Record(methodName, args);
            if (methodName == "GetManifest") return (T)(object)"com.standin.activity;1";
            return default(T);
        }

        static void Record(string methodName, object[] args)
        {
            string line = methodName + "(" + string.Join(", ", args ?? new object[0]) + ")";
            calls.Add(line);
            Console.WriteLine("[Android] " + line);
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }

        // "currentActivity" is the stand-in activity.
        public T GetStatic<T>(string fieldName)
        {
            if (fieldName == "currentActivity") return (T)(object)new AndroidJavaObject("com.standin.activity");
            return default(T);
        }
    }
}
