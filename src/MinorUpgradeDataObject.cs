/*
 * A serializable save record of the stacks acquired for a minor upgrade and its buff GUID.
 */
using UnityEngine;
using Newtonsoft.Json;
using Defiance;

namespace Archmage
{
	[System.Serializable]
	public class MinorUpgradeDataObject
	{
		[SerializeField]
		public int upgradeStacksAquired;

		[SerializeField]
		public string upgradeBuffGuid = "";
   }
}
