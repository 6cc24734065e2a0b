/*
 * Remembers which playlist each mage tower uses, keyed by tower id, in one static instance that
 * JsonUtility saves and loads. ChangeTowerPlaylist records a playlist and starts it; OnTowerEnter
 * starts the recorded playlist or the default one.
 */
using UnityEngine;
using DarkTonic.MasterAudio;
using Archmage.ChunkyMageTower;
using System;

namespace Archmage
{

    [System.Serializable]
    public class TowerPlaylistController
    {

        [UnityEngine.SerializeField] public SerializableDictionary<int, string> playlistsById = new SerializableDictionary<int, string>();

        private static TowerPlaylistController instance = new TowerPlaylistController();

        private const string DefaultPlaylist = "Mage Tower Music";


        public static void ChangeTowerPlaylist(string playlist, MageTower tower)
        {
            // TryAdd fails when the tower already has an entry, and in that case the existing
            // entry is overwritten.
            if (!instance.playlistsById.TryAdd(tower.id, playlist))
            {
                instance.playlistsById[tower.id] = playlist;
            }

            DarkTonic.MasterAudio.MasterAudio.StartPlaylist(playlist);
        }

        public static void OnTowerEnter(MageTower tower)
        {
            // Towers never given a playlist use the default.
            string playlist = DefaultPlaylist;
            if (instance.playlistsById.ContainsKey(tower.id))
            {
                playlist = instance.playlistsById[tower.id];
            }

            DarkTonic.MasterAudio.MasterAudio.StartPlaylist(playlist);
        }

        public static void Load(string json)
        {
            // Replaces the whole instance, so mappings set before loading are discarded.
            instance = JsonUtility.FromJson<TowerPlaylistController>(json);
        }

        public static string Save(bool prettyPrint = true)
        {
            return JsonUtility.ToJson(instance, prettyPrint);
        }

    }
}
