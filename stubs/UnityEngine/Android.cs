// Stand-in for the Unity engine (UnityEngine): Android JNI bridge of a device without the services asked for (JNI look-ups throw; Java objects answer nothing).
using System;

namespace UnityEngine
{
	public class AndroidJavaException : Exception
	{
		public AndroidJavaException(string message) : base(message) { }
	}

	public struct jvalue
	{
		public IntPtr l;
	}

	public static class AndroidJNI
	{
		public static IntPtr FindClass(string name) => throw new AndroidJavaException("java.lang.ClassNotFoundException: " + name);
		public static IntPtr CallObjectMethod(IntPtr obj, IntPtr methodID, jvalue[] args) => throw new AndroidJavaException("JNI is not available");
		public static string CallStringMethod(IntPtr obj, IntPtr methodID, jvalue[] args) => throw new AndroidJavaException("JNI is not available");
	}

	public static class AndroidJNIHelper
	{
		public static IntPtr GetMethodID(IntPtr javaClass, string methodName, string signature) => throw new AndroidJavaException("java.lang.NoSuchMethodError: " + methodName);
		public static jvalue[] CreateJNIArgArray(object[] args) => new jvalue[args.Length];
	}

	// Java objects of a device that answers no service: calls are logged and answer nothing.
	public class AndroidJavaObject : IDisposable
	{
		readonly string name;
		public AndroidJavaObject(string className, params object[] args) { name = className; }
		public void Call(string methodName, params object[] args) => Debug.Log("Android: " + name + "." + methodName);
		public T Call<T>(string methodName, params object[] args) { Call(methodName, args); return default; }
		public T Get<T>(string fieldName) => default;
		/// <summary>
		/// An object field comes back as a new logging object named class.field, and any other
		/// field type as default, where Unity reads the actual Java field.
		/// </summary>
		public T GetStatic<T>(string fieldName) => typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject(name + "." + fieldName) : default;
		public void CallStatic(string methodName, params object[] args) => Call(methodName, args);
		public T CallStatic<T>(string methodName, params object[] args) => Call<T>(methodName, args);
		public IntPtr GetRawObject() => IntPtr.Zero;
		public void Dispose() { }
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
	}
}
