/*
 * Serializable record that ties a base environment type and a winter-variant flag to a named list
 * of tile assets, so an environment can be mapped to the tiles that draw it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Tilemaps;

namespace Archmage
{
	[Serializable]
	public class EnvironmentTiles
	{	
		public string name;
		public bool isWinterVarient;
		public BaseEnvironments type;
		public List<TileBase> tiles;
	}
}
