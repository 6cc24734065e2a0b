/*
 * Lists image or other files from one folder as buttons, with an optional default option placed
 * first, and reports the single choice. Create loads the prefab and runs Initialize, which clears
 * old buttons, activates the window, adds the default button and then one button per matching
 * file. Clicking any button raises OnSelectOption with that button's path and destroys the window.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Archmage.GameSaveSystems;
using Defiance;
using UnityEngine;
using UnityEngine.UI;

namespace Archmage {
    public class WindowFileSelector : MonoBehaviour {
        /// <summary>
        /// Raised at most once per window, because the window destroys itself right after a
        /// selection.
        /// </summary>
        public event Action<PayloadOnSelectFile> OnSelectOption;

        [GetByTag("Close")]
        [SerializeField] private Button buttonClose;
        [GetByTag("InputButtonFileContainer")]
        [SerializeField] private Transform transformInputButtonFileContainer;

        /// <summary>
        /// True when Initialize was given a default value, in which case a default button is placed
        /// ahead of the file buttons.
        /// </summary>
        private bool isDefaultValueAvailable;
        private object defaultValue;

        /// <summary>
        /// The filePath is copied from the clicked button's payload. For the null default it comes
        /// from a button created with a null path.
        /// </summary>
        public struct PayloadOnSelectFile {
            public string filePath;
        }

        private void Awake() {
            buttonClose.onClick.AddListener(Close);
        }

        /// <param name="defaultValue">
        ///     This value can be nullable. This will display a button representing that option.
        /// </param>
        private void Initialize(string folderPath, Regex fileMatcher, object defaultValue) {
            isDefaultValueAvailable = true;
            this.defaultValue = defaultValue;
            InitializeInternal(folderPath, fileMatcher);
        }
        
        private void Initialize(string folderPath, Regex fileMatcher) {
            isDefaultValueAvailable = false;
            InitializeInternal(folderPath, fileMatcher);
        }

        /// <summary>
        /// Clears existing buttons first, so re-initializing does not stack duplicates. The default
        /// button is created before the file buttons, so it appears first.
        /// </summary>
        private void InitializeInternal(string folderPath, Regex fileMatcher) {
            transformInputButtonFileContainer.DestroyAllChildren();
            gameObject.SetActive(true);
            if (isDefaultValueAvailable) {
                CreateDefaultButton(defaultValue);
            }

            foreach (string filePath in GetFilesAtPath(folderPath, fileMatcher)) {
                CreateInputFileButtonForFilePath(filePath);
            }
        }

        /// <summary>
        /// Null and string defaults become file buttons, and a Character becomes a character
        /// button. Any other type logs an error and adds no default button.
        /// </summary>
        private void CreateDefaultButton(object value) {
            switch (value) {
                case null:
                    CreateInputFileButtonForFilePath(null);
                    return;
                case string filePath:
                    CreateInputFileButtonForFilePath(filePath);
                    return;
                case Character character:
                    CreateInputFileButtonForCharacter(character);
                    return;
            }

            DLogger.Error(846,  $"No support creating a default {nameof(InputButtonFile)} for type {value.GetType().FullName}.", ProcessTag.Utilities);
        }

        private void CreateInputFileButtonForCharacter(Character character) {
            InputButtonFile.Create(transformInputButtonFileContainer, character).OnButtonClick += OnButtonClickInputButtonFile;
        }
        
        private void CreateInputFileButtonForFilePath(string filePath) {
            InputButtonFile.Create(transformInputButtonFileContainer, filePath).OnButtonClick += OnButtonClickInputButtonFile;
        }

        /// <summary>
        /// Forwards the clicked button's path and closes the window. Closing destroys this window,
        /// so it cannot be reused after a selection.
        /// </summary>
        private void OnButtonClickInputButtonFile(InputButtonFile.PayloadOnClick payloadOnClick) {
            var payload = new PayloadOnSelectFile {
                filePath = payloadOnClick.filePath
            };
            OnSelectOption?.Invoke(payload);
            Close();
        }

        /// <summary>
        /// Destroys the object rather than hiding it. Callers such as the character editor create a
        /// fresh selector each time.
        /// </summary>
        private void Close() {
            Destroy(gameObject);
        }

        /// <summary>
        /// Lists only the top level of the folder. A null matcher keeps every file, and the regex
        /// is tested on the full path. The folder must exist, because EnumerateFiles throws for a
        /// missing directory.
        /// </summary>
        private List<string> GetFilesAtPath(string path, Regex fileMatcher) {
            var matchedPaths = new List<string>();
            foreach (string filePath in System.IO.Directory.EnumerateFiles(path)) {
                if (fileMatcher == null || fileMatcher.IsMatch(filePath)) {
                    matchedPaths.Add(filePath);
                }
            }
            return matchedPaths;
        }

        /// <param name="fileMatcher">
        ///     This regex should return true if the file in question should be displayed in this window.
        /// </param>
        /// <param name="defaultValue">
        ///     This value can be nullable. This will display a button representing that option.
        /// </param>
        public static WindowFileSelector Create(Transform parentTransform, string folderPath, Regex fileMatcher, object defaultValue) {
            var instance = ResourceLoader.GetPrefabInstance<WindowFileSelector>(
                parentTransform,
                "UI/Windows/CustomPlayerPortraitItems/WindowFileSelection"
            );
            instance.Initialize(folderPath, fileMatcher, defaultValue);
            return instance;
        }
    }
}
