using System;
using System.Collections.Generic;

namespace KpopQuiz.Core.Helpers
{
	public static class ListExtensions
	{
		static readonly Random random = new Random();

		/// <summary>Puts the list's items in a random order, in place.</summary>
		public static void Shuffle<T>(this IList<T> list)
		{
			for (int i = list.Count - 1; i > 0; i--)
			{
				int j = random.Next(i + 1);
				T item = list[i];
				list[i] = list[j];
				list[j] = item;
			}
		}
	}
}
