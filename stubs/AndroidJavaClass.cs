// Stand-in for the Android side (UnityEngine.AndroidJavaClass): Android's log and the channel's
// Java SDKs (ads, payment, decode). Each call is written to the console and kept for tests; it
// never pays and shows no ad.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class AndroidJavaClass
    {
        /// <summary>Every call made, as "class.method(args)".</summary>
        public static readonly List<string> Calls = new List<string>();
        /// <summary>Answers a test sets for CallStatic&lt;T&gt;, keyed by "class.method".</summary>
        public static readonly Dictionary<string, object> Answers = new Dictionary<string, object>();
        readonly string className;

        public AndroidJavaClass(string className) { this.className = className; }

        public void CallStatic(string methodName, params object[] args) { Record(methodName, args); }

        public T CallStatic<T>(string methodName, params object[] args)
        {
            return Answers.TryGetValue(Record(methodName, args), out object answer) ? (T)answer : default(T);
        }

        string Record(string methodName, object[] args)
        {
            string method = className + "." + methodName;
            string call = method + "(" + string.Join(", ", args) + ")";
            Console.WriteLine("[android] " + call);
            Calls.Add(call);
            return method;
        }
    }
}
