/*
 * Builds a playable level from server level data and runs its spawning and music. Init fits the
 * bezier tracks to the camera view and creates Track objects, then starts a coroutine that renders
 * or reuses one sprite per track before placing spawn points, enemy balls and the first highlight.
 * Each Spawn call walks one entry of the beat sequence: it creates a player ball on that beat's
 * track, unmutes music layers and advances m_currentSpawnLocation, which indexes both beats and
 * music layers. Static fields keep the rendered sprites and VIP music choices across Level
 * instances, so loading the same level again skips rendering. GameEvents subscribed in Awake drive
 * slow-down, the solution example, completion and game over on collision.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Collections;
using LooperServerObject;
using Core;
using Core.Audio;
using Core.Utils;
using Kanga.Market;
using UnityEngine.Audio;


public class Level : MonoBehaviour
{
    [SerializeField]
    private GameObject m_prefabTrack;
    [SerializeField]
    private RenderedTrackImageBase m_prefabRenderedImage;
    [SerializeField]
    private RenderedTrackImageBase m_prefabRenderedImageSimplified;
    [SerializeField]
    private GameObject m_prefabSpawnPoint;
    [SerializeField]
    private Transform m_trackContainer;
    [SerializeField]
    private Transform m_spawnPointContainer;
    [SerializeField]
    private Transform m_ballContainer;
    [SerializeField]
    private SoundLayers m_defaultSoundLayers;

    /// <summary>
    /// One AudioSource per sound layer, added in CreateMusicTracks; source i plays soundLayers[i],
    /// so the progression strings and beat indices address layers by this position.
    /// </summary>
    private List<AudioSource>       m_audioSources = new List<AudioSource>();
    private List<Track>             m_tracks;
    private List<SpawnPoint>        m_spawnPoints;
    private List<Ball>              m_balls = new List<Ball>();
    /// <summary>
    /// Index into m_serverLevel.beats of the next ball to spawn; it also equals the number of
    /// player balls spawned so far.
    /// </summary>
    private int                     m_currentSpawnLocation;
    private LooperServerObject.Level    m_serverLevel;
    private LooperServerObject.LevelBezierInfo  m_levelBezierInfo;
    private float                   m_levelScale;
    private Vector2                 m_levelOffset;
    private List<RenderedTrackImageBase> m_renderedTrackImages = new List<RenderedTrackImageBase>();
    /// <summary>
    /// Sprites rendered for the level stored in s_lastLevelIdLoaded, in track order; being static
    /// they outlive this instance, so reloading that level reuses them by track index, and they are
    /// destroyed with their textures when a different level loads.
    /// </summary>
    private static List<Sprite>   s_lastSpritesLoaded = new List<Sprite>();
    /// <summary>
    /// VIP sound layers already assigned to a level number; static, so replaying a level in the
    /// same session gets the same VIP music.
    /// </summary>
    private static Dictionary<int, SoundLayers> s_audioTrackToLevel = new Dictionary<int, SoundLayers>();
    private const float GAP_AT_END_OF_SHIMMER_ANIM = 0.5f;
    private float                   m_musicVolume = 1.0f;
    /// <summary>
    /// Length in seconds of the longest layer clip; stays -1 when there are no sound layers, which
    /// keeps the pulsing branch in AnimateBalls off.
    /// </summary>
    private float                   m_musicDuration = -1f;
    private float                   m_musicTimer;
    /// <summary>
    /// While false, AnimateBalls rescales each ball to the playable area every frame instead of
    /// pulsing it.
    /// </summary>
    private const bool              ENABLE_BALLS_PULSING = false;
    private bool                    m_gameOver;
    private const string MUSIC_SCRIPTABLE_OBJECTS_DIR = "MusicScriptableObjects/";
    private SoundLayers m_soundLayers;
    private const string MUSIC_GROUP = "Music";
    private static string                   s_lastLevelIdLoaded;
    private const float                     LEVEL_TO_EDGE_SPACING_FACTOR_X = 0.1f; // rough proportion of screen width not used x2 (left and right)
    private const float                     LEVEL_TO_EDGE_SPACING_FACTOR_Y = 0.2f; // rough proportion of screen height not used x2 (top and bottom)
    /// <summary>
    /// Target ball diameter as a fraction of the playable width, applied by
    /// ScaleBallToPlayableArea.
    /// </summary>
    public const float                      PLAYABLE_WIDTH_TO_BALL_DIAMETER_SCALE = 0.075f;

    /// <summary>
    /// The handlers registered here are removed in OnDestroy so the static GameEvents stop calling
    /// into a destroyed level.
    /// </summary>
    private void Awake()
    {
        m_tracks = new List<Track>();
        m_spawnPoints = new List<SpawnPoint>();

        GameEvents.LevelCompleted += HandleLevelCompleted;
        GameEvents.BallsCollided += HandleBallsCollided;
        GameEvents.SlowDownActivated += HandleSLowDownActivated;
        GameEvents.SolutionActivated += HandleSolutionActivated;
    }

    private void OnDestroy()
    {
        GameEvents.LevelCompleted -= HandleLevelCompleted;
        GameEvents.BallsCollided -= HandleBallsCollided;
        GameEvents.SlowDownActivated -= HandleSLowDownActivated;
        GameEvents.SolutionActivated -= HandleSolutionActivated;
    }

    /// <summary>
    /// Call once after instantiation. When no bezier info exists for the level, no tracks or spawn
    /// points are built, so Spawn returns at once; music is still set up.
    /// </summary>
    public void Init(LooperServerObject.Level level)
    {
        m_serverLevel = level;
        m_levelBezierInfo = MonoSingleton<LevelManager>.Instance.GetLevelBezierInfo(m_serverLevel.levelResourceID);

        if (m_levelBezierInfo != null)
        {
            // Bounds and scale come first; tracks are then built at scale 1 and the container
            // carries the fitted scale and offset.
            FindTrackBoundsAndScale(ref m_levelScale, ref m_levelOffset);
            CreateTracksFromLevel(1f);
            m_balls = new List<Ball>();

            // The negative y scale flips the curve data vertically, matching the inverted y offset
            // on the next line.
            m_trackContainer.localScale = new Vector3(m_levelScale, -m_levelScale, 1f);
            m_trackContainer.position = new Vector3(m_levelOffset.x, -m_levelOffset.y, 0f); //-ve y because of camera y and y axis same being different way up, the level offset and trackcontainer are in camera space so we need to invert
            // Spawn points, enemy balls and highlights wait for this coroutine because they need
            // the tracks placed and the track images rendered.
            StartCoroutine(TryCreateSpawnPoint());
        }
        // Must run before InitBallsPulsing, which reads m_soundLayers to find the longest clip.
        CreateMusicTracks();
        InitBallsPulsing();
    }
    
    /// <summary>
    /// Runs every frame; with pulsing disabled this keeps every player ball at its playable-area
    /// scale.
    /// </summary>
    private void Update()
    {
        AnimateBalls();
    }

    /// <summary>
    /// The slow-down changes how fast balls move, so each track recomputes its speed.
    /// </summary>
    private void HandleSLowDownActivated()
    {
        CalculateTracksSpeed();
    }

    private void HandleSolutionActivated()
    {
        SpawnExample();
    }

    /// <summary>
    /// Used during capture so each rendered image contains exactly one track.
    /// </summary>
    private void HideAllTracksExcept(int indexKeep)
    {
        for(int i = 0; i < m_tracks.Count; i++)
        {
            Track track = m_tracks[i];
            track.gameObject.SetActive(i ==  indexKeep);
        }
    }

    /// <summary>
    /// Order matters: spawn points are positioned along tracks, enemy balls sit on spawn points,
    /// and SetSpawnPointOn highlights a rendered image, so images and spawn points must both exist
    /// first.
    /// </summary>
    private IEnumerator TryCreateSpawnPoint()
    {
        // Waits one frame so the tracks created in Init have been through a frame before they are
        // rendered.
        yield return null;
        yield return GenerateTrackImages();

        CreateSpawnPointsFromLevel();
        CalculateTracksSpeed();
        CreateEvilBeats();
        EnableAllRenderedTrackImages(true);
        SetSpawnPointOn(0, true);

        if (VideoRewards.IsSolutionActive(MonoSingleton<LevelManager>.Instance.GetCurrentLevel()))
        {
            SpawnExample();
        }

        var settings = LooperGameSettingsManager.Instance.GetGameSettings();

        // With appearOnTop set, every level except level 0 is shifted down by MoveDown.
        if ( settings.gameVideoRewards.appearOnTop && MonoSingleton<LevelManager>.Instance.GetCurrentLevel() != 0)
        {
            MoveDown();
        }
    }

    /// <summary>
    /// For a new level each track is shown alone and captured, and GrabTrackTextures turns the
    /// capture into a sprite; for the same level again the cached sprites are reused by index. The
    /// level id is stored only after the loop because GrabTrackTextures compares against it to
    /// choose between capture and reuse.
    /// </summary>
    private IEnumerator GenerateTrackImages()
    {
        bool isNewLevel = s_lastLevelIdLoaded != m_serverLevel.levelResourceID;

        //first step is to unload the previous textures.
        if (isNewLevel)
        {
            UnloadUnusedSprites();
        }

        for (int i = 0; i < m_tracks.Count; i++)
        {
            if (isNewLevel)
            {
                HideAllTracksExcept(i);
                // Captures at full screen width and 80% of the height, rounded up; for a 1920
                // pixel tall screen that is 1536 pixels.
                yield return MonoSingleton<Utils.RenderCameraWorld>.Instance.SetupCapture(Screen.width, Mathf.CeilToInt(Screen.height*0.8f));
            }
            GrabTrackTextures(i);
        }

        // Make sure everything is enabled again
        for (int i = 0; i < m_tracks.Count; i++)
        {
            Track track = m_tracks[i];
            track.gameObject.SetActive(true);
        }

        s_lastLevelIdLoaded = m_serverLevel.levelResourceID;

        GameEvents.SendLevelLoadingEvent(false);
    }

    /// <summary>
    /// Destroys each sprite's texture as well as the sprite so the rendered images release their
    /// memory; clearing the list keeps its indices aligned with the new level's tracks.
    /// </summary>
    private void UnloadUnusedSprites()
    {
        foreach(Sprite lastSprite in s_lastSpritesLoaded)
        {
            UnityEngine.Object.Destroy(lastSprite.texture);
            UnityEngine.Object.Destroy(lastSprite);
        }
        
        s_lastSpritesLoaded.Clear();
    }

    /// <summary>
    /// Creates one rendered image per call, appended to m_renderedTrackImages, so calls must come
    /// in track order for image i to match track i. The simplified prefab is used when settings
    /// define a memory threshold and SystemInfo.systemMemorySize (in megabytes) is below it.
    /// </summary>
    private void GrabTrackTextures(int index)
    {
        Sprite renderedImaged;
        RenderedTrackImageBase renderedTrackImage = null;

        LooperServerObject.LooperGameSettings gameSettings = LooperGameSettingsManager.Instance.GetGameSettings();
        int systemMemory = SystemInfo.systemMemorySize;
        bool useSHSperformanceShaderSetting = false;
        if (gameSettings.performanceShaderSettings != null && systemMemory < gameSettings.performanceShaderSettings.requiredMemoryForTrackShaderAndroid)
        {
            useSHSperformanceShaderSetting = true;
            renderedTrackImage = Instantiate(m_prefabRenderedImageSimplified);
        }


        if (!useSHSperformanceShaderSetting)
        {
            renderedTrackImage = Instantiate(m_prefabRenderedImage);
        }

        renderedTrackImage.transform.SetParent(this.transform, false);

        //first we check whether we need to load the rendered image texture for the new level, or whether we have previously loaded it
        if (s_lastLevelIdLoaded != m_serverLevel.levelResourceID)
        {
            Texture2D texture = MonoSingleton<Utils.RenderCameraWorld>.Instance.RetrieveTexture();
            renderedImaged = Sprite.Create( texture, new Rect( 0, 0, texture.width, texture.height ), new Vector2( 0.5f, 0.5f ) );
            s_lastSpritesLoaded.Add(renderedImaged);
        }
        else
        {
            // Reuse relies on the cached list holding one sprite per track in the same order as
            // this level's tracks.
            renderedImaged = s_lastSpritesLoaded[index];
        }

        renderedTrackImage.SetSprite(renderedImaged);
        renderedTrackImage.ShowAsHighlighted(false);
        m_renderedTrackImages.Add(renderedTrackImage);

        /// Find the scale based on the image size
        float spriteBoundsX = renderedTrackImage.GetSpriteBoundsX();
        // Orthographic size is half the view height. For size 5 on a 1080x1920 screen the height
        // is 10 and the width 10 / 1920 * 1080 = 5.625 units; a sprite 11.25 units wide then gets
        // scale 0.5, so it spans the screen width.
        float screenSizeWorldUniteY = Camera.main.orthographicSize * 2;      
        float screenSizeWorldUnitsX = screenSizeWorldUniteY / Screen.height * Screen.width;

        Vector3 newScale = transform.localScale;
        newScale.x = screenSizeWorldUnitsX / spriteBoundsX;
        newScale.y = newScale.x;

        renderedTrackImage.transform.localScale = newScale;
        // Kept hidden until TryCreateSpawnPoint turns all images on together.
        renderedTrackImage.gameObject.SetActive(false);
    }

    private void CalculateTracksSpeed()
    {
        for (int i = 0; i < m_tracks.Count; i++)
        {
            m_tracks[i].CalculateTrackSpeed();
        }
    }

    private void EnableAllRenderedTrackImages(bool enable)
    {
        foreach(RenderedTrackImageBase renderedTrackImage in m_renderedTrackImages)
        {
            renderedTrackImage.gameObject.SetActive(enable);
        }
    }

    /// <summary>
    /// Track i is paired with bezier curve i, so the bezier info must hold at least as many curves
    /// as the level has tracks.
    /// </summary>
    private void CreateTracksFromLevel(float scale)
    {
        for (int i = 0; i < m_serverLevel.tracks.Length; i++)
        {
            LooperServerObject.Level.Track    lvl_track    = m_serverLevel.tracks[i];
            LooperServerObject.LevelBezierInfo.BezierCurve bezierCurveInfo      = m_levelBezierInfo.bezierCurves[i];

            GameObject track_object = UnityEngine.Object.Instantiate<GameObject>(m_prefabTrack);
            track_object.transform.SetParent(m_trackContainer, false);
            Track track = track_object.GetComponent<Track>();
            track.Init(lvl_track, bezierCurveInfo, scale);  
            m_tracks.Add(track);       
        }
    }

    /// <summary>
    /// Spawn points are added in server order, so m_spawnPoints[i] matches
    /// m_serverLevel.spawnPoints[i], which CreateEvilBeats relies on. A spawn point is visible only
    /// if some beat uses it.
    /// </summary>
    private void CreateSpawnPointsFromLevel()
    {
        for (int i = 0; i < m_serverLevel.spawnPoints.Length; i++)
        {
            LooperServerObject.Level.SpawnPoint spawnPoint = m_serverLevel.spawnPoints[i];
            GameObject     go           = UnityEngine.Object.Instantiate<GameObject>(m_prefabSpawnPoint);
            SpawnPoint     spawn        = go.GetComponent<SpawnPoint>();
            go.transform.SetParent(m_spawnPointContainer, false);
            m_spawnPoints.Add(spawn);
            bool visible = IsSpawnPointVisible(i);

            spawn.Init(spawnPoint.trackIndex, visible);

            Track track = m_tracks[spawnPoint.trackIndex];
            // Places the spawn point at spawnPosition along its track's path.
            track.PositionSpawnPointAtDistance(spawn, spawnPoint.spawnPosition);
        }
    }

    /// <summary>
    /// Linear scan of the beats for one that refers to this spawn point index.
    /// </summary>
    private bool IsSpawnPointVisible(int index)
    {
        for (int i = 0; i < m_serverLevel.beats.Length; i++)
        {
            if (m_serverLevel.beats[i].spawnPointIndex == index)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Each spawn point flagged with an enemy gets an enemy ball at its position. These balls are
    /// not added to m_balls, so AnimateBalls does not rescale them.
    /// </summary>
    private void CreateEvilBeats()
    {
        for (int i = 0; i < m_serverLevel.spawnPoints.Length; i++)
        {
            LooperServerObject.Level.SpawnPoint beat = m_serverLevel.spawnPoints[i];
            if (beat.hasEnemy)
            {
                SpawnPoint spawnPoint = m_spawnPoints[i];
                int trackIndex = spawnPoint.GetTrackIndex();
                Track track = m_tracks[trackIndex];

                Ball ball = track.CreateEvilBall(spawnPoint.transform.position, true, m_ballContainer);
                ScaleBallToPlayableArea(ball);
            }
        }
    }

    /// <summary>
    /// Puts the level's centre at screen centre horizontally and below centre by half the vertical
    /// margin; on a 1920 pixel tall screen that is 960 - 1920 * 0.2 * 0.5 = 768 pixels up from the
    /// bottom.
    /// </summary>
    private void MoveDown()
    {
        Vector3 worldPos = Camera.main.ScreenToWorldPoint( new Vector3( Screen.width * 0.5f, Screen.height * 0.5f - Screen.height * LEVEL_TO_EDGE_SPACING_FACTOR_Y * 0.5f, 0f ));
        worldPos.z = 0;
        transform.position = worldPos;
    }

    /// <summary>
    /// Takes the bounding box of every path element's start and end points and fits it inside the
    /// screen minus 10% of the width on each side and 20% of the height on each side. The smaller
    /// axis scale wins, which keeps the aspect ratio. Example: bounds x 0..200 and y 0..100 in an 8
    /// by 12 unit area give scaleX 0.04 and scaleY 0.12, so scale 0.04; the scaled centre is (4, 2)
    /// and the offset (-4, -2), which moves the track centre to the container parent's origin.
    /// </summary>
    private void FindTrackBoundsAndScale(ref float scale, ref Vector2 offset)
    {
        float minX = float.MaxValue;
        float maxX = float.MinValue;
        float minY = float.MaxValue;
        float maxY = float.MinValue;

        for (int i = 0; i < m_serverLevel.tracks.Length; i++)
        {
            LooperServerObject.LevelBezierInfo.BezierCurve bezierCurve = m_levelBezierInfo.bezierCurves[i];

            for (int j = 0; j < bezierCurve.pathElements.Length; j++)
            {
                LooperServerObject.LevelBezierInfo.PathElement pathElement = bezierCurve.pathElements[j];
                if (pathElement.start.x < minX) 
                {
                    minX = pathElement.start.x;
                }
                if (pathElement.start.x > maxX)
                {
                    maxX = pathElement.start.x;
                }
                if (pathElement.start.y < minY)
                {
                    minY = pathElement.start.y;
                }
                if (pathElement.start.y > maxY) 
                {
                    maxY = pathElement.start.y;
                }

                if (pathElement.end.x < minX)
                {
                    minX = pathElement.end.x;
                }
                if (pathElement.end.x > maxX)
                {
                    maxX = pathElement.end.x;
                }
                if (pathElement.end.y < minY)
                {
                    minY = pathElement.end.y;
                }
                if (pathElement.end.y > maxY)
                {
                    maxY = pathElement.end.y;
                }
            }
        }

        float xToEdgeSpacing = (float) Screen.width * LEVEL_TO_EDGE_SPACING_FACTOR_X;
        float yToEdgeSpacing = (float) Screen.height * LEVEL_TO_EDGE_SPACING_FACTOR_Y;

        Vector3 bottomLeft = Camera.main.ScreenToWorldPoint(new Vector3(xToEdgeSpacing, yToEdgeSpacing, 0f));
        Vector3 topRight = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width - xToEdgeSpacing, Screen.height - yToEdgeSpacing, 0f));

        Vector3 area = topRight - bottomLeft;

        float scaleX = area.x / (maxX - minX);
        // If every point shares one y the divisor is zero, the float result is infinite, and the x
        // fit is chosen.
        float scaleY = area.y / (maxY - minY);
        scale = scaleX < scaleY ? scaleX : scaleY;

        Vector2 centerOfTrack = new Vector2((((maxX - minX) * 0.5f) + minX) * scale , (((maxY - minY) * 0.5f) + minY) * scale);
        offset.x = -centerOfTrack.x;
        offset.y = -centerOfTrack.y;
    }

    /// <summary>
    /// Hides the spawn points once the level is completed.
    /// </summary>
    private void HandleLevelCompleted()
    {
        m_spawnPointContainer.gameObject.SetActive(false);
    }

    /// <summary>
    /// True only when the current level number appears in the subscription settings' VIP level
    /// list; false whenever any part of those settings is missing.
    /// </summary>
    private bool CanGiveVIPTrackThisLevel()
    {
        bool giveVIPTrack = false;
        int currentLevel = LevelManager.Instance.GetCurrentLevel();
        var gameSettings = LooperGameSettingsManager.Instance.GetGameSettings();
        if (gameSettings != null && gameSettings.looperSubscriptionSettings != null &&
            gameSettings.looperSubscriptionSettings.levelsToUseVIPTracksOn != null)
        {
            int[] levels = gameSettings.looperSubscriptionSettings.levelsToUseVIPTracksOn;
            foreach (int lvl in levels)
            {
                if (lvl == currentLevel)
                {
                    giveVIPTrack = true;
                    break;
                }
            }
        }
        return giveVIPTrack;
    }

    /// <summary>
    /// VIP music is used only when subscriptions are enabled, the player is subscribed and the
    /// level is listed; otherwise the server's music name is loaded from Resources, and the default
    /// layers are the fallback. All layers start playing at once at zero volume, so unmuting one
    /// later keeps it in sync with the rest.
    /// </summary>
    private void CreateMusicTracks() {

        bool subscriptionEnabled = MonoSingleton<SubscriptionManager>.Instance.GetSubscriptionEnabled();
        bool subscribed = LooperProducts.HasSubscriptionProduct();

        bool giveVIPTrack = CanGiveVIPTrackThisLevel();
           
        if (subscriptionEnabled && subscribed && giveVIPTrack)
        {
            List<SoundLayers> soundLayers = LevelManager.Instance.GetVIPAudioVipTracks();
            int currentLevel = LevelManager.Instance.GetCurrentLevel();

            bool currentLevelHasAudioTrack = s_audioTrackToLevel.ContainsKey(currentLevel);

            if (!currentLevelHasAudioTrack)
            {
                int current_track_index = SaveDataManager.GetInt("VIP_AUDIO_TRACK_INDEX", 0);

                // A VIP track is accepted only if it has at least one clip per beat; if not,
                // m_soundLayers stays null and the default layers are used below.
                if (soundLayers[current_track_index].soundLayers.Length >= m_serverLevel.beats.Length)
                {
                    m_soundLayers = soundLayers[current_track_index];

                    // The saved index moves on only when a track was accepted, so the next VIP
                    // level gets the following track.
                    current_track_index = soundLayers.WrapIndex(++current_track_index);
                    SaveDataManager.SetInt("VIP_AUDIO_TRACK_INDEX", current_track_index);
                    s_audioTrackToLevel.Add(currentLevel, m_soundLayers);
                }
            }
            else
            {
                SoundLayers layers = s_audioTrackToLevel[currentLevel];
                if (layers.soundLayers.Length >= m_serverLevel.beats.Length)
                {
                    m_soundLayers = layers;
                }
            }
        }
        else if (!string.IsNullOrEmpty(m_serverLevel.music))
        {
            string musicName = m_serverLevel.music;
            m_soundLayers = Resources.Load(MUSIC_SCRIPTABLE_OBJECTS_DIR + musicName) as SoundLayers;
        }

        if (m_soundLayers == null)
        {
            m_soundLayers = m_defaultSoundLayers;
        }

        if (m_soundLayers != null)
        {
            AudioMixer audioMixer = MonoSingleton<AudioManager>.Instance.GetAudioMixer();
            AudioMixerGroup[] audioMixerGroups = audioMixer.FindMatchingGroups(MUSIC_GROUP);
            AudioMixerGroup audioMixerGroup = null;
            // Sources go to the first mixer group matching "Music" when one exists, otherwise to
            // the default output.
            if (audioMixerGroups.Length >= 1)
            {
                audioMixerGroup = audioMixerGroups[0];
            }

            for (int i = 0; i < m_soundLayers.soundLayers.Length; i++)
            {
                AudioSource sfxSource = gameObject.AddComponent<AudioSource>() as AudioSource;
                sfxSource.clip = m_soundLayers.soundLayers[i];
                sfxSource.loop = true;
                sfxSource.volume = 0f;
                sfxSource.Play();
                if (audioMixerGroup != null)
                {
                    sfxSource.outputAudioMixerGroup = audioMixerGroup;
                }
                m_audioSources.Add(sfxSource);
            }
        }
    }

    /// <summary>
    /// True only when layers are loaded and their progression array has at least one entry.
    /// </summary>
    private bool SoundLayerProgressionHasBeenDefined()
    {
        if (m_soundLayers != null)
        {
            return (m_soundLayers.soundLayerProgression != null &&  m_soundLayers.soundLayerProgression.Length > 0);
        }
 
        return false;
    }

    /// <summary>
    /// Without a progression only the newest layer is heard: layer index is unmuted and layer
    /// index-1 muted. With a progression the index selects a progression entry. Indices at or past
    /// the source count change nothing.
    /// </summary>
    private void SetMusicTrack(int index)
    {
        if (!SoundLayerProgressionHasBeenDefined())
        {
            if (index < m_audioSources.Count)
            {
                m_audioSources[index].volume = m_musicVolume;
                if (index > 0)
                {
                    m_audioSources[index - 1].volume = 0f;
                }
            }
        }
        else if (index < m_audioSources.Count)
        {
            SetIndividualMusicTrackVolumes(index);
        }
    }

    /// <summary>
    /// A progression entry lists the layers to hear, joined by '+'; "0+2" mutes every layer and
    /// then sets layers 0 and 2 to the music volume. An index of -1, as before the first spawn,
    /// fails the range check and changes nothing.
    /// </summary>
    private void SetIndividualMusicTrackVolumes(int index)
    {
        if (m_soundLayers != null && index >= 0 && index < m_soundLayers.soundLayerProgression.Length)
        {
            string thisTrackVolume = m_soundLayers.soundLayerProgression[index];

            char[] seperator = new char[] { '+' };
            string[] keys = thisTrackVolume.Split(seperator);

            //mute all the tracks first
            for (int i = 0; i < m_soundLayers.soundLayers.Length; i++)
            {
                m_audioSources[i].volume = 0f;
            }

            foreach (string key in keys)
            {
                // Each key must parse as an integer and name an existing layer; Int32.Parse throws
                // on anything else.
                int trackNumber = Int32.Parse(key);
                m_audioSources[trackNumber].volume = m_musicVolume;
            }
        }
    }

    /// <summary>
    /// Stores the volume for later unmutes and reapplies it to the current mix. With a progression
    /// the latest spawned beat is m_currentSpawnLocation - 1; after three spawns, progression entry
    /// 2 is reapplied.
    /// </summary>
    public void SetMusicVolume(float volume)
    {
        m_musicVolume = volume;
        if (SoundLayerProgressionHasBeenDefined())
        {
            if (m_currentSpawnLocation < m_audioSources.Count)
            {
                SetIndividualMusicTrackVolumes(m_currentSpawnLocation-1);
            }
        }
        else
        {
            for (int i = 0; i < m_audioSources.Count; i++)
            {
                // Without a progression, this unmutes the layer of the latest ball, as SetMusicTrack
                // does; before any spawn every layer stays muted.
                m_audioSources[i].volume = (i == m_currentSpawnLocation - 1 ? m_musicVolume : 0f);
            }
        }
    }

    /// <summary>
    /// Toggles the components rather than their volumes, so the per-layer mix is kept.
    /// </summary>
    public void EnableAudioSources(bool enable)
    {
        for (int i = 0; i < m_audioSources.Count; i++)
        {
            m_audioSources[i].enabled = enable;
        }
    }

    private void MuteAudioSources()
    {
        for (int i = 0; i < m_audioSources.Count; i++)
        {
            m_audioSources[i].volume = 0;
        }
    }

    /// <summary>
    /// Only the first collision mutes the music, plays the lose sound and triggers haptics;
    /// m_gameOver also makes later Spawn calls return at once.
    /// </summary>
    private void HandleBallsCollided()
    {
        if (!m_gameOver)
        {
            MuteAudioSources();
            LevelManager levelManager = MonoSingleton<LevelManager>.Instance;
            levelManager.PlayLoseSFX();
            HapticFeedbackManager.MEDIUM_IMPACT_HAPTIC.Trigger(false);
            m_gameOver = true;
        }
    }

    /// <summary>
    /// The spawn point comes from the current beat via m_currentSpawnLocation, not from index, so
    /// Spawn turns the current point off before advancing the counter and turns the next one on
    /// after.
    /// </summary>
    private void SetSpawnPointOn(int index, bool setOn)
    {
        int spawnPointIndex = GetSpawnPointIndexFromSequence();
        var spawnPoint = m_spawnPoints[spawnPointIndex];
        spawnPoint.SetOn(setOn);
        if (setOn)
        {
            int trackIndex = spawnPoint.GetTrackIndex();
            HighlightTrackIndex(trackIndex);
        }
    }

    /// <summary>
    /// Highlights the image of the given track and dims all the others.
    /// </summary>
    private void HighlightTrackIndex(int trackIndex)
    {
        // Rendered image indices are same as track indices
        for (int i = 0; i < m_renderedTrackImages.Count; ++i)
        {
            RenderedTrackImageBase track = m_renderedTrackImages[i];
            track.ShowAsHighlighted(i == trackIndex);
        }
    }

    /// <summary>
    /// Loops over the track count, relying on there being one rendered image per track.
    /// </summary>
    private void HighlightAllTracks()
    {
        for (int i = 0; i < m_tracks.Count; ++i)
        {
            RenderedTrackImageBase track = m_renderedTrackImages[i];
            track.ShowAsHighlighted(true);
        }
    }

    /// <summary>
    /// Requires m_currentSpawnLocation to be below the beat count.
    /// </summary>
    private int GetSpawnPointIndexFromSequence()
    {
        return m_serverLevel.beats[m_currentSpawnLocation].spawnPointIndex;
    }

    /// <summary>
    /// Spawn calls this on the first player spawn to clear the example balls.
    /// </summary>
    public void RemoveExample()
    {      
        for (int i = 0; i < m_tracks.Count; i++)
        {
            m_tracks[i].RemoveExample();
        }
    }

    /// <summary>
    /// Creates one example ball per beat, on that beat's spawn point and track, passing the beat
    /// index and its ghostStartTimer; then every track resets its ball positions. These balls are
    /// not added to m_balls.
    /// </summary>
    public void SpawnExample()
    {
        int sequenceCount = m_serverLevel.beats.Length;
        for (int i = 0; i < sequenceCount; i++)
        {
            int spawnPointIndex = m_serverLevel.beats[i].spawnPointIndex;
            var spawnPoint = m_spawnPoints[spawnPointIndex];
            var track = m_tracks[spawnPoint.GetTrackIndex()];

            float ghostStartTimer = m_serverLevel.beats[i].ghostStartTimer;


            Ball ball = track.CreateExmapleBall(spawnPoint, spawnPoint.transform.position, spawnPoint.GetStartsForward() , m_ballContainer, i, ghostStartTimer);
            ScaleBallToPlayableArea(ball);
        }

        for (int i = 0; i < m_tracks.Count; i++)
        {
            m_tracks[i].ResetBallPositions();
        }
    }

    /// <summary>
    /// Helping hands reduce the number of player spawns: 6 beats with 2 helping hands give 4
    /// spawns, and the fourth raises the last-ball event and highlights every track instead of
    /// lighting another spawn point.
    /// </summary>
    public void Spawn()
    {
        if (m_gameOver || m_spawnPoints.Count <= 0)
        {
            return;
        }

        int currentLevel = LevelManager.Instance.GetCurrentLevel();
        int countToSpawn = m_serverLevel.beats.Length - VideoRewards.GetHelpingHandCount(currentLevel);

        if (m_currentSpawnLocation < countToSpawn)
        {
            if (m_currentSpawnLocation == 0)
            {
                RemoveExample();
            }

            int spawnPointIndex = GetSpawnPointIndexFromSequence();
            var spawnPoint = m_spawnPoints[spawnPointIndex];
            Track track = m_tracks[spawnPoint.GetTrackIndex()];
            
            // Uses the index before it is incremented, so the first ball unmutes layer 0 or
            // progression entry 0.
            SetMusicTrack(m_currentSpawnLocation);
            
            SetSpawnPointOn(m_currentSpawnLocation, false);
            
            Ball ball = track.CreateBall(spawnPoint.transform.position, spawnPoint.GetStartsForward(), m_ballContainer, m_currentSpawnLocation);
            m_balls.Add(ball);
            m_currentSpawnLocation++;
            
            ScaleBallToPlayableArea(ball);

            if (m_currentSpawnLocation >= countToSpawn)
            {
                GameEvents.SendLastBallAddedEvent();

                HighlightAllTracks();
            }
            else
            {
                SetSpawnPointOn(m_currentSpawnLocation, true);
            }

            GameEvents.SendBallAddedEvent();
        }
    }

    /// <summary>
    /// The playable width is the screen width minus 10% on each side. With 8 units of playable
    /// width and a collider radius of 0.5, the diameter is 1/8 = 0.125 of the width, so the scale
    /// is 0.075 / 0.125 = 0.6.
    /// </summary>
    private void ScaleBallToPlayableArea(Ball ball)
    {
        float ballWidth = ball.GetColliderRadius() * 2;

        float xToEdgeSpacing = (float) Screen.width * LEVEL_TO_EDGE_SPACING_FACTOR_X;
        Vector3 bottomLeft = Camera.main.ScreenToWorldPoint(new Vector3(xToEdgeSpacing, 0f, 0f));
        Vector3 topRight = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width - xToEdgeSpacing, Screen.height, 0f));

        float playableWidth = topRight.x - bottomLeft.x;

        float ballWidthPercentage = ballWidth / playableWidth;
        float scaleFactor = PLAYABLE_WIDTH_TO_BALL_DIAMETER_SCALE / ballWidthPercentage;

        ball.gameObject.transform.localScale = new Vector3(scaleFactor, scaleFactor, scaleFactor);
    }

    /// <summary>
    /// Counts beats rather than spawn point objects; returns 0 before Init.
    /// </summary>
    public int GetNumSpawnPoints()
    {
        return m_serverLevel != null && m_serverLevel.beats != null ? m_serverLevel.beats.Length : 0;
    }

    /// <summary>
    /// Records the longest clip length as the pulse cycle and restarts the timer.
    /// </summary>
    public void InitBallsPulsing()
    {
        if (m_soundLayers != null)
        {
            for (int i = 0; i < m_soundLayers.soundLayers.Length; i++)
            {
                float layerLength = m_soundLayers.soundLayers[i].length;
                if (layerLength > m_musicDuration)
                {
                    m_musicDuration = layerLength;
                }
            }
        }
        m_musicTimer = 0f;
    }

    /// <summary>
    /// The timer restarts GAP_AT_END_OF_SHIMMER_ANIM seconds before the longest clip ends; with no
    /// layers (duration -1) it restarts every frame.
    /// </summary>
    public void AnimateBalls()
    {
        m_musicTimer += Time.deltaTime;
        for (int i = 0; i < m_balls.Count; i++) {
            Ball ball = m_balls[i];
            if (m_musicDuration > 0 && ENABLE_BALLS_PULSING)
            {
                // Each ball's phase is shifted by its share of the ball count. With duration 10,
                // timer 5 and two balls, ball 0 gets 0.5 - 0.5 = 0, so sin(0) = 0 and the pulse is
                // 1/20 = 0.05. Mathf.Lerp clamps negative progress to 0.
                float progressInTrack = (1f - (m_musicDuration - m_musicTimer) / m_musicDuration) - (1f/ m_balls.Count * (i + 1));
                float pulse = ((1f + (Mathf.Sin(Mathf.Lerp(0f, 2 * Mathf.PI, progressInTrack)))) / 20f);
                ball.gameObject.transform.localScale = new Vector3(ball.transform.localScale.x + pulse, ball.transform.localScale.y + pulse, ball.transform.localScale.z + pulse);
            } else {
                // While pulsing is disabled, each ball keeps the scale that fits the playable area.
                ScaleBallToPlayableArea(ball);
            }
        }
        if (m_musicTimer >= m_musicDuration - GAP_AT_END_OF_SHIMMER_ANIM) 
        {
            m_musicTimer = 0f;
        }
    }

    /// <summary>
    /// Shows or hides the tracks, the balls and the rendered track images together.
    /// </summary>
    public void EnableTrackAndBalls(bool enable)
    {
        m_trackContainer.gameObject.SetActive(enable);
        m_ballContainer.gameObject.gameObject.SetActive(enable);
        EnableAllRenderedTrackImages(enable);
    }

    /// <summary>
    /// Shows or hides every spawn point at once.
    /// </summary>
    public void EnableSpawnContainter(bool enable)
    {
        m_spawnPointContainer.gameObject.SetActive(enable);
    }
}
