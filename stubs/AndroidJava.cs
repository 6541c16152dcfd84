// Stand-in for UnityEngine.AndroidJavaClass / AndroidJavaObject: there is no Java here.
// Objects record the calls they get, and startActivity prints the intent it is given.
using System.Collections.Generic;

namespace UnityEngine {
    public class AndroidJavaObject {
        private readonly string className;
        private readonly List<string> calls = new List<string> ();

        public AndroidJavaObject (string className, params object[] args) { this.className = className; }

        /// <summary>
        /// These calls never reach Java. A string result is the dotted call name and any other
        /// result is a new recording object, unlike Unity, which returns the Java value.
        /// </summary>
        public T GetStatic<T> (string field) => Make<T> (className + "." + field);
        public T CallStatic<T> (string method, params object[] args) => Call<T> (method, args);
        public T Call<T> (string method, params object[] args) => Make<T> (className + "." + Record (method, args));

        public void Call (string method, params object[] args) {
            Record (method, args);
            if (method != "startActivity") return;
            var intent = args.Length > 0 ? args[0] as AndroidJavaObject : null;
            Debug.Log ("startActivity: " + (intent == null ? string.Join (", ", args) : intent.className + " " + string.Join (" ", intent.calls)));
        }

        public override string ToString () => className;

        private string Record (string method, object[] args) {
            string call = method + "(" + string.Join (", ", args) + ")";
            calls.Add (call);
            return call;
        }

        private static T Make<T> (string name) {
            object result = typeof (T) == typeof (string) ? name : new AndroidJavaObject (name);
            return result is T value ? value : default (T);
        }
    }

    public class AndroidJavaClass : AndroidJavaObject {
        public AndroidJavaClass (string className) : base (className) { }
    }
}
