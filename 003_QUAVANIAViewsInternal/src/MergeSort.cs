using System;
using System.Collections;

namespace QUAVANIA.Views.Internal
{
	/// <summary>
	/// A stable sort: items that compare equal keep their relative order.
	/// </summary>
	internal static class MergeSort
	{
		public static void Sort(IList list, IComparer comparer)
		{
			int count = list.Count;
			if (count < 2)
				return;
			object[] items = new object[count];
			list.CopyTo(items, 0);
			object[] buffer = new object[count];
			Sort(items, buffer, 0, count, comparer);
			for (int i = 0; i < count; i++)
				list[i] = items[i];
		}

		private static void Sort(object[] items, object[] buffer, int start, int end, IComparer comparer)
		{
			if (end - start < 2)
				return;
			int middle = (start + end) / 2;
			Sort(items, buffer, start, middle, comparer);
			Sort(items, buffer, middle, end, comparer);
			int left = start, right = middle, k = start;
			while (left < middle && right < end)
			{
				// Taking from the left run on equality keeps the sort stable.
				if (comparer.Compare(items[right], items[left]) < 0)
					buffer[k++] = items[right++];
				else
					buffer[k++] = items[left++];
			}
			while (left < middle)
				buffer[k++] = items[left++];
			while (right < end)
				buffer[k++] = items[right++];
			Array.Copy(buffer, start, items, start, end - start);
		}
	}
}
