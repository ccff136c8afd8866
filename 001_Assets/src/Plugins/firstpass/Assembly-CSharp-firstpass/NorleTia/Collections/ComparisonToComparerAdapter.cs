/*
 * Wraps a Comparison<T> as an IComparer<T>, rejecting a null comparison when constructed.
 */
using System;
using System.Collections.Generic;

namespace NorleTia.Collections
{
  public class ComparisonToComparerAdapter<T> : IComparer<T>
  {
    public ComparisonToComparerAdapter(Comparison<T> comparison)
    {
      if (comparison == null)
        throw new ArgumentNullException("comparison");
      _comparison = comparison;
    }

    public int Compare(T x, T y)
    {
      return _comparison(x, y);
    }

    private readonly Comparison<T> _comparison;
  }
}
