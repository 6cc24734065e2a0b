/*
 * A choice list where every option sits on its own line, built on Choice with one shared default
 * config.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Defiance;
using UnityEngine.Events;
using TMPro;
using QFSW.QC.Actions;

namespace Archmage
{
    public class MultilineChoice<T> : Choice<T>
    {
        /// <summary>
        /// Selected items are shown in green and items are separated by newlines.
        /// </summary>
        public static readonly Config Default = new Config
        {
            ItemFormat = "[{1}] {0}",
            Delimiter = "\n",
            SelectedColor = Color.green
        };
        public MultilineChoice(IEnumerable<T> choices, Action<T> onSelect) : base(choices, onSelect, Default) {}
    }
}
