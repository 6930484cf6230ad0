// Stand-in for Unity's Android Java bridge on a plain phone: the current activity, its package
// manager (no packages installed), Intent (action, type, extras), Intent.createChooser, Uri.parse
// and startActivity, which prints the intent it was given.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class AndroidJavaObject
    {
        internal readonly string className;
        internal string action, type, text;
        internal readonly List<KeyValuePair<string, object>> extras = new List<KeyValuePair<string, object>>();
        internal readonly List<AndroidJavaObject> items = new List<AndroidJavaObject>();
        internal AndroidJavaObject inner;

        public AndroidJavaObject(string className, params object[] args) { this.className = className; }

        public T Call<T>(string method, params object[] args) { return (T)Invoke(method, args); }
        public void Call(string method, params object[] args) { Invoke(method, args); }
        /// <summary>
        /// Returns the stored text whatever field is named, while Unity's Get reads the named Java
        /// field.
        /// </summary>
        public T Get<T>(string field) { return (T)(object)text; }

        object Invoke(string method, object[] args)
        {
            switch (method)
            {
                case "getPackageManager": return new AndroidJavaObject("android.content.pm.PackageManager");
                // This always gives an empty list, so no package counts as installed; on a device
                // the package manager is queried.
                case "getInstalledPackages": return new AndroidJavaObject("java.util.List");
                case "size": return items.Count;
                case "get": return items[(int)args[0]];
                case "setAction": action = (string)args[0]; return this;
                case "setType": type = (string)args[0]; return this;
                case "putExtra": extras.Add(new KeyValuePair<string, object>((string)args[0], args[1])); return this;
                // Prints the intent instead of launching an activity as Android would.
                case "startActivity": Console.WriteLine("startActivity " + args[0]); return null;
                default: throw new NotSupportedException(className + "." + method);
            }
        }

        public override string ToString()
        {
            if (className == "android.net.Uri") return text;
            if (inner != null) return "chooser \"" + text + "\" " + inner;
            string shown = string.Join(" ", extras.Select(e => e.Key + "=\"" + e.Value + "\""));
            return "Intent action=" + action + " type=" + type + " " + shown;
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }

        public T GetStatic<T>(string field)
        {
            if (field == "currentActivity") return (T)(object)new AndroidJavaObject("android.app.Activity");
            string prefix = field.StartsWith("ACTION_") ? "android.intent.action." : "android.intent.extra.";
            return (T)(object)(prefix + field.Substring(field.IndexOf('_') + 1));
        }

        public T CallStatic<T>(string method, params object[] args)
        {
            switch (method)
            {
                case "createChooser": return (T)(object)new AndroidJavaObject("android.content.Intent") { inner = (AndroidJavaObject)args[0], text = (string)args[1] };
                case "parse": return (T)(object)new AndroidJavaObject("android.net.Uri") { text = (string)args[0] };
                default: throw new NotSupportedException(className + "." + method);
            }
        }
    }
}
