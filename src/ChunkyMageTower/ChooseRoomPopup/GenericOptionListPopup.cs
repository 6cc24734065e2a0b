/*
 * A list popup loaded from a Resources prefab. Show instantiates it under a parent, wires both
 * close buttons, creates the completion task and builds one row per data item, using the full or
 * small row prefab according to FullSize. A row click stores its data in Selected and closes the
 * popup when AutoCloseOnClick is set. Closing destroys the object and completes the task that
 * AwaitResult waits on, so callers await the popup and then read Selected, which is still null if
 * it was closed without a choice.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Threading.Tasks;
using Defiance;
using System;

namespace Archmage.ChunkyMageTower.ChooseRoomPopup
{
    public class GenericOptionListPopup : MonoBehaviour
    {
        [SerializeField]
        GameObject itemRenderer;
        [SerializeField]
        GameObject itemRendererSmall;
        [SerializeField]
        GameObject itemRendererContainer;
        [SerializeField]
        Button closeButton;
        [SerializeField]
        Button underlayCloseButton;

        [NonSerialized]
        public Action OnClose;

        TaskCompletionSource<bool> finishedTaskSource;
        Task finished;
        public ItemRendererData Selected;

        public static GenericOptionListPopup Show(string prefabPath, Transform parent, List<ItemRendererData> itemRendererData)
        {
            var newInstance = GameObject.Instantiate(Resources.Load<GameObject>(prefabPath), parent).GetComponent<GenericOptionListPopup>();
            // Setup has to come before any Close, because Close completes the task source created
            // here.
            newInstance.Setup();
            newInstance.SetItems(itemRendererData);
            return newInstance;
        }
        public async Task AwaitResult()
        {
            await finished;
        }

        void Setup()
        {
            finishedTaskSource = new TaskCompletionSource<bool>();
            finished = finishedTaskSource.Task;

            closeButton.onClick.AddListener(OnCloseClicked);
            underlayCloseButton.onClick.AddListener(OnCloseClicked);
        }

        void OnCloseClicked()
        {
            DarkTonic.MasterAudio.MasterAudio.PlaySoundAndForget("UI_Tower_Build_Room_Menu_Button_03");
            Close();
        }

        public void Close()
        {
            Destroy(gameObject);
            finishedTaskSource.SetResult(true);
        }

        public void SetItems(List<ItemRendererData> itemRenderData)
        {
            // Removes any rows already in the container before the new ones are added.
            Defiance.ExtensionMethodsUnity.DestroyAllChildren(itemRendererContainer.transform);

            foreach (var item in itemRenderData)
            {
                // The row's prefab is picked per item, so one list can mix full and small rows.
                var data = GameObject.Instantiate(item.FullSize ? itemRenderer : itemRendererSmall, itemRendererContainer.transform).GetComponent<PopupItemRenderer>();
                data.SetData(item, OnChooseItem);
            }
        }

        private void OnChooseItem(ItemRendererData obj)
        {
            Selected = obj;
            if (obj.AutoCloseOnClick == true)
            {
                Close();
            }
        }
    }
}
