// Stand-in for Unity's AndroidJavaClass/AndroidJavaObject: the Java classes the game reaches (the player's activity and the OTA plugin) are plain C# objects whose methods are called by name.
using System;
using System.Reflection;
using Devices;

namespace UnityEngine
{
    public class AndroidJavaException : Exception
    {
        public AndroidJavaException(string message) : base(message)
        {
        }
    }

    public class AndroidJavaObject
    {
        const string PlayerClass = "com.unity3d.player.UnityPlayer";
        const string OtaClass = "com.pellato.otaplugin.OTA";

        static readonly AndroidJavaObject currentActivity = new AndroidJavaObject(new object(), "android.app.Activity");

        internal string javaClass;
        internal object instance;

        internal AndroidJavaObject(object instance, string javaClass)
        {
            this.javaClass = javaClass;
            this.instance = instance;
        }

        public AndroidJavaObject(string className, params object[] args)
        {
            // Only the OTA plugin class can be constructed here, as a C# OtaPlugin; on Android,
            // Unity constructs any class on the Java classpath.
            if (className != OtaClass)
            {
                throw new AndroidJavaException("java.lang.ClassNotFoundException: " + className);
            }
            javaClass = className;
            instance = new OtaPlugin(args.Length > 0 ? args[0] as AndroidJavaObject : null);
        }

        public void Call(string methodName, params object[] args)
        {
            Invoke(methodName, args);
        }

        public ReturnType Call<ReturnType>(string methodName, params object[] args)
        {
            object result = Invoke(methodName, args);
            if (result == null || result is ReturnType)
            {
                return (ReturnType)result;
            }
            return (ReturnType)Convert.ChangeType(result, typeof(ReturnType));
        }

        public FieldType GetStatic<FieldType>(string fieldName)
        {
            if (javaClass == PlayerClass && fieldName == "currentActivity")
            {
                return (FieldType)(object)currentActivity;
            }
            throw new AndroidJavaException("java.lang.NoSuchFieldError: " + fieldName + " in " + javaClass);
        }

        object Invoke(string methodName, object[] args)
        {
            if (args == null)
            {
                args = new object[0];
            }
            // Methods are matched by name and argument count only, whereas Unity picks a Java
            // method by a JNI signature built from the argument types.
            foreach (MethodInfo m in instance.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly))
            {
                if (m.Name == methodName && m.GetParameters().Length == args.Length)
                {
                    try
                    {
                        return m.Invoke(instance, args);
                    }
                    catch (TargetInvocationException e)
                    {
                        throw new AndroidJavaException(e.InnerException.GetType().Name + ": " + e.InnerException.Message);
                    }
                }
            }
            throw new AndroidJavaException("java.lang.NoSuchMethodError: " + methodName + " in " + javaClass);
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base((object)null, className)
        {
            if (className != "com.unity3d.player.UnityPlayer")
            {
                throw new AndroidJavaException("java.lang.ClassNotFoundException: " + className);
            }
        }
    }
}
