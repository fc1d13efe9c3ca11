/*
 * Reserves ports 40000–45000 as an excluded range through an external command, then hands out
 * contiguous blocks of it to owners. TryReserveRange checks that the dynamic range the command
 * reports covers the reserved range, reads the existing exclusions, and writes them back with the
 * reserved range added unless already present. Any failure is logged and yields false. TryAllocate
 * and Release touch only the in-memory allocations, from which GetFreeRanges derives the gaps.
 * Each command returns its output, and a nonzero exit code throws.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;


sealed partial class PortRangeAllocator
{
	NumberRange reservedRange;


	SortedList<NumberRange, PortOwner> allocations;


	public PortRangeAllocator()
	{
		this.reservedRange = new NumberRange(40000u, 45000u);
		this.allocations = new SortedList<NumberRange, PortOwner>(new OrderComparer());
	}


	public bool TryReserveRange()
	{
		List<NumberRange> exclusions = default;
		NumberRange dynamicRange = default;

		bool result;
		try
		{
			dynamicRange = this.QueryDynamicRange();

			// The dynamic range must span the whole reserved range: 1025–65535 passes, 49152–65535
			// fails.
			if (!(dynamicRange.GetStart() <= 40000u && dynamicRange.GetEnd() >= 45000u))
			{
				throw new Exception(ObfuscatedStrings.GetString(1865625686));
			}

			exclusions = this.QueryExclusions();

			// An existing entry equal to reservedRange means it is already reserved, so nothing is
			// written.
			if (exclusions.Contains(this.reservedRange))
			{
				result = true;
			}
			else
			{

				foreach (NumberRange current in exclusions)
				{

					// A partial overlap with any existing exclusion aborts the reservation instead
					// of merging the ranges.
					if (this.reservedRange.Overlaps(current))
					{
						throw new Exception(ObfuscatedStrings.GetString(1865625837));
					}
				}

				exclusions.Add(this.reservedRange);
				this.WriteExclusions(exclusions);
				result = true;
			}
		}
		catch (Exception ex)
		{
			Serilog.Log.Logger.Error(ex, ObfuscatedStrings.GetString(1865625808));

			return false;
		}


		return result;
	}


	/// <summary>
	/// Uses first fit. A zero count, or an owner that already holds a range, fails. With
	/// 40000–40009 taken, a request for 5 gets 40010–40014.
	/// </summary>
	public bool TryAllocate(PortOwner owner, uint count, out NumberRange allocated)
	{
		allocated = new NumberRange();

		if (count == 0u)
		{
			return false;
		}

		if (this.allocations.ContainsValue(owner))
		{
			return false;
		}

		List<NumberRange> list = this.GetFreeRanges();

		foreach (NumberRange current in list)
		{

			if (current.GetCount() >= count)
			{

				NumberRange newRange = new NumberRange(current.GetStart(), current.GetStart() + count - 1u);
				this.allocations.Add(newRange, owner);
				allocated = newRange;
				return true;
			}
		}


		return false;

	}


	/// <summary>
	/// Keys are collected first, because removing entries while enumerating the SortedList would
	/// break the enumeration.
	/// </summary>
	public void Release(PortOwner owner)
	{
		List<NumberRange> list = new List<NumberRange>();

		foreach (KeyValuePair<NumberRange, PortOwner> item in this.allocations)
		{

			if (item.Value != owner)
			{
				continue;
			}

			list.Add(item.Key);
		}


		foreach (NumberRange key in list)
		{
			this.allocations.Remove(key);
		}
	}


	/// <summary>
	/// With 40000–40009 and 40020–40029 allocated, the free ranges are 40010–40019 and 40030–45000.
	/// The gaps are correct only if allocations iterate in ascending start order.
	/// </summary>
	List<NumberRange> GetFreeRanges()
	{
		List<NumberRange> list = new List<NumberRange>();

		if (this.allocations.Count == 0)
		{
			list.Add(this.reservedRange);
			return list;
		}

		uint num = this.reservedRange.GetStart();

		foreach (KeyValuePair<NumberRange, PortOwner> item in this.allocations)
		{

			if (item.Key.GetStart() > num)
			{
				list.Add(new NumberRange(num, item.Key.GetStart() - 1u));
			}

			num = item.Key.GetEnd() + 1u;
		}

		if (num <= this.reservedRange.GetEnd())
		{
			list.Add(new NumberRange(num, this.reservedRange.GetEnd()));
		}

		return list;
	}


	List<NumberRange> QueryExclusions()
	{
		string output = this.RunCommand(ObfuscatedStrings.GetString(1865625735));
		// The output must split on single spaces into exactly three parts; the third holds the
		// comma-separated ranges.
		string[] array = output.Split(' ');

		if (array.Length != 3)
		{
			throw new Exception(ObfuscatedStrings.GetString(1865625976));
		}

		array[2] = array[2].Replace(ObfuscatedStrings.GetString(1865676296), string.Empty);

		if (array[2].Length == 0)
		{
			return new List<NumberRange>();
		}

		return this.ParseRanges(array[2]);
	}


	/// <summary>
	/// Each comma item is "a" or "a-b", so "5" becomes 5–5 and "10-20" becomes 10–20. Non-numeric
	/// parts or a second '-' throw.
	/// </summary>
	List<NumberRange> ParseRanges(string rangesString)
	{
		string[] array;

		List<NumberRange> list = new List<NumberRange>();

		uint num, num2;
		string[] array2 = rangesString.Split(',');

		foreach (string text in array2)
		{

			array = text.Split('-');

			if (array.Length >= 1)
			{

				if (!uint.TryParse(array[0], out var result))
				{
					throw new Exception(ObfuscatedStrings.GetString(1865625895));
				}

				num = result;
			}
			else
			{
				throw new Exception(ObfuscatedStrings.GetString(1865626107));
			}

			if (array.Length == 1)
			{
				num2 = num;
			}
			else
			{

				if (array.Length != 2)
				{
					throw new Exception(ObfuscatedStrings.GetString(1865626107));
				}

				if (!uint.TryParse(array[1], out var result2))
				{
					throw new Exception(ObfuscatedStrings.GetString(1865625895));
				}

				num2 = result2;
			}

			list.Add(new NumberRange(num, num2));
		}

		return list;
	}


	/// <summary>
	/// Appends either a fixed empty-list text or the ranges joined by a separator. A single-port
	/// range is written as one number, and any other range as start, separator, end.
	/// </summary>
	void WriteExclusions(List<NumberRange> exclusions)
	{
		string text = ObfuscatedStrings.GetString(1865626021);

		if (exclusions.Count == 0)
		{
			text += ObfuscatedStrings.GetString(1865626002);
		}
		else
		{
			bool flag = true;

			foreach (NumberRange current in exclusions)
			{

				if (flag)
				{
					flag = false;
				}
				else
				{
					text += ObfuscatedStrings.GetString(1865673279);
				}

				if (current.GetStart() == current.GetEnd())
				{

					string text2 = text;
					uint num = current.GetStart();
					text = text2 + num;
				}
				else
				{
					text = text + current.GetStart() + ObfuscatedStrings.GetString(1865636027) + current.GetEnd();
				}
			}
		}

		this.RunCommand(text);
	}


	NumberRange QueryDynamicRange()
	{
		string output = this.RunCommand(ObfuscatedStrings.GetString(1865626216));
		string[] array = output.Split(' ');

		if (array.Length != 3)
		{
			throw new Exception(ObfuscatedStrings.GetString(1865626189));
		}

		// The third part must split on a tab into exactly two numbers, the start and the end.
		array = array[2].Split('\t');

		if (array.Length != 2)
		{
			throw new Exception(ObfuscatedStrings.GetString(1865626189));
		}

		array[1] = array[1].Replace(ObfuscatedStrings.GetString(1865676296), string.Empty);

		if (!uint.TryParse(array[0], out var result) || !uint.TryParse(array[1], out var result2))
		{
			throw new Exception(ObfuscatedStrings.GetString(1865626122));
		}

		return new NumberRange(result, result2);
	}


	string RunCommand(string arguments)
	{
		Process process = Process.Start(new ProcessStartInfo(ObfuscatedStrings.GetString(1865626314), arguments)
		{
			CreateNoWindow = true,
			UseShellExecute = false,
			RedirectStandardOutput = true
		});

		// Output is read to the end before WaitForExit, so a full pipe cannot block the child.
		string result = process.StandardOutput.ReadToEnd();
		process.WaitForExit();

		if (process.ExitCode != 0)
		{
			string str = ObfuscatedStrings.GetString(1865626309);
			int exitCode = process.ExitCode;
			throw new Exception(str + exitCode);
		}

		return result;
	}
}
