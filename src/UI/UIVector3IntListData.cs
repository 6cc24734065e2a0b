/*
 * Holds a list of integer 3D coordinates along with display text and an optional tooltip value.
 */
using System.Collections.Generic;
using Archmage.DataStructure;
using UnityEngine;

namespace Archmage.UI
{
	public class UIVector3IntListData
	{
		public List<Vector3Int> vectors;
		public string text;
		public EvaluateValue tooltipEvaluate;
		
		public UIVector3IntListData(List<Vector3Int> vectors, string text, EvaluateValue tooltipEvaluate)
		{
			this.vectors = vectors;
			this.text = text;
			this.tooltipEvaluate = tooltipEvaluate;
		}
	}
}
