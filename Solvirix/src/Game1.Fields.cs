/*
 * Declares the state that every part of Game1 shares: screen scaling, layout and rule constants,
 * sensor and player tracking, game objects, state flags and timers, textures and sprite-sheet
 * animation state, and video, sound and fonts. The constructor only creates the
 * GraphicsDeviceManager and sets the content root. Initialize then sizes the back buffer to the
 * current display, derives screenScale and the three layout values that depend on it, creates the
 * SpriteBatch and starts the sensor, all before calling base.Initialize. Until Initialize runs,
 * every value derived from screenScale is 0.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Media;
using Microsoft.Research.Kinect.Nui;
using SpriteSheetRuntime;

namespace Solvirix
{
    /// <summary>
    /// This is the main type for your game
    /// </summary>
    public partial class Game1 : Microsoft.Xna.Framework.Game
    {
        /// <summary>
        /// Created in the constructor so that Initialize can set the back buffer size through it.
        /// </summary>
        GraphicsDeviceManager graphics;
        /// <summary>
        /// Created in Initialize and used by every drawing method in DrawPlay.
        /// </summary>
        SpriteBatch spriteBatch;

        #region Screen
        /// <summary>
        /// The layout is 1920 x 1080; every position is multiplied by screenScale.
        /// </summary>
        int screenWidth;
        int screenHeight;
        /// <summary>
        /// Heights are multiplied by this same width ratio, so vertical placement follows the
        /// display's width, not its height.
        /// </summary>
        float screenScale;
        #endregion

        #region Layout and rules
        readonly int[] LEVEL = { 2, 6, 11, 16, 21 };
        /// <summary>
        /// Elements 1 to 20 in their periodic-table places; 0 is an empty cell.
        /// </summary>
        readonly int[,] periodicMap = {
            { 1, 0, 0, 0, 0, 0, 0, 2 },
            { 3, 4, 5, 6, 7, 8, 9, 10 },
            { 11, 12, 13, 14, 15, 16, 17, 18 },
            { 19, 20, 0, 0, 0, 0, 0, 0 } };
        /// <summary>
        /// Screen-space up, since y grows downwards in XNA screen coordinates.
        /// </summary>
        readonly Vector2 UP = new Vector2(0, -1);
        /// <summary>
        /// DrawBots uses this as the 90 fps animation rate of a bot moving at BOT_SPEED.
        /// </summary>
        const int NINTY_DEGREES = 90;
        /// <summary>
        /// This serves as a font threshold, where counts of 100 or more use smallerFont. Cast to
        /// byte, it is also the alpha of the periodic-map fill.
        /// </summary>
        const int THREE_DIGITS = 100;
        /// <summary>
        /// Ten degrees in radians, about 0.1745.
        /// </summary>
        readonly float TARGETING_THRESHOLD = MathHelper.ToRadians(10);
        /// <summary>
        /// DrawBots matches a bot's Speed against BOT_SPEED and PENALTY_BOT_SPEED exactly to pick
        /// 90 or 60 fps; any other speed gives 30.
        /// </summary>
        const float BOT_SPEED = 6f;
        const float PENALTY_BOT_SPEED = 3f;
        const float BOT_SCALE = 0.75f;
        const float PARTICLE_SCALE = 0.75f;
        /// <summary>
        /// Electrons are drawn at two thirds of the other particles' size, and the background
        /// layers multiply both sizes by their own scale.
        /// </summary>
        const float ELECTRON_SCALE = 0.5f;
        const float SECOND_GLOW_FADE = 0.5f;
        int PARTICLE_LIMIT = 10;
        const int BACKGROUND_PARTICLES = 40;
        /// <summary>
        /// These three are assigned in Initialize from screenScale: PERIODIC_BORDER is an 8-pixel
        /// layout inset and PERIODIC_MAP_SCALE is half size. At 1280 wide they come to about 5.33
        /// and 0.333.
        /// </summary>
        float LARGE_BOX_SCALE;
        float PERIODIC_BORDER;
        float PERIODIC_MAP_SCALE;

        readonly Vector2 BOT_TAIL_CENTER = new Vector2(64, 64);
        readonly Vector2 BOT_HAM_CENTER = new Vector2(64, 64);
        readonly Vector2 BOT_TAP_CENTER = new Vector2(64, 64);
        readonly Vector2 BOT_BISC_CENTER = new Vector2(64, 64);
        /// <summary>
        /// Draw origins in texture pixels: each sprite is placed, and rotated, about this point
        /// instead of its top-left corner.
        /// </summary>
        readonly Vector2 PARTICLE_CENTER = new Vector2(16, 16);
        readonly Vector2 BOX_LARGE_CENTER = new Vector2(90, 112);
        readonly Vector2 BOX_LARGE_BACK_CENTER = new Vector2(90, 112);
        readonly Vector2 BOX_MIDDLE_CENTER = new Vector2(90, 112);
        readonly Vector2 BOX_PARTICLE_CENTER = new Vector2(15, 15);
        readonly Vector2 BOX_PARTICLE_BACK_CENTER = new Vector2(191, 85);
        readonly Vector2 BOX_TEST_CENTER = new Vector2(45, 15);
        readonly Vector2 PTABLE_BACK_CENTER = new Vector2(191, 60);
        readonly Vector2 SCORE_BACK_CENTER = new Vector2(60, 112);
        readonly Vector2 CHALLENGE_BACK_CENTER = new Vector2(60, 112);
        readonly Vector2 SCORE_CENTER = new Vector2(15, 30);
        readonly Vector2 PAUSE_BOX_CENTER = new Vector2(40, 40);
        readonly Vector2 WINNER_CENTER = new Vector2(300, 60);

        /// <summary>
        /// Set by BoundsCalculation from the centres and the loaded textures.
        /// </summary>
        float BOT_TAIL_OFFSET, BOT_HAM_OFFSET, BOT_TAP_OFFSET, BOT_BISC_OFFSET, PARTICLE_OFFSET, ELECTRON_OFFSET;
        float BOT_TAIL_BOUNDS, BOT_HAM_BOUNDS, BOT_TAP_BOUNDS, BOT_BISC_BOUNDS, PARTICLE_BOUNDS, ELECTRON_BOUNDS;
        #endregion

        #region Sensor and players
        Runtime nui;
        bool noKinect;
        /// <summary>
        /// Four bytes for each pixel of a 320 by 240 frame, 307200 bytes in all.
        /// </summary>
        byte[] depthData = new byte[320 * 240 * 4];
        Texture2D depthTexture;
        int player1DepthIndex, player2DepthIndex;
        Dictionary<int, SkeletonData> skeletons = new Dictionary<int, SkeletonData>();
        List<SkeletonData> menuSkeleton = new List<SkeletonData>();
        Dictionary<float, SkeletonData> initialPlayers = new Dictionary<float, SkeletonData>();
        Dictionary<int, Player> players = new Dictionary<int, Player>();
        int menuController = -1;
        Random generator = new Random();
        #endregion

        #region Game objects
        /// <summary>
        /// Starts empty, so the bot loops in drawing do nothing, and no side panel or map is drawn,
        /// until bots are assigned.
        /// </summary>
        Bot[] bots = new Bot[0];
        List<Particle> particles = new List<Particle>();
        List<BackgroundParticle> bParticles1 = new List<BackgroundParticle>();
        List<BackgroundParticle> bParticles2 = new List<BackgroundParticle>();
        /// <summary>
        /// The target atom of the round.
        /// </summary>
        int protons, neutrons, electrons;
        int player1Wins, player2Wins, challengeLevel, tieGame;
        /// <summary>
        /// Keyed by proton count. DrawDisplay and DrawPlayerDisplay index these with the target's
        /// protons and with each bot's protons, so every reachable count must be present.
        /// </summary>
        Dictionary<int, string> atomNames = new Dictionary<int, string>();
        Dictionary<int, string> atomSymbols = new Dictionary<int, string>();
        /// <summary>
        /// The neutron and electron counts accepted for each proton count. DrawPlayerDisplay lights
        /// 'Stable' only when both of a bot's counts appear in these lists.
        /// </summary>
        Dictionary<int, List<int>> existingNeutrons = new Dictionary<int, List<int>>();
        Dictionary<int, List<int>> existingElectrons = new Dictionary<int, List<int>>();
        Dictionary<int, AtomFacts> atomFacts = new Dictionary<int, AtomFacts>();
        #endregion

        #region State flags and timers
        bool publisher = true, developer, intro, title, gameIntro = true, initialized;
        bool started, tutorial, quick, challenge, mission, characterSelected, freeze, pKey;
        bool quit, resume, resetGesture, firstTime = true, player1Ready, player2Ready;
        bool menuQuick, menuChallenge, menuExit, menuTutorial;
        bool charZoom, charNibble, charDwarfish, charBot4;
        bool protonIntro, uiIntro, pauseIntro, proceedIntro = true;
        int acceptIntro, movementIntro, collectIntro;
        /// <summary>
        /// Drawing treats only 0 as active play for paused and roundOver; any other value stops the
        /// animations.
        /// </summary>
        int paused, roundOver, gameOver;
        int selectingCharacter = 3;
        string menuCurrent = "", charCurrent = "";
        /// <summary>
        /// DrawBots compares each bot's ReduceSpeedTimer with gameStart, and equal values mean no
        /// grey tint.
        /// </summary>
        DateTime gameStart, gamePause, roundEnd, playersDetected, publisherStart, developerStart;

        bool menuToLoad, loadToMenu, loadToCharSel, loadToPause, loadToMission, missionToLoad, pauseToLoad, pauseToMenu;
        int menuToLoadIndex, loadToMenuIndex = 25, loadToCharSelIndex, loadToPauseIndex, loadToMissionIndex;
        float menuToLoadTimer, loadToMenuTimer, loadToCharSelTimer, loadToPauseTimer, loadToMissionTimer;
        int roundWonIndex, challengeWonIndex;
        float roundWonTimer, challengeWonTimer;
        #endregion

        #region Textures and animations
        Texture2D particleTexture, botTailTexture, botEyeTexture, botHamTexture, botTapTexture, botBiscTexture;
        SpriteSheet botTailSheet, botHamSheet, botTapSheet, botBiscSheet;
        int botTailIndex, botHamIndex, botTapIndex, botBiscIndex;
        float botTailTimer, botHamTimer, botTapTimer, botBiscTimer;
        /// <summary>
        /// The first frame names of each bot sheet, passed to DrawAnimation together with the
        /// matching index and timer.
        /// </summary>
        string botTailFirstIndex = "zoom_00000", botHamFirstIndex = "nibble_00000", botTapFirstIndex = "p3_00000", botBiscFirstIndex = "p4_00000";
        Texture2D pauseBoxTexture;
        SpriteSheet pauseBoxSheet;
        int pauseBoxIndex;
        SpriteSheet scoreABackSheet, scoreBBackSheet, scoreCBackSheet, idleChallengeSheet;
        /// <summary>
        /// Each [2, 2] array holds two stacked animation layers in its first index, for two players
        /// in its second index (PlayerNumber - 1).
        /// </summary>
        int[,] scoreAIndex = new int[2, 2], scoreBIndex = new int[2, 2], scoreCIndex = new int[2, 2], idleChallengeIndex = new int[2, 2];
        float[,] scoreATimer = new float[2, 2], scoreBTimer = new float[2, 2], scoreCTimer = new float[2, 2], idleChallengeTimer = new float[2, 2];
        List<Texture2D> roundWonList, challengeWonList, menuToLoadList, loadToMissionList;

        Texture2D boxParticleTexture, boxParticleBackTexture, boxLargeTexture, boxLargeBackTexture, boxCenterTexture,
            boxCenterScoreBackTexture, boxCenterChallengeTexture, boxCenterChallengeBackTexture, scoreTexture,
            leftPTableBackTexture, rightPTableBackTexture, boxAtomTestTexture, ballAtomTestTexture, boxOutlineTexture, boxFillTexture;
        Texture2D blackOverlayTexture, whiteOverlayTexture;
        Texture2D menuOutlineTexture, missionOutlineTexture, missionPlayerOneTexture, missionPlayerTwoTexture;
        Texture2D pauseOutlineTexture, pauseResumeTexture, pauseResumeTextTexture, pauseQuitTexture, pauseQuitTextTexture,
            pauseTexture, pauseGlowTexture;
        Texture2D endOutlineTexture, endRestartTexture, endRestartTextTexture, endPlayerOneTexture, endPlayerOneGlowTexture,
            endPlayerTwoTexture, endPlayerTwoGlowTexture, endMenuTexture, endMenuTextTexture, endGameOverTexture;
        Texture2D characterOutlineTexture, characterZoomTexture, characterZoomTextTexture, characterNibbleTexture,
            characterNibbleTextTexture, characterDwarfishTexture, characterBiscuitTextTexture, characterBot4Texture, characterTapTextTexture;
        Texture2D menuTutorialTexture, menuQuickPlayTexture, menuChallengeTexture, menuExitTexture, menuTutorialTextTexture,
            menuQuickPlayTextTexture, menuChallengeTextTexture, menuExitTextTexture;
        Texture2D menuPlayer1ActiveTexture, menuPlayer1PassiveTexture, menuPlayer2ActiveTexture, menuPlayer2PassiveTexture;
        Texture2D menuMainGlow, menuSecondGlow;
        Texture2D titleLayoutTexture, titleTexture, titleLeftGlowTexture, titleRightGlowTexture;
        Texture2D tutorialBallTexture, tutorialLayoutTexture, tutorialMenuTexture, tutorialMissionTexture, tutorialLeftTexture,
            tutorialTopTexture, tutorialRightTexture, tutorialBottomTexture, tutorialSide1Texture, tutorialSide2Texture;
        Texture2D tutorialCount1, tutorialCount2, tutorialCount3, tutorialCount4, tutorialCount5, tutorialCount6;
        Texture2D tutorialText1Texture, tutorialText2Texture, tutorialText3Texture, tutorialText4Texture, tutorialText5Texture,
            tutorialText6Texture, yesNoTexture;
        #endregion

        #region Video, sound and fonts
        Texture2D publisherVideoTexture, developVideoTexture, introVideoTexture, titleVideoTexture;
        Video developerVideo, introVideo, titleVideo;
        VideoPlayer videoPlayer;
        AudioEngine audioEngine;
        WaveBank waveBank;
        SoundBank soundBank;
        Cue background, menu, acceptIntroSound, pauseIntroSound, movementIntroSound, protonIntroSound, collectionIntroSound, uiIntroSound;
        SoundEffect menuSound, protonSound, neutronSound, electronSound, penaltySound, roundEndSound, menuMoveDownSound,
            menuMoveUpSound, titleSound;
        /// <summary>
        /// DrawPlayerDisplay chooses between font, smallFont and smallerFont by measured width or
        /// count size. symbols draws the element symbols.
        /// </summary>
        SpriteFont font, largeFont, largerFont, largestFont, smallFont, smallerFont, smallestFont, symbols;
        #endregion

        public Game1()
        {
            graphics = new GraphicsDeviceManager(this);
            // Asset names passed to Content are resolved under this folder.
            Content.RootDirectory = "Content";
        }

        /// <summary>
        /// Sizes the window to the display, makes the sprite batch and starts the sensor.
        /// </summary>
        protected override void Initialize()
        {
            // The back buffer takes the full current resolution of the default display.
            screenWidth = GraphicsAdapter.DefaultAdapter.CurrentDisplayMode.Width;
            screenHeight = GraphicsAdapter.DefaultAdapter.CurrentDisplayMode.Height;
            graphics.PreferredBackBufferWidth = screenWidth;
            graphics.PreferredBackBufferHeight = screenHeight;
            graphics.ApplyChanges();
            // A 1280-wide display gives about 0.6667, and a 1920-wide one gives 1.
            screenScale = screenWidth / 1920f;
            // LARGE_BOX_SCALE equals screenScale. It is used with the large box's width to decide
            // when an element name must fall back to smallFont.
            LARGE_BOX_SCALE = screenScale;
            PERIODIC_BORDER = 8 * screenScale;
            PERIODIC_MAP_SCALE = 0.5f * screenScale;

            // Made before base.Initialize, which in XNA goes on to call LoadContent, so the batch
            // and the sensor exist before content loads.
            spriteBatch = new SpriteBatch(GraphicsDevice);
            InitalizeKinect();

            base.Initialize();
        }
    }
}
