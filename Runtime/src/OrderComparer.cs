/*
 * Orders NumberRange values by start alone, so ranges with equal starts compare as equal.
 */
using System.Collections.Generic;

internal sealed class OrderComparer : IComparer<NumberRange>
{
	public int Compare(NumberRange left, NumberRange right)
	{
		if (left.GetStart() < right.GetStart())
		{
			return -1;
		}

		if (left.GetStart() == right.GetStart())
		{
			return 0;
		}

		return 1;
	}
}
