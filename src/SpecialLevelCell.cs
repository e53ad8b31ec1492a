/*
 * Level-select cell for a special level, which adds an AVAILABLE_LOCKED state that the player can
 * unlock through a popup. Configure loads the preview image as a normal cell does, but labels the
 * cell with the world index. SetState is redirected to RefreshAppearance, which picks a state
 * hook; each hook chooses an animation variant and the preview image's visibility from the
 * showSpecialLevelPreviewImage setting, and shows the prize badge when CanGiveAwayFreePrize finds
 * items left. Pressing an unlocked or completed cell starts the level, while pressing an
 * available-locked one opens the unlock popup, whose callback saves the unlock and starts play.
 */
using UnityEngine;
using UnityEngine.UI;
using UI;
using Core.Localisation;
using KangaObjects;
using UI.Popups;
using Core.Utils;

public class SpecialLevelCell : LevelSelectCellBase
{

    [SerializeField]
    private GameObject m_specialPrizeGO = null;

    [SerializeField]
    private Text m_specialPrizeText = null;

	[SerializeField]
	private RawImage m_rawLevelImage;

    [SerializeField]
    private RectTransform m_idealSize;

	/// <summary>
	/// Holds the popup opened for this cell, which also stops a second one from being opened.
	/// </summary>
	private SpecialLevelPopUp m_specialLevelPopUp;

    private const string ANIM_SPECIALCOMPLETE                       = "SpecialComplete";
    private const string ANIM_SPECIALLEVELCOMPLETEPREVIEWIMAGE      = "SpecialLevelCompletePreviewImage";
    private const string ANIM_SPECIALLOCKED                         = "SpecialLocked";
    private const string ANIM_SPECIALUNLOCKED                       = "SpecialUnlocked";
    private const string ANIM_SPECIALUNLOCKING                      = "SpecialUnlocking";
    private const string ANIM_SPECIALLOCKEDAVAILABLE                = "SpecialLockedAvailable";
    private const string ANIM_UNLOCKEDIMAGEPREVIEW                  = "UnlockedImagePreview";
    private const string ANIM_SPECIALLEVLPREVIEWLOCKEDAVAILABLE     = "SpecialLevlPreviewLockedAvailable";

    public override void Configure(int worldIndex, int levelNumber, bool hasUnlockedAllLevles)
    {
        base.Configure(worldIndex, levelNumber,hasUnlockedAllLevles);

		LooperServerObject.Level level = Core.Utils.MonoSingleton<LevelManager>.Instance.GetLevel(levelNumber);		
        // This overwrites the one-based level number the base set, so the label shows the world
        // index instead.
        m_levelNumber.text = worldIndex.ToString();
        if (level != null)
        {
            LooperServerObject.LevelBezierInfo info = Core.Utils.MonoSingleton<LevelManager>.Instance.GetLevelBezierInfo(level.levelResourceID);
            if (info != null)
            {
                var textureHash = WebImage.GetHashCodeInt64(@"http://images.example/" + info.imageUrl);
                string imageName = textureHash.ToString();
                // The bundled texture is looked up under BezierServerTracks by the decimal hash of
                // the full image URL, before any download is tried.
                Texture2D fileTexture = Resources.Load<Texture2D>("BezierServerTracks/" + imageName);
                if (fileTexture != null)
                {
                    SetImageTexture(fileTexture);
                }
                else
                if (!string.IsNullOrEmpty(info.imageUrl))
                {
                    // Any earlier request tagged with this cell's instance ID is cancelled, so
                    // only the current level's request stays pending under that tag.
                    WebImage.CancelRequest(GetInstanceID().ToString());
                    ImageRequest(@"http://images.example/" + info.imageUrl, ImageSuccessCallback, ImageFailedCallback, null, GetInstanceID().ToString(), -1);
                }
            }
        }
    }

	private void ImageSuccessCallback(WebImage.ServerImage serverImage)
	{
		SetImageTexture(serverImage.texture);
	}

	private void ImageFailedCallback(string error)
	{
	}

