/*
 * Holds named strings, integers, reals and nested parcels in four separate dictionaries; the copy
 * constructor and Clone produce an independent deep copy.
 */
using System.Collections.Generic;
using NorleTia;
using UnityEngine;

namespace NorleTia.Data {
    public sealed class Parcel : IParcel {
		public Parcel() {
			strings = new Dictionary<string, string>();
			integers = new Dictionary<string, long>();
			reals = new Dictionary<string, double>();
			bundles = new Dictionary<string, IParcel>();
		}
		public Parcel(IParcel prototype) {
			strings = new Dictionary<string, string>(prototype.strings);
			integers = new Dictionary<string, long>(prototype.integers);
			reals = new Dictionary<string, double>(prototype.reals);
			bundles = new Dictionary<string, IParcel>();
			// Each nested bundle is copied recursively into a new Parcel, so editing a clone's
			// nested parcel never changes the prototype's.
			foreach (var pair in prototype.bundles) {
				bundles.Add(pair.Key, new Parcel(pair.Value));
			}
		}
		public Parcel Clone() {
			return new Parcel(this);
		}

		public IDictionary<string, string> strings { get; private set; }
		public IDictionary<string, long> integers { get; private set; }
		public IDictionary<string, double> reals { get; private set; }
		public IDictionary<string, IParcel> bundles { get; private set; }
    }
}
