/*
 * Level-select cell for an ordinary level. On top of the base setup it loads the level's track
 * preview into a RawImage, first from a bundled resource named after a hash of the image URL and
 * otherwise by a web request. It then fits the image inside a reference rectangle, keeping the
 * aspect ratio. Each state hook plays a named animation, and pressing an unlocked or completed
 * level opens the gameplay screen for it.
 */
using UnityEngine;
using UnityEngine.UI;
using UI;
using UI.Popups;
using Core.Localisation;
using KangaObjects;
using Core.Utils;

public class LevelSelectNormalCell : LevelSelectCellBase
{
    [SerializeField]
    private RawImage m_rawLevelImage;

    [SerializeField]
    private RectTransform m_idealSize;

    private const string ANIM_LOCKED        = "Locked";
    private const string ANIM_UNLOCKED      = "Unlocked";
    private const string ANIM_COMPLETE      = "Complete";

    protected override void SetLocked()
    {
        base.SetLocked();
		// Animations only play while the cell is active in the hierarchy; the base OnEnable runs
		// SetState again so the animation catches up.
		if(m_anim != null && gameObject.activeInHierarchy)
        {
		    m_anim.PlayAnimation(ANIM_LOCKED);
        }
    }


    public override void Configure(int worldIndex, int levelNumber, bool hasUnlockedAllLevels)
    {
        base.Configure(worldIndex, levelNumber, hasUnlockedAllLevels);
        LooperServerObject.Level level = Core.Utils.MonoSingleton<LevelManager>.Instance.GetLevel(levelNumber);
        if (level != null)
        {
            LooperServerObject.LevelBezierInfo info = Core.Utils.MonoSingleton<LevelManager>.Instance.GetLevelBezierInfo(level.levelResourceID);
            if (info != null)
            {
                // The resource name is the 64-bit hash of the full image URL (the fixed host
                // prefix plus imageUrl) as a decimal string, looked up under BezierServerTracks.
                var textureHash = WebImage.GetHashCodeInt64(@"http://images.example/" + info.imageUrl);
                string imageName = textureHash.ToString();
                Texture2D fileTexture = Resources.Load<Texture2D>("BezierServerTracks/" + imageName);
                // The web request is only made when no bundled texture exists and imageUrl is
                // non-empty.
                if (fileTexture != null)
                {
                    SetImageTexture(fileTexture);
                }
                else
                if (!string.IsNullOrEmpty(info.imageUrl))
                {
                    // Any earlier request tagged with this cell's instance ID is cancelled first,
                    // so only the request for the level now configured stays pending under that
                    // tag.
                    WebImage.CancelRequest(GetInstanceID().ToString());
    
                    ImageRequest(@"http://images.example/" + info.imageUrl, ImageSuccessCallback, ImageFailedCallback, null, GetInstanceID().ToString(), -1);
                }
            }
        }
    }


    /// <summary>
    /// Fits the texture inside m_idealSize keeping its aspect ratio: it tries the full ideal height
    /// and falls back to the full ideal width if that is too wide. For a 200x100 texture in a
    /// 150x100 box, the height-fit width of 200 exceeds 150, so the image becomes 150x75; in a
    /// 300x100 box it becomes 200x100.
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
        m_rawLevelImage.texture = texture;
        Scale();
    }

    private void ImageSuccessCallback(WebImage.ServerImage serverImage)
    {
        SetImageTexture(serverImage.texture);
    }

    /// <summary>
    /// A failed download leaves the image with whatever texture it already had.
    /// </summary>
    private void ImageFailedCallback(string error)
    {

    }

    protected override void SetUnlocked()
    {
        base.SetUnlocked();
		if(m_anim != null && gameObject.activeInHierarchy)
        {
		    m_anim.PlayAnimation(ANIM_UNLOCKED);
        }
    }

    protected override void SetComplete()
    {
        base.SetComplete();
		if(m_anim != null && gameObject.activeInHierarchy)
        {
		    m_anim.PlayAnimation(ANIM_COMPLETE);
        }
    }


    protected override void OnEnable()
    {
        base.OnEnable();
    }

    public override void OnPressed()
    {
        
        // Presses on locked levels do nothing, and the gameplay screen is pushed rather than
        // replacing the current screen.
        if(m_levelState == BucketProgress.LevelState.UNLOCKED || m_levelState == BucketProgress.LevelState.COMPLETED)
        {
            Core.Utils.MonoSingleton<Core.Audio.AudioManager>.Instance.PlayOneShot(AudioClips.MENU_SELECT);
            GameplayScreen screen = (GameplayScreen) LooperScreenManager.PushScreen(LooperScreenManager.Screen.GAME_SCREEN);
			LooperServerObject.Level level = Core.Utils.MonoSingleton<LevelManager>.Instance.GetLevel(m_level);
            screen.Configure(m_level,level, false);
        }
    }
}
