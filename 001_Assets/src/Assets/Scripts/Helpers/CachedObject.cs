/*
 * Computes a reference value lazily and recomputes it whenever a hash function's result has
 * changed, with the check made on every read of value.
 */
using System;

namespace ALNOMEX
{
	public class CachedObject<TValue, THash>
		where TValue : class
		where THash : IEquatable<THash>
	{
		private TValue mValue;
		private THash mHash;
		private Func<TValue> mCalcValue;
		private Func<THash> mCalcHash;

		public CachedObject(Func<TValue> calcValue, Func<THash> calcHash) {
			if (calcHash == null)
				throw new ArgumentNullException("calcHash");
			if (calcValue == null)
				throw new ArgumentNullException("calcValue");

			mCalcHash = calcHash;
			mCalcValue = calcValue;
		}

		public TValue value {
			get {
				// A null result from calcValue counts as not cached, so such a value is recomputed
				// on every read.
				if (mValue == null) {
					mHash = mCalcHash();
					mValue = mCalcValue();
					return mValue;
				}

				// Each read calls calcHash once for the comparison; on a change it calls calcHash
				// again and then calcValue.
				if (mHash.Equals(mCalcHash()))
					return mValue;

				mHash = mCalcHash();
				mValue = mCalcValue();

				return mValue;
			}
		}
	}
}
