/*
 * Builds the tower scene's background. Setup tears down any existing TowerParallax instances and
 * rebuilds one from the "GreenHills" location resource under BackgroundHolder, and SetTime
 * forwards a WorldDate to every parallax in the list.
 */
using Archmage.Tower.ChunkyMageTower;
using Defiance;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using TMPro;
using QFSW.QC;


namespace Archmage
{
	public class TowerLocationBackground : MonoBehaviour
	{
		[SerializeField]
		public DragMover DragControllerReference;

		/// <summary>
		/// Not serialized, so the list is filled only by Setup and is never saved with the scene.
		/// </summary>
		[System.NonSerialized]
		public List<ChunkyMageTower.TowerParallax> parallaxes = new List<ChunkyMageTower.TowerParallax>();

		//--------------------------------------------

		[SerializeField]
		public RectTransform BackgroundHolder;
		

		public void Setup()
		{
			foreach (var item in parallaxes)
			{
				item.Dispose();
			}
			parallaxes.Clear();
            // Calling Setup again replaces rather than adds: the list and the holder are emptied
            // first, so one parallax remains afterwards.
            BackgroundHolder.DestroyAllChildren();
			GameObject instance = Instantiate(ChunkyMageTower.MageTowers.GetLocationResource("GreenHills"), BackgroundHolder);
			ChunkyMageTower.TowerParallax newpara = instance.GetComponent<ChunkyMageTower.TowerParallax>();
			newpara.Setup(DragControllerReference);
			parallaxes.Add(newpara);



		}

		public void SetTime(WorldDate time)
		{
			foreach (var item in parallaxes)
			{
				item.SetTime(time);
			}
		}
	}
}
