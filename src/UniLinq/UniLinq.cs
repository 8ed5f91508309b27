/*
 * Supplies LINQ helper types: a dictionary-backed lookup that keeps null-key elements in a
 * separate grouping, and an ordered sequence that sorts through a chain of key comparers. Sorting
 * asks the outermost sequence for a SortContext, and each level passes its context up to its
 * parent, so the first ordering key is compared first and later keys break ties. QuickSort copies
 * the source to an array, caches every key once through Initialize, then sorts an index array with
 * Array.Sort using the context as comparer.
 */
namespace UniLinq
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.Linq;

	/// <summary>
	/// Pairs a key with an element sequence; both enumerators return the wrapped sequence's
	/// enumerator, so nothing is copied.
	/// </summary>
	internal class Grouping<K, T> : IGrouping<K,T>
	{
		private K key;
		private IEnumerable<T> group;
		
		public Grouping (K key, IEnumerable<T> group)
		{
			this.group = group;
			this.key = key;
		}
		
		IEnumerator IEnumerable.GetEnumerator()
		{
			return group.GetEnumerator ();
		}
		
		public K Key
		{
			get { return key; }
			set { key = value; }
		}

		public IEnumerator<T> GetEnumerator ()
		{
			return group.GetEnumerator ();
		}
	}

	public class Lookup<TKey,TElement> : ILookup<TKey,TElement>
	{
		private IGrouping<TKey, TElement> nullGrouping;
		private Dictionary<TKey, IGrouping<TKey, TElement>> groups;
		
		internal Lookup (Dictionary <TKey, List<TElement>> lookup, IEnumerable<TElement> nullKeyElements)
		{
			// The new dictionary reuses the source comparer, so keys match the same way as when
			// the elements were grouped.
			groups = new Dictionary<TKey, IGrouping<TKey, TElement>> (lookup.Comparer);

			foreach (var pair in lookup)
				groups.Add (pair.Key, new Grouping<TKey, TElement> (pair.Key, pair.Value));
			
			// Null-key elements live in a separate grouping keyed by default(TKey), since
			// Dictionary rejects null keys.
			if (nullKeyElements != null)
				nullGrouping = new Grouping<TKey, TElement> (default(TKey), nullKeyElements);
		}
		
		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator ();
		}
		
		public int Count {
			// The null-key grouping, when present, counts as one extra group.
			get { return nullGrouping != null ? groups.Count + 1 : groups.Count; }
		}
		
		public IEnumerable<TElement> this [TKey key] {
			get {
				if (key == null && nullGrouping != null)
					return nullGrouping;
				IGrouping<TKey, TElement> g;
				if (key != null && groups.TryGetValue (key, out g))
					return g;
				// A missing key yields an empty array rather than throwing.
				return new TElement[0];
			}
		}
		
		public IEnumerable<TResult> ApplyResultSelector<TResult> (Func<TKey,IEnumerable<TElement>,TResult> resultSelector)
		{
			// The null-key group, if any, comes before the dictionary groups, both here and in
			// GetEnumerator.
			if (nullGrouping != null)
				yield return resultSelector(nullGrouping.Key, nullGrouping);
			
			foreach (var group in groups.Values)
				yield return resultSelector(group.Key, group);
		}
		
		public bool Contains (TKey key)
		{
			if (key == null)
				return nullGrouping != null;
			return groups.ContainsKey (key);
		}
		
		public IEnumerator<IGrouping<TKey, TElement>> GetEnumerator ()
		{
			if (nullGrouping != null)
				yield return nullGrouping;
			
			foreach (var g in groups.Values)
				yield return g;
		}
	}
	
	enum SortDirection
	{
		Ascending,
		Descending
	}
	
	internal abstract class OrderedEnumerable<TElement> : IOrderedEnumerable<TElement>
	{
		private IEnumerable<TElement> source;

		public abstract SortContext<TElement> CreateContext (SortContext<TElement> current);

		protected abstract IEnumerable<TElement> Sort (IEnumerable<TElement> source);

		protected OrderedEnumerable (IEnumerable<TElement> source)
		{
			this.source = source;
		}
		
		IEnumerator IEnumerable.GetEnumerator ()
		{
			return GetEnumerator ();
		}

		/// <summary>
		/// Each enumeration sorts the source again from scratch.
		/// </summary>
		public virtual IEnumerator<TElement> GetEnumerator ()
		{
			return Sort (source).GetEnumerator ();
		}
		
		public IOrderedEnumerable<TElement> CreateOrderedEnumerable<TKey> (Func<TElement, TKey> selector, IComparer<TKey> comparer, bool descending)
		{
			// The new level keeps the original unsorted source and this sequence as its parent,
			// whose key is compared first.
			return new OrderedSequence<TElement, TKey> (this, source, selector, comparer, descending == false ? SortDirection.Ascending : SortDirection.Descending);
		}
	}

	internal class OrderedSequence<TElement, TKey> : OrderedEnumerable<TElement>
	{
		OrderedEnumerable<TElement> parent;
		Func<TElement, TKey> selector;
		IComparer <TKey> comparer;
		SortDirection direction;

		internal OrderedSequence (IEnumerable<TElement> source, Func<TElement, TKey> key_selector, IComparer<TKey> comparer, SortDirection direction)
			: base (source)
		{
			selector = key_selector;
			// A null comparer falls back to Comparer<TKey>.Default.
			this.comparer = comparer ?? Comparer<TKey>.Default;
			this.direction = direction;
		}

		internal OrderedSequence (OrderedEnumerable<TElement> parent, IEnumerable<TElement> source,
			Func <TElement, TKey> keySelector, IComparer <TKey> comparer, SortDirection direction) :
			this (source, keySelector, comparer, direction)
		{
			this.parent = parent;
		}

		public override IEnumerator<TElement> GetEnumerator ()
		{
			return base.GetEnumerator ();
		}

		public override SortContext <TElement> CreateContext (SortContext <TElement> current)
		{
			// For OrderBy(a).ThenBy(b), sorting starts at the b level: it builds context b with no
			// child and hands it up. The a level wraps it as its child and returns context a, so a
			// compares first and b breaks ties.
			SortContext <TElement> new_context = new SortSequenceContext <TElement, TKey> (selector, comparer, direction, current);
			if (parent != null)
				return parent.CreateContext (new_context);
			return new_context;
		}

		protected override IEnumerable<TElement> Sort (IEnumerable<TElement> source)
		{
			return QuickSort <TElement>.Sort (source, CreateContext (null));
		}
	}
	
	internal class QuickSort <T>
	{
		T [] elements;
		int [] indexes;
		SortContext <T> context;

		QuickSort (IEnumerable <T> source, SortContext <T> context)
		{
			var element_list = new List <T> ();
			foreach (T item in source)
				element_list.Add (item);
			this.elements = element_list.ToArray ();
			// Sorting permutes indexes, not elements, so Compare works on positions into the
			// cached key arrays.
			this.indexes = CreateIndexes (elements.Length);
			this.context = context;
		}
		
		static int [] CreateIndexes (int length)
		{
			int [] indexes = new int [length];
			for (int i = 0; i < length; ++i)
				indexes [i] = i;
			return indexes;
		}

		void PerformSort ()
		{
			// With zero or one element, no key selector is called.
			if (elements.Length <= 1)
				return;
			
			context.Initialize (elements);
			Array.Sort (indexes, context);
		}

		/// <summary>
		/// As an iterator, this sorts nothing until the first MoveNext.
		/// </summary>
		public static IEnumerable <T> Sort (IEnumerable <T> source, SortContext <T> context)
		{
			QuickSort <T> sorter = new QuickSort <T> (source, context);
			sorter.PerformSort ();
			for (int i = 0; i < sorter.elements.Length; ++i)
				yield return sorter.elements [sorter.indexes [i]];
		}
	}

	internal abstract class SortContext <TElement> : IComparer <int>
	{
		protected SortDirection direction;
		protected SortContext <TElement> child_context;

		public abstract void Initialize (TElement [] elements);

		public abstract int Compare (int first_index, int second_index);

		protected SortContext (SortDirection direction, SortContext <TElement> child_context)
		{
			this.direction = direction;
			this.child_context = child_context;
		}
	}
	
	internal class SortSequenceContext <TElement, TKey> : SortContext <TElement>
	{
		Func <TElement, TKey> selector;
		IComparer <TKey> comparer;
		TKey [] keys;

		public SortSequenceContext (Func <TElement, TKey> selector, IComparer <TKey> comparer,
			SortDirection direction, SortContext <TElement> child_context)
			: base (direction, child_context)
		{
			this.selector = selector;
			this.comparer = comparer;
		}

		public override void Initialize (TElement [] elements)
		{
			// Every level in the chain computes its keys once per element before any comparison is
			// made.
			if (child_context != null)
				child_context.Initialize (elements);
			
			keys = new TKey [elements.Length];
			
			for (int i = 0; i < keys.Length; ++i)
				keys [i] = selector (elements [i]);
		}

		public override int Compare (int first_index, int second_index)
		{
			int result = comparer.Compare (keys [first_index], keys [second_index]);
			// On a tie the lower level decides, and its result is returned without negation
			// because that level applies its own direction.
			if (result == 0) {
				if (child_context != null)
					return child_context.Compare (first_index, second_index);
				
				// With no lower level, the original position decides. For indexes 2 and 5,
				// ascending gives 2-5 = -3, while descending gives 5-2 = 3, negated to -3. Either
				// way the earlier element stays first.
				result = direction == SortDirection.Descending
					? second_index - first_index
					: first_index - second_index;
			}
			
			return direction == SortDirection.Descending ? -result : result;
		}
	}

}
