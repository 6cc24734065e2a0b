/*
 * Supplies fixed target patterns as lists of grid offsets, with z always 0. Each property builds a
 * new list on every read, so a caller can change the result without affecting later reads.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Archmage
{
    public sealed class TargetPatterns
    {
		public static List<Vector3> Single { get { return new List<Vector3>() {new Vector3(0,0,0) }; } }

		/// <summary>
		/// Nine offsets, x from -4 to 4 at y 0. BackOneRow and FrontOneRow are the same row shifted
		/// to y 1 and y -1.
		/// </summary>
		public static List<Vector3> Row {
			get
			{
				var list = new List<Vector3>();
				var xMin = -4;
				var xMax = 4;
				for (var x = xMin; x <= xMax; x++)
					list.Add(new Vector3(x, 0, 0));
				return list;
			}
		}
		public static List<Vector3> BackOneRow
		{
			get
			{
				var list = new List<Vector3>();
				var xMin = -4;
				var xMax = 4;
				var y = 1;
				for (var x = xMin; x <= xMax; x++)
					list.Add(new Vector3(x, y, 0));
				return list;
			}
		}

		public static List<Vector3> FrontOneRow
		{
			get
			{
				var list = new List<Vector3>();
				var xMin = -4;
				var xMax = 4;
				var y = -1;
				for (var x = xMin; x <= xMax; x++)
					list.Add(new Vector3(x, y, 0));
				return list;
			}
		}

		/// <summary>
		/// Every cell in a 13 by 7 block, x from -4 to 8 and y from -2 to 4, for 91 offsets in all.
		/// </summary>
		public static List<Vector3> Battle
		{
			get
			{

				var list = new List<Vector3>();
				var yMin = -2;
				var yMax = 4;
				var xMin = -4;
				var xMax = 8;
				for (var y = yMin; y <= yMax; y++)
					for (var x = xMin; x <= xMax; x++)
						list.Add(new Vector3(x, y, 0));
				return list;
			}
		}

		/// <summary>
		/// Four offsets along x 0 at y 2, 1, -1 and -2. The center cell itself is left out.
		/// </summary>
		public static List<Vector3> Column
		{
			get
			{
				return new List<Vector3>() { new Vector3(0, 2, 0), new Vector3(0, 1, 0), new Vector3(0, -1, 0), new Vector3(0, -2, 0) };
			}
		}
	}
}
