/*
 * Base for a level-select cell. Configure stores the world and level indices, shows a one-based
 * label and reads the level's progress state from the LevelManager singleton. It then calls
 * SetState, which routes to one of three empty virtual hooks that subclasses override to change
 * the look.
 */
using UnityEngine;
using UnityEngine.UI;
using UI;
using UI.Popups;
using Core.Localisation;
using KangaObjects;

public class LevelSelectCellBase : Core.Utils.RequestBaseBehaviour
{
    public enum CellState
    {
        LOCKED,
        UNLOCKED,
        COMPLETE,
        NUM,
    }

    [SerializeField]
    protected Text      m_levelNumber;
    
    [SerializeField]
    protected UIAnimator  m_anim; 

    protected BucketProgress.LevelState m_levelState;
    protected int m_level;
    protected int m_worldIndex;
    protected int m_levelIndex;
    protected bool m_hasUnlockedAllLevels;

    public virtual void Configure(int worldIndex, int levelNumber, bool hasUnlockedAllLevels)
    {
        m_level = levelNumber;
        m_worldIndex = worldIndex;
        // The label is one-based, so level number 0 shows as "1" and 4 shows as "5".
        m_levelNumber.text = (m_level + 1).ToString();
        m_levelIndex = levelNumber;
        m_levelState = Core.Utils.MonoSingleton<LevelManager>.Instance.GetLevelState(levelNumber);


        // When every level is unlocked, any state other than COMPLETED, LOCKED included, becomes
        // UNLOCKED, while completed levels keep their completed look.
        if((m_levelState != BucketProgress.LevelState.COMPLETED) && hasUnlockedAllLevels)
        {
            m_levelState = BucketProgress.LevelState.UNLOCKED;
        }
        SetState();
    }

    protected virtual void SetState()
    {
        // Any state that is neither UNLOCKED nor COMPLETED falls through to SetLocked.
        if (m_levelState == BucketProgress.LevelState.UNLOCKED)
        {
            SetUnlocked();
        }
        else if (m_levelState == BucketProgress.LevelState.COMPLETED)
        {
            SetComplete();
        }
        else
        {
            SetLocked();
        }
    }

    protected override void OnEnable()
    {
        base.OnEnable();
		
		// The state is applied again on activation, so hooks that skip their animation while
		// inactive get to play it once the cell is shown.
		SetState();
    }

    public virtual void OnPressed()
    {}

    protected virtual void SetLocked     () {}
    protected virtual void SetUnlocked   () {}
    protected virtual void SetComplete   () {}
}
