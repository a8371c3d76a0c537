/*
 * Controls-list entry: Enable toggles the GameObject and has its ControlsOnboardingPanel show
 * Scheme at entryIndex; GetIndex returns scrollIndex.
 */
using UnityEngine;
using Game;

public class OnboardingEntry : MonoBehaviour, ControlsEntry
{
    public int scrollIndex;
    public int entryIndex;
    public eControlSchemes Scheme;

    public void Enable(bool enable)
    {
        this.gameObject.SetActive(enable);
        GetComponent<ControlsOnboardingPanel>().ShowOnboarding(Scheme,entryIndex);
    }

    public int GetIndex()
    { 
        return scrollIndex;
    }
}