	/// <summary>
	/// Uses the same aspect fit as the normal cell. A 100x200 texture in a 150x100 box gets a
	/// height-fit width of 50, which fits, so it becomes 50x100.
	/// </summary>
	private void Scale()
	{
		float imageWidth = m_rawLevelImage.mainTexture.width;
		float imageHeight = m_rawLevelImage.mainTexture.height;
		double imageRatio = imageWidth / imageHeight;//e.g. w1/h1

		float idealWidth = m_idealSize.rect.width;
		float idealHeight = m_idealSize.rect.height;
		double newWidth = idealHeight * imageRatio;
		if (newWidth <= idealWidth)
		{
			///ok to resize to idealHeight
			ResizeRect((float)newWidth, idealHeight);

		}
		else
		{
			double newHeight = idealWidth / imageRatio;
			//resize to idealWidth
			ResizeRect(idealWidth, (float)newHeight);
		}
	}

	private void ResizeRect(float width, float height)
	{
		var rectTransform = m_rawLevelImage.transform.GetComponent<RectTransform>();
		rectTransform.sizeDelta = new Vector2(width, height);
	}

	private void SetImageTexture(Texture2D texture)
	{
		// Without a preview image, the texture is dropped and no scaling happens.
		if (m_rawLevelImage != null)
		{
			m_rawLevelImage.texture = texture;
			Scale();
		}
	}

    /// <summary>
    /// Decides whether the prize badge shows and, as a side effect, sets its text. An item left in
    /// the configured give-away rarities takes priority, then any item still locked. When
    /// everything is unlocked it returns false and leaves the text as it was.
    /// </summary>
    private bool CanGiveAwayFreePrize()
    {
        LooperServerObject.LooperGameSettings gameSettings = LooperGameSettingsManager.Instance.GetGameSettings();
        if ( Core.Utils.MonoSingleton<Core.XP.XPManager>.Instance.GetNumOfItemsInRarityLeftToUnlock(gameSettings.specialLevelGiveAwayRarityCodes) > 0 )
        {
            m_specialPrizeText.text = TextManager.Get("SpecialLevelCell.RareOrLegendary");
            return true;
        }
        if( !Core.Utils.MonoSingleton<Core.XP.XPManager>.Instance.HasUnlockedAllItems() )
        {
            m_specialPrizeText.text = TextManager.Get("SpecialLevelCell.Common");
            return true;
        }
        return false;
    }

    /// <summary>
    /// Routing through RefreshAppearance gives the extra AVAILABLE_LOCKED state its own hook, where
    /// the base would have treated it as locked.
    /// </summary>
    protected override void SetState()
    {
        RefreshAppearance();
    }

    private void RefreshAppearance ()
    {
        switch (m_levelState)
        {
        case BucketProgress.LevelState.AVAILABLE_LOCKED:
            SetLockedAvailable();
            break;
        case BucketProgress.LevelState.UNLOCKED:
            SetUnlocked();
            break;
        case BucketProgress.LevelState.LOCKED:
            SetLocked();
            break;
        case BucketProgress.LevelState.COMPLETED:
            SetComplete();
            break;
        // Any other state falls back to the locked look.
        default:
            SetLocked();
            break;
        }

        // Whatever the state hook did, a disabled preview setting leaves the image hidden.
        LooperServerObject.LooperGameSettings gameSettings = LooperGameSettingsManager.Instance.GetGameSettings();
		if (!gameSettings.showSpecialLevelPreviewImage)
		{
			this.m_rawLevelImage.gameObject.SetActive(false);
		}
    }

    protected override void SetLocked()
    {
        if(m_anim != null && gameObject.activeInHierarchy)
        {
            m_anim.PlayAnimation(ANIM_SPECIALLOCKED);
        }
        // A locked cell always hides the preview image but may still advertise the prize.
        m_specialPrizeGO.SetActive(CanGiveAwayFreePrize());
		m_rawLevelImage.gameObject.SetActive(false);
    }

