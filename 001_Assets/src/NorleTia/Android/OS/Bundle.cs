/*
 * Wraps a Java android.os.Bundle held through an AndroidJavaObject, and each Put method forwards
 * to the Java put method for the same type. Clone builds a new Java Bundle from the current one.
 * Dispose, or the finalizer if Dispose was never called, releases the Java object and clears the
 * field, after which the bundle property throws ObjectDisposedException.
 */
using System;
using System.Runtime.ConstrainedExecution;
using UnityEngine;

namespace NorleTia.Android.OS {
  public sealed class Bundle : CriticalFinalizerObject, ICloneable {
    private const string ClassName = "android/os/Bundle";

    /// <summary>
    /// Null once disposed; every access goes through the bundle property, which turns that state
    /// into ObjectDisposedException.
    /// </summary>
    private volatile AndroidJavaObject _bundle;

    /// <summary>
    /// Passes the given object to the Java Bundle constructor, so the wrapper owns a new Java
    /// Bundle built from it rather than the object that was passed in.
    /// </summary>
    public Bundle(AndroidJavaObject bundle) {
      _bundle = new AndroidJavaObject(ClassName, bundle);
    }

    public Bundle() {
      _bundle = new AndroidJavaObject(ClassName);
    }

    public AndroidJavaObject bundle {
      get {
        if (_bundle == null) {
          throw new ObjectDisposedException("Bundle");
        }
        return _bundle;
      }
    }

    ~Bundle() {
      if (_bundle == null) {
        return;
      }
      _bundle.Dispose();
      _bundle = null;
    }

    public void PutFloat(string key, float value) {
      bundle.Call("putFloat", key, value);
    }

    public void PutByte(string key, byte value) {
      bundle.Call("putByte", key, value);
    }

    public void PutChar(string key, char value) {
      bundle.Call("putChar", key, value);
    }

    public void PutString(string key, string value) {
      bundle.Call("putString", key, value);
    }

    public void PutInt(string key, int value) {
      bundle.Call("putInt", key, value);
    }

    public void PutDouble(string key, double value) {
      bundle.Call("putDouble", key, value);
    }

    public void PutLong(string key, long value) {
      bundle.Call("putLong", key, value);
    }

    public override string ToString() {
      if (bundle == null) {
        return base.ToString();
      }
      return bundle.Call<string>("toString");
    }

    public Bundle Clone() {
      return new Bundle(bundle);
    }

    /// <summary>
    /// Because it reads through the bundle property, a second call to Dispose throws
    /// ObjectDisposedException.
    /// </summary>
    public void Dispose() {
      bundle.Dispose();
      _bundle = null;
    }

    object ICloneable.Clone() {
      return Clone();
    }
  }
}
