/*
 * A customise button that tries to show itself on enable and passes its project check once the
 * last completed level reaches 10.
 */
using Core.Utils;
using UnityEngine;

public class LooperCustomiseButton : CustomiseButton
{
    private const int FIRST_SPECIAL_LEVEL = 10;

    protected override bool ProjectCriteria()
    {
        bool success = MonoSingleton<LevelManager>.Instance.GetLastLevelCompleted() >= FIRST_SPECIAL_LEVEL;
        return success;
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        TryShow();
    }
}
