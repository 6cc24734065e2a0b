/*
 * Confirming the selection starts a coroutine on this component that loads the title screen.
 */
using UnityEngine;

namespace Archmage;

public class ScreenResolutionLauncher : MonoBehaviour
{
    public void OnConfirmSelected()
    {
        StartCoroutine(ApplicationMaster.Instance.LoadSceneUsingCoroutine("TitleScreen"));
    }
}
