/*
 * Returns the sequence itself when it is already a ThreadSafeList, otherwise builds a new
 * ThreadSafeList from it.
 */
using System.Collections.Generic;

namespace VELDAZA.Mobile.Core.ThreadsafeCollections
{
	public static class ThreadSafeCollectionExtensions
	{
		public static ThreadSafeList<T> ToThreadSafeList<T>(this IEnumerable<T> collection)
		{
			return collection as ThreadSafeList<T> ?? new ThreadSafeList<T>(collection);
		}
	}
}
