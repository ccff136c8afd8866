/*
 * Like CachedObject but for value types: a nullable field marks "not computed yet", and the value
 * is recomputed on any read that finds the hash has changed.
 */
using System;

namespace ALNOMEX
{
	public class CachedValue<TValue, THash>
		where TValue : struct
		where THash : IEquatable<THash>
	{
		private TValue? mValue;
		private THash mHash;
		private Func<TValue> mCalcValue;
		private Func<THash> mCalcHash;

		public CachedValue(Func<TValue> calcValue, Func<THash> calcHash) {
			if (calcHash == null)
				throw new ArgumentNullException("calcHash");
			if (calcValue == null)
				throw new ArgumentNullException("calcValue");

			mCalcHash = calcHash;
			mCalcValue = calcValue;
		}

		public TValue value {
			get {
				if (!mValue.HasValue) {
					mHash = mCalcHash();
					mValue = mCalcValue();
					return mValue.Value;
				}

				// Every read after the first calls calcHash; when the result differs, calcHash is
				// called again and then calcValue.
				if (mHash.Equals(mCalcHash()))
					return mValue.Value;

				mHash = mCalcHash();
				mValue = mCalcValue();

				return mValue.Value;
			}
		}
	}
}
