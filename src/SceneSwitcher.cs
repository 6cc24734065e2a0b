/*
 * Singleton that switches between the location and town scene objects by toggling their active
 * state, then broadcasts LoadBirdsEyeView; Clear hides both without broadcasting.
 */
using UnityEngine;

namespace Archmage;

public class SceneSwitcher : MonoBehaviour
{
    public static SceneSwitcher Instance { get; private set; }

    SceneLocation locationSceneManager;
    SceneTown townSceneManager;

    void Awake()
    {
        Instance = this;

        // The true argument includes inactive children, which is needed because the switch methods
        // deactivate these same objects.
        locationSceneManager = GetComponentInChildren<SceneLocation>(true);
        townSceneManager = GetComponentInChildren<SceneTown>(true);
    }

    void OnDestroy()
    {
        Instance = null;
    }

    /// <summary>
    /// Has the same effect as LoadInsideTown: the town scene is shown whatever the current
    /// location's type is.
    /// </summary>
    public void LoadCurrentLocationType()
    {
        locationSceneManager.gameObject.SetActive(false);
        townSceneManager.gameObject.SetActive(true);
        Messenger.Broadcast(Events.LoadBirdsEyeView);
    }
    
    public void LoadInsideTown()
    {
        locationSceneManager.gameObject.SetActive(false);
        townSceneManager.gameObject.SetActive(true);
        Messenger.Broadcast(Events.LoadBirdsEyeView);
    }
    
    public void LoadApproachingLocation()
    {
        locationSceneManager.gameObject.SetActive(true);
        townSceneManager.gameObject.SetActive(false);
        Messenger.Broadcast(Events.LoadBirdsEyeView);
    }

    public void Clear()
    {
        locationSceneManager.gameObject.SetActive(false);
        townSceneManager.gameObject.SetActive(false);
    }
}