    /// <summary>
    /// An available-locked cell shows the prize badge whenever items remain, and shows the preview
    /// only if the setting allows it.
    /// </summary>
    protected void SetLockedAvailable()
    {
        LooperServerObject.LooperGameSettings gameSettings = LooperGameSettingsManager.Instance.GetGameSettings();
        if (m_anim != null && gameObject.activeInHierarchy)
        {
            if(gameSettings.showSpecialLevelPreviewImage)
            {
                m_anim.PlayAnimation(ANIM_SPECIALLEVLPREVIEWLOCKEDAVAILABLE);
            }
            else
            {
                m_anim.PlayAnimation(ANIM_SPECIALLOCKEDAVAILABLE);
            }
        }
        m_specialPrizeGO.SetActive(CanGiveAwayFreePrize());
        if (gameSettings.showSpecialLevelPreviewImage)
        {
            this.m_rawLevelImage.gameObject.SetActive(true);
        }
        else
        {
            this.m_rawLevelImage.gameObject.SetActive(false);
        }
    }

    protected override void SetUnlocked()
    {
        LooperServerObject.LooperGameSettings gameSettings = LooperGameSettingsManager.Instance.GetGameSettings();
        if (m_anim != null && gameObject.activeInHierarchy)
        {
            if(gameSettings.showSpecialLevelPreviewImage)
            {
                m_anim.PlayAnimation(ANIM_UNLOCKEDIMAGEPREVIEW);
            }
            else
            {
                m_anim.PlayAnimation(ANIM_SPECIALUNLOCKED);
            }
        }
        m_specialPrizeGO.SetActive(CanGiveAwayFreePrize());
        if(gameSettings.showSpecialLevelPreviewImage)
        {
            m_rawLevelImage.gameObject.SetActive(true);
        }
        else
        {
            m_rawLevelImage.gameObject.SetActive(false);
        }
    }

    protected override void SetComplete()
    {
        LooperServerObject.LooperGameSettings gameSettings = LooperGameSettingsManager.Instance.GetGameSettings();
        if (m_anim != null && gameObject.activeInHierarchy)
        {
            if (gameSettings.showSpecialLevelPreviewImage)
            {
                m_anim.PlayAnimation(ANIM_SPECIALLEVELCOMPLETEPREVIEWIMAGE);
            }
            else
            {
                m_anim.PlayAnimation(ANIM_SPECIALCOMPLETE);
            }

        }
        // A completed special level never shows the prize badge.
        m_specialPrizeGO.SetActive(false);
        if (gameSettings.showSpecialLevelPreviewImage)
        {
            m_rawLevelImage.gameObject.SetActive(true);
        }
        else
        {
            m_rawLevelImage.gameObject.SetActive(false);
        }
    }

    public override void OnPressed()
    {
        if(m_levelState == BucketProgress.LevelState.UNLOCKED || m_levelState == BucketProgress.LevelState.COMPLETED)
        {
            PlayLevel();
        }
        else if(m_levelState == BucketProgress.LevelState.AVAILABLE_LOCKED)
        {
            // The popup is opened once; while the stored reference is non-null, later presses open
            // nothing.
            if (m_specialLevelPopUp == null)
            {
                m_specialLevelPopUp = PopupBase.ShowPopup<SpecialLevelPopUp>("Prefabs/Popups/PopUpSpecialLevel", UnlockSpecialLevel);
                m_specialLevelPopUp.Init(m_worldIndex, m_levelIndex);
            }
        }
    }

    /// <summary>
    /// Popup callback; the code argument is not read. The unlock is saved before play starts, and
    /// RefreshAppearance is called directly to switch to the unlocked look.
    /// </summary>
    public void UnlockSpecialLevel(int code)
    {
        LooperSaveManager.SetSpecialLevelAvailableUnLocked(m_level);
        m_levelState = BucketProgress.LevelState.UNLOCKED;
        RefreshAppearance();
        PlayLevel();
    }

    private void PlayLevel()
    {
        Core.Utils.MonoSingleton<Core.Audio.AudioManager>.Instance.PlayOneShot(AudioClips.MENU_SELECT);
        GameplayScreen screen = (GameplayScreen) LooperScreenManager.PushScreen(LooperScreenManager.Screen.GAME_SCREEN);
        LooperServerObject.Level level = Core.Utils.MonoSingleton<LevelManager>.Instance.GetLevel(m_level);
        // Unlike a normal cell, this passes true as the last Configure argument.
        screen.Configure(m_level,level,true);
    }
}
