/*
 * Combines several predicates into all-or-any checks, either as instance methods or as a single
 * Predicate built by the static factories.
 */
using System;

public class Predicates<T>
{
  public Predicates(params Predicate<T>[] predicates) { _predicates = predicates; }

  public bool TrueForAll(T value)
  {
    // Stops at the first false. With x > 0 and x < 10, 5 gives true and 15 gives false. An empty
    // list gives true.
    for (int index = 0; index != _predicates.Length; ++index)
    {
      if (!_predicates[index](value))
        return false;
    }
    return true;
  }

  public bool FalseForAll(T value)
  {
    // Stops at the first true; an empty list gives true.
    for (int index = 0; index != _predicates.Length; ++index)
    {
      if (_predicates[index](value))
        return false;
    }
    return true;
  }

  public bool TrueForAny(T value)
  {
    // Stops at the first true; an empty list gives false. With x > 0 and x < 10, 15 gives true.
    for (int index = 0; index != _predicates.Length; ++index)
    {
      if (_predicates[index](value))
        return true;
    }
    return false;
  }

  public bool FalseForAny(T value)
  {
    // Stops at the first false; an empty list gives false.
    for (int index = 0; index != _predicates.Length; ++index)
    {
      if (!_predicates[index](value))
        return true;
    }
    return false;
  }

  /// <summary>
  /// Returns the instance method as a delegate bound to a new Predicates wrapping the given array.
  /// </summary>
  public static Predicate<T> TrueForAll(params Predicate<T>[] predicates) { return new Predicates<T>(predicates).TrueForAll; }

  public static Predicate<T> TrueForAny(params Predicate<T>[] predicates) { return new Predicates<T>(predicates).TrueForAny; }

  public static Predicate<T> FalseForAll(params Predicate<T>[] predicates) { return new Predicates<T>(predicates).FalseForAll; }

  public static Predicate<T> FalseForAny(params Predicate<T>[] predicates) { return new Predicates<T>(predicates).FalseForAny;}

  private Predicate<T>[] _predicates;
}
