/*
 * Lazily yields each element whose key has not appeared before, keeping the first of each key in
 * source order; HashSet.Add returns false for repeats.
 */
using System;
using System.Collections.Generic;
namespace VELDAZA.Mobile.Core.Helpers
{
	public static class IEnumerableHelper
	{
		public static IEnumerable<TSource> DistinctBy<TSource, TKey>(this IEnumerable<TSource> source, Func<TSource, TKey> keySelector)
		{
			HashSet<TKey> knownKeys = new HashSet<TKey>();
			foreach (TSource element in source)
			{
				if (knownKeys.Add(keySelector(element)))
					yield return element;
			}

		}
	}
}
