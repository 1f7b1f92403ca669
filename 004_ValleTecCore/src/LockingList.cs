/*
 * Wraps each List<T> member in lock(this) so that single calls from different threads do not
 * interleave. The members hide List<T>'s members with new rather than overriding them. The locks
 * therefore apply only when calls go through a LockingList<T> reference, or through IEnumerable<T>
 * for enumeration; calls through List<T>, IList<T> or ICollection<T> reach the unlocked base
 * members. Because the lock is the list itself, callers can lock it too to make a sequence such as
 * Contains then Add atomic. The lock is reentrant, so these members still work inside such a
 * block.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace ValleTec.Core
{
    /// <summary>
    /// Redeclaring IEnumerable&lt;T&gt; and IEnumerable here maps those interfaces to the
    /// GetEnumerator methods below instead of to List&lt;T&gt;'s.
    /// </summary>
    public class LockingList<T> : List<T>, IEnumerable<T>, IEnumerable
    {

        #region IList<T> Implementation

        /// <summary>
        /// The lock covers only creating the enumerator; the caller iterates afterwards without it,
        /// and a List&lt;T&gt; enumerator throws InvalidOperationException if the list changes in
        /// between. ToArray, or holding the lock around the whole loop, gives iteration that
        /// changes from other threads cannot break.
        /// </summary>
        public new IEnumerator<T> GetEnumerator()
        {
            lock (this)
            {
                // base.GetEnumerator returns the List<T>.Enumerator struct; this cast boxes it.
                return (IEnumerator<T>)base.GetEnumerator();
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public new void Add(T item)
        {
            lock (this)
            {
                base.Add(item);
            }
        }

        public new void Clear()
        {
            lock (this)
            {
                base.Clear();
            }
        }

        public new bool Contains(T item)
        {
            lock (this)
            {
                return base.Contains(item);
            }
        }

        public new void CopyTo(T[] array, int arrayIndex)
        {
            lock (this)
            {
                base.CopyTo(array, arrayIndex);
            }
        }

        /// <summary>
        /// Removes only the first matching item and returns false when none matches.
        /// </summary>
        public new bool Remove(T item)
        {
            lock (this)
            {
                return base.Remove(item);
            }
        }

        public new int Count
        {
            get
            {
                lock (this)
                {
                    return base.Count;
                }
            }
        }

        /// <summary>
        /// List&lt;T&gt; exposes IsReadOnly only through ICollection&lt;T&gt;, so this is a new
        /// public member; it returns a constant and needs no lock.
        /// </summary>
        public bool IsReadOnly
        {
            get
            {
                return false;
            }
        }

        public new int IndexOf(T item)
        {
            lock (this)
            {
                return base.IndexOf(item);
            }
        }

        /// <summary>
        /// index may equal Count, which appends; a larger or negative index throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        public new void Insert(int index, T item)
        {
            lock (this)
            {
                base.Insert(index, item);
            }
        }

        public new void RemoveAt(int index)
        {
            lock (this)
            {
                base.RemoveAt(index);
            }
        }

        public new T this[int index]
        {
            get
            {
                lock (this)
                {
                    return base[index];
                }
            }
            set
            {
                lock (this)
                {
                    base[index] = value;
                }
            }
        }

        #endregion

        #region List<T> Implementation


        /// <summary>
        /// The source collection is enumerated while the lock is held.
        /// </summary>
        public new void AddRange(IEnumerable<T> collection)
        {
            lock (this)
            {
                base.AddRange(collection);
            }
        }

        /// <summary>
        /// Needs the list sorted; a miss returns the bitwise complement of the insertion point,
        /// e.g. searching 4 in {1, 3, 5} gives ~2, which is -3.
        /// </summary>
        public new int BinarySearch(T item)
        {
            lock (this)
            {
                return base.BinarySearch(item);
            }
        }

        public new int BinarySearch(T item, IComparer<T> comparer)
        {
            lock (this)
            {
                return base.BinarySearch(item, comparer);
            }
        }

        public new int BinarySearch(int index, int count, T item, IComparer<T> comparer)
        {
            lock (this)
            {
                return base.BinarySearch(index, count, item, comparer);
            }
        }

        public new int Capacity
        {
            get
            {
                lock (this)
                {
                    return base.Capacity;
                }
            }
            // Setting a value below Count throws ArgumentOutOfRangeException.
            set
            {
                lock (this)
                {
                    base.Capacity = value;
                }
            }
        }

        /// <summary>
        /// Returns a plain List&lt;TOutput&gt;, which does not lock.
        /// </summary>
        public new List<TOutput> ConvertAll<TOutput>(Converter<T, TOutput> converter)
        {
            lock (this)
            {
                return base.ConvertAll(converter);
            }
        }

        /// <summary>
        /// Callbacks such as match run with the lock held, so one that waits on another thread that
        /// is using this list can deadlock. With no match this returns default(T), which cannot be
        /// told apart from a matching default item.
        /// </summary>
        public new T Find(Predicate<T> match)
        {
            lock (this)
            {
                return base.Find(match);
            }
        }

        /// <summary>
        /// Like GetRange, returns a new plain List&lt;T&gt; holding the same item references.
        /// </summary>
        public new List<T> FindAll(Predicate<T> match)
        {
            lock (this)
            {
                return base.FindAll(match);
            }
        }

        public new int FindIndex(int startIndex, int count, Predicate<T> match)
        {
            lock (this)
            {
                return base.FindIndex(startIndex, count, match);
            }
        }

        public new int FindIndex(int startIndex, Predicate<T> match)
        {
            lock (this)
            {
                return base.FindIndex(startIndex, match);
            }
        }

        public new int FindIndex(Predicate<T> match)
        {
            lock (this)
            {
                return base.FindIndex(match);
            }
        }

        public new T FindLast(Predicate<T> match)
        {
            lock (this)
            {
                return base.FindLast(match);
            }
        }

        /// <summary>
        /// Searches backward from startIndex over count items: startIndex 5 and count 3 check
        /// indexes 5, 4 and 3.
        /// </summary>
        public new int FindLastIndex(int startIndex, int count, Predicate<T> match)
        {
            lock (this)
            {
                return base.FindLastIndex(startIndex, count, match);
            }
        }

        public new int FindLastIndex(int startIndex, Predicate<T> match)
        {
            lock (this)
            {
                return base.FindLastIndex(startIndex, match);
            }
        }

        public new int FindLastIndex(Predicate<T> match)
        {
            lock (this)
            {
                return base.FindLastIndex(match);
            }
        }

        public new void ForEach(Action<T> action)
        {
            lock (this)
            {
                base.ForEach(action);
            }
        }

        public new List<T> GetRange(int index, int count)
        {
            lock (this)
            {
                return base.GetRange(index, count);
            }
        }

        public new int IndexOf(T item, int index)
        {
            lock (this)
            {
                    return base.IndexOf(item, index);
            }
        }

        public new int IndexOf(T item, int index, int count)
        {
            lock (this)
            {
                return base.IndexOf(item, index, count);
            }
        }

        public new void InsertRange(int index, IEnumerable<T> collection)
        {
            lock (this)
            {
                base.InsertRange(index, collection);
            }
        }

        public new int LastIndexOf(T item)
        {
            lock (this)
            {
                return base.LastIndexOf(item);
            }
        }

        public new int LastIndexOf(T item, int index)
        {
            lock (this)
            {
                return base.LastIndexOf(item, index);
            }
        }

        public new int LastIndexOf(T item, int index, int count)
        {
            lock (this)
            {
                return base.LastIndexOf(item, index, count);
            }
        }

        /// <summary>
        /// Returns void, so the count of removed items that List&lt;T&gt;.RemoveAll reports is not
        /// passed on.
        /// </summary>
        public new void RemoveAll(Predicate<T> match)
        {
            lock (this)
            {
                base.RemoveAll(match);
            }
        }

        public new void RemoveRange(int index, int count)
        {
            lock (this)
            {
                base.RemoveRange(index, count);
            }
        }

        public new void Reverse()
        {
            lock (this)
            {
                base.Reverse();
            }
        }

        public new void Reverse(int index, int count)
        {
            lock (this)
            {
                base.Reverse(index, count);
            }
        }

        /// <summary>
        /// Uses Comparer&lt;T&gt;.Default and throws InvalidOperationException when T has no
        /// ordering; the sort is not stable, so equal items may change order.
        /// </summary>
        public new void Sort()
        {
            lock (this)
            {
                base.Sort();
            }
        }

        public new void Sort(Comparison<T> comparison)
        {
            lock (this)
            {
                base.Sort(comparison);
            }
        }

        public new void Sort(IComparer<T> comparer)
        {
            lock (this)
            {
                base.Sort(comparer);
            }
        }

        public new void Sort(int index, int count, IComparer<T> comparer)
        {
            lock (this)
            {
                base.Sort(index, count, comparer);
            }
        }

        /// <summary>
        /// Gives a copy that can be enumerated without holding the lock.
        /// </summary>
        public new T[] ToArray()
        {
            lock (this)
            {
                return base.ToArray();
            }
        }

        public new void TrimExcess()
        {
            lock (this)
            {
                base.TrimExcess();
            }
        }

        /// <summary>
        /// Returns true for an empty list.
        /// </summary>
        public new bool TrueForAll(Predicate<T> match)
        {
            lock (this)
            {
                return base.TrueForAll(match);
            }
        }

        #endregion
    }

}
