/*
 * Per-chunk edit overlay that forwards its chunk to whoever handles gear and sell clicks. Setup
 * stores the chunk and tower and wires each button to invoke OnClickGear or OnClickSell with that
 * chunk. Hovering shows the sell button only while the tower's CanSell allows it, so Setup must
 * run before any hover event.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Archmage.ChunkyMageTower
{
    public class ChunkEditLayer : MonoBehaviour
    {
        private ChunkHelper chunkHelper;

        [SerializeField]
        private Button GearButton;
        [SerializeField]
        private Button SellButton;

        private SceneChunkyMageTower mageTower;

        public Action<ChunkHelper> OnClickGear;
        public Action<ChunkHelper> OnClickSell;

        public void Setup(ChunkHelper _chunkHelper, SceneChunkyMageTower mageTower)
        {
            this.mageTower = mageTower;
            chunkHelper = _chunkHelper;

            if (GearButton != null)
            {
                // The listener reads the chunkHelper field at click time, so calling Setup again
                // retargets earlier listeners as well as adding another one.
                GearButton.onClick.AddListener(() =>
                {
                    Debug.Log("Gear on " + chunkHelper);
                    OnClickGear(chunkHelper);
                });
            }

            if (SellButton != null)
            {
                SellButton.onClick.AddListener(() =>
                {
                    Debug.Log("Sell room on " + chunkHelper);
                    OnClickSell(chunkHelper);
                });
            }
        }

        private void OnMouseEnter()
        {
            SellButton.gameObject.SetActive(mageTower.CanSell(chunkHelper));
        }

        private void OnMouseExit()
        {
            SellButton.gameObject.SetActive(false);
        }
    }
}
