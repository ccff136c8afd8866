/*
 * Wraps parsed JSON values so callers can index into nested dictionaries and lists without null or
 * type checks. Wrap picks a subclass by runtime type. Every lookup that misses returns the shared
 * NullData, whose value is null and whose count is 0, and the string conversion turns that into
 * null.
 */
using System.Collections.Generic;

namespace NorleTia.Social.FacebookNS
{
	public static class FBResultDataWrapper
	{
		public static BaseData Wrap(object data) {
			if (data == null) {
				return NullData.instance;
			}
			if (data is IDictionary<string, object>) {
				return new DictData(data as IDictionary<string, object>);
			}
			if (data is IList<object>) {
				return new ListData(data as IList<object>);
			}
			return new ObjectData(data);
		}
		
		public abstract class BaseData
		{
			protected BaseData() {}
			public virtual BaseData this[int index] {
				get { return NullData.instance; }
			}
			
			public virtual BaseData this[string key] {
				get { return NullData.instance; }
			}
			
			public virtual object value {
				get { return null; }
			}

			public virtual int count {
				get { return 0; }
			}

			/// <summary>
			/// Lets wrappers be cast to string. A number value becomes its ToString text, and
			/// NullData becomes null.
			/// </summary>
			public static implicit operator string(BaseData bd) {
				return bd == null || bd.value == null ? null : bd.value.ToString();
			}
		}
		
		private class NullData : BaseData
		{
			private static NullData sInstance;

			private NullData ()
			{
			}

			public static NullData instance {
				get {
					if (sInstance == null) {
						sInstance = new NullData ();
					}
					return sInstance;
				}
			}
		}

		private class DictData : BaseData
		{
			private readonly IDictionary<string, object> mDict;

			public DictData (IDictionary<string, object> dict)
			{
				mDict = dict;
			}

			/// <summary>
			/// Wraps each found value on access, so chains like data["summary"]["total_count"]
			/// still work when any level is missing.
			/// </summary>
			public override BaseData this[string key] {
				get {
					object value;
					if (mDict.TryGetValue (key, out value)) {
						return Wrap (value);
					}
					return NullData.instance;
				}
			}
		}
		
		private class ListData : BaseData
		{
			private readonly IList<object> mList;
			
			public ListData (IList<object> list)
			{
				mList = list;
			}
			
			public override int count {
				get { return mList.Count; }
			}

			public override BaseData this[int index] {
				get {
					// Callers must keep the index below count, which is the wrapped list's own
					// Count.
					return Wrap (mList [index]);
				}
			}
		}
		
		private class ObjectData : BaseData
		{
			private readonly object mObj;
			
			public ObjectData (object obj)
			{
				mObj = obj;
			}
			
			public override object value {
				get { return mObj; }
			}
		}
	}
}
