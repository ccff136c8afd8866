/*
 * A dictionary view over an existing Dictionary that forwards every read to it and throws
 * InvalidOperationException on every write. The exception carries the text given to the
 * constructor, or a default message when that text is null. The wrapped instance is held by
 * reference, so changes made to it elsewhere show up through this view.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace NorleTia.Collections
{
  public class ReadOnlyDictionary<Tk, Tv> : IDictionary<Tk, Tv>
  {
    /// <summary>
    /// wrapped must not be null; writeErrorText may be null, in which case write uses the default
    /// message.
    /// </summary>
    public ReadOnlyDictionary(Dictionary<Tk, Tv> wrapped, string writeErrorText)
    {
      if (ReferenceEquals(wrapped, null))
        throw new ArgumentNullException("wrapped");
      _wrapped = wrapped;
      _writeErrorText = writeErrorText;
    }

    /// <summary>
    /// The common path for Add, Remove, Clear and the indexer setter.
    /// </summary>
    private void write()
    {
      throw new InvalidOperationException(_writeErrorText ?? "This dictionary is read only. Write is illegal.");
    }

    #region IDictionary impl

    #region Wirte impl

    public void Add(Tk key, Tv value) { write(); }

    public bool Remove(Tk key)
    {
      write();
      return false;
    }

    #endregion

    #region Read impl

    public bool ContainsKey(Tk key) { return _wrapped.ContainsKey(key); }

    public ICollection<Tk> Keys { get { return _wrapped.Keys; } }

    public bool TryGetValue(Tk key, out Tv value) { return _wrapped.TryGetValue(key, out value); }

    public ICollection<Tv> Values { get { return _wrapped.Values; } }

    public Tv this[Tk key] { get { return _wrapped[key]; } set { write(); GC.KeepAlive(value); } }

    public IEnumerator GetEnumerator() { return _wrapped.GetEnumerator(); }

    #endregion

    #endregion

    #region ICollection impl

    #region Write impl

    public void Add(KeyValuePair<Tk, Tv> item) { write(); }

    public void Clear() { write(); }

    public bool Remove(KeyValuePair<Tk, Tv> item)
    {
      write();
      return false;
    }

    #endregion

    #region Read impl

    public bool Contains(KeyValuePair<Tk, Tv> item) { return _wrapped.Contains(item); }

    /// <summary>
    /// Pairs are written one after another starting at arrayIndex, in the wrapped dictionary's
    /// enumeration order.
    /// </summary>
    public void CopyTo(KeyValuePair<Tk, Tv>[] array, int arrayIndex)
    {
      foreach (var pair in _wrapped)
        array[arrayIndex++] = pair;
    }

    public int Count { get { return _wrapped.Count; } }

    /// <summary>
    /// Always true, matching the write methods that throw.
    /// </summary>
    public bool IsReadOnly { get { return true; } }

    #endregion

    #endregion

    #region IEnumerable impl

    /// <summary>
    /// The generic enumerator is implemented explicitly, next to the public non-generic
    /// GetEnumerator; both come from the wrapped dictionary.
    /// </summary>
    IEnumerator<KeyValuePair<Tk, Tv>> IEnumerable<KeyValuePair<Tk, Tv>>.GetEnumerator() { return _wrapped.GetEnumerator(); }

    #endregion

    private Dictionary<Tk, Tv> _wrapped;
    private string _writeErrorText;
  }
}
