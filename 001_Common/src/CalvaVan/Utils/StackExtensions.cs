/*
 * Pops until a popped item satisfies the predicate or the stack empties, and returns that last
 * item. The predicate is first tested on default(T).
 */
using System;
using System.Collections.Generic;
using System.Linq;

// ReSharper disable once CheckNamespace
namespace CalvaVan.Utils
{
	public static class StackExtensions
	{
		public static T PopUntil<T>(this Stack<T> stack, Func<T, bool> predicate)
		{
			var result = default(T);
			while (!predicate(result) && stack.Any()) result = stack.Pop();
			return result;
		}
	}
}
