/*
 * Small enumerable helpers: Each runs an action on every item, optionally with a zero-based
 * position, and FromItems lazily yields its arguments in order.
 */
using System;
using System.Collections.Generic;

namespace RSG.Promises
{
	public static class EnumerableExt
	{
		public static void Each<T>( this IEnumerable<T> source, Action<T> fn )
		{
			foreach ( var item in source )
			{
				fn( item );
			}
		}
		
		public static void Each<T>( this IEnumerable<T> source, Action<T, int> fn )
		{
			var idx = 0;
			
			foreach ( var item in source )
			{
				fn( item, idx );
				idx++;
			}
		}
		
		public static IEnumerable<T> FromItems<T>( params T[] items )
		{
			foreach ( var item in items )
			{
				yield return item;
			}
		}
	}
}
