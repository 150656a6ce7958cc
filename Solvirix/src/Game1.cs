/*
 * Loads every texture, sprite sheet, video, font, sound and text data file the game uses, then
 * advances the game by one frame per Update call. LoadContent must run before Update: it creates
 * the depth texture, the XACT audio engine, the cues and the lookup tables of atom names, symbols,
 * stable neutron and electron counts and facts that later frames read. Update first plays a timed
 * splash-and-video intro by switching the publisher, developer, intro and title flags. It then
 * rebuilds the depth texture and sends control to gameplay, tutorial, title or menu updates,
 * chosen by state fields shared across the partial class.
 */
using System;
using System.IO;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using SpriteSheetRuntime;

namespace Solvirix
{
    public partial class Game1 : Game
    {
		/// <summary>
		/// Every asset is loaded once, and cues and tables built here are reused for the life of
		/// the game, so any name or path used below must exist in the content project or the load
		/// will throw.
		/// </summary>
		protected override void LoadContent()
		{
			// Created up front so the depth texture field is never null when Update first disposes
			// it. Its 320 × 240 Color size must match the texture Update rebuilds every frame.
			depthTexture = new Texture2D(GraphicsDevice, 320, 240, false, SurfaceFormat.Color);
            
            particleTexture = Content.Load<Texture2D>("GameImages/particle");
            botTailTexture = Content.Load<Texture2D>("GameImages/zoom_00000");
            botEyeTexture = Content.Load<Texture2D>("GameImages/bot1_Eye");
            // For each bot the sprite sheet is loaded next to its texture, and the index of the
            // sheet's first named frame is looked up once and cached in a field.
            botTailSheet = Content.Load<SpriteSheet>("GameImages/SpriteSheetTailBot");
            botTailIndex = botTailSheet.GetIndex("zoom_00000");
            botHamTexture = Content.Load<Texture2D>("GameImages/nibble_00000");
            botHamSheet = Content.Load<SpriteSheet>("GameImages/SpriteSheetHamBot");
            botHamIndex = botHamSheet.GetIndex("nibble_00000");
            botTapTexture = Content.Load<Texture2D>("GameImages/p3_00000");
            botTapSheet = Content.Load<SpriteSheet>("GameImages/SpriteSheetTapBot");
            botTapIndex = botTapSheet.GetIndex("p3_00000");
            botBiscTexture = Content.Load<Texture2D>("GameImages/p4_00000");
            botBiscSheet = Content.Load<SpriteSheet>("GameImages/SpriteSheetBiscBot");
            botBiscIndex = botBiscSheet.GetIndex("p4_00000");

            pauseBoxTexture = Content.Load<Texture2D>("UIImages/pauseBox/pauseBox");
            pauseBoxSheet = Content.Load<SpriteSheet>("UIImages/pauseBox/SpriteSheetPauseBox");
            pauseBoxIndex = pauseBoxSheet.GetIndex("pauseBox_00000");

            scoreABackSheet = Content.Load<SpriteSheet>("UIImages/scoreA/SpriteSheetScoreA");
            // In each two-by-two index table both columns of a row hold the same frame. The first
            // index picks between frame 00000 and frame 00034, and the second index never changes
            // the result.
            scoreAIndex[0,0] = scoreABackSheet.GetIndex("scoreA_00000");
            scoreAIndex[1,0] = scoreABackSheet.GetIndex("scoreA_00034");
            scoreAIndex[0,1] = scoreABackSheet.GetIndex("scoreA_00000");
            scoreAIndex[1,1] = scoreABackSheet.GetIndex("scoreA_00034");

            scoreBBackSheet = Content.Load<SpriteSheet>("UIImages/scoreB/SpriteSheetScoreB");
            scoreBIndex[0,0] = scoreBBackSheet.GetIndex("scoreB_00000");
            scoreBIndex[1,0] = scoreBBackSheet.GetIndex("scoreB_00034");
            scoreBIndex[0,1] = scoreBBackSheet.GetIndex("scoreB_00000");
            scoreBIndex[1,1] = scoreBBackSheet.GetIndex("scoreB_00034");

            scoreCBackSheet = Content.Load<SpriteSheet>("UIImages/scoreC/SpriteSheetScoreC");
            scoreCIndex[0,0] = scoreCBackSheet.GetIndex("scoreC_00000");
            scoreCIndex[1,0] = scoreCBackSheet.GetIndex("scoreC_00034");
            scoreCIndex[0,1] = scoreCBackSheet.GetIndex("scoreC_00000");
            scoreCIndex[1,1] = scoreCBackSheet.GetIndex("scoreC_00034");

            idleChallengeSheet = Content.Load<SpriteSheet>("UIImages/idleChallenge/SpriteSheetIdleChallenge");
            // The challenge table follows the same layout, with frame 00043 in the second row
            // instead of 00034.
            idleChallengeIndex[0, 0] = idleChallengeSheet.GetIndex("scoreChallenge_00000");
            idleChallengeIndex[1, 0] = idleChallengeSheet.GetIndex("scoreChallenge_00043");
            idleChallengeIndex[0, 1] = idleChallengeSheet.GetIndex("scoreChallenge_00000");
            idleChallengeIndex[1, 1] = idleChallengeSheet.GetIndex("scoreChallenge_00043");

            roundWonList = LargeAnimation("UIImages/winAnimation", 0, "winUI_", 5);
            challengeWonList = LargeAnimation("UIImages/winChallenge", 0, "winUIchallenge_", 5);

            boxParticleTexture = Content.Load<Texture2D>("UIImages/particle");
            boxParticleBackTexture = Content.Load<Texture2D>("UIImages/particleback");
            boxLargeTexture = Content.Load<Texture2D>("UIImages/playerScore");
            boxLargeBackTexture = Content.Load<Texture2D>("UIImages/pSquareBack");
            boxCenterTexture = Content.Load<Texture2D>("UIImages/pSquare");
            boxCenterScoreBackTexture = Content.Load<Texture2D>("UIImages/scoreBack");
            boxCenterChallengeTexture = Content.Load<Texture2D>("UIImages/pSquareChallenge");
            boxCenterChallengeBackTexture = Content.Load<Texture2D>("UIImages/scorebackChallenge");
            scoreTexture = Content.Load<Texture2D>("UIImages/score");
            leftPTableBackTexture = Content.Load<Texture2D>("UIImages/ptable_p1");
            rightPTableBackTexture = Content.Load<Texture2D>("UIImages/ptable_p2");
            boxAtomTestTexture = Content.Load<Texture2D>("UIImages/realTest");
            ballAtomTestTexture = Content.Load<Texture2D>("UIImages/realTestBall");
            boxOutlineTexture = Content.Load<Texture2D>("UIImages/ptableOutline");
            boxFillTexture = Content.Load<Texture2D>("UIImages/ptableFill");

            menuToLoadList = LargeAnimation("MenuImages/MenuToLoad", 30, "menu-load", 4);
            loadToMissionList = LargeAnimation("MenuImages/LoadToMission", 65, "load-mission", 4);

            blackOverlayTexture = Content.Load<Texture2D>("MenuImages/menuDarkBack");
            whiteOverlayTexture = Content.Load<Texture2D>("white");

            menuOutlineTexture = Content.Load<Texture2D>("MenuImages/menuScreen");
            missionOutlineTexture = Content.Load<Texture2D>("MenuImages/missionScreen");
            missionPlayerOneTexture = Content.Load<Texture2D>("MenuImages/missionScreenButton1");
            missionPlayerTwoTexture = Content.Load<Texture2D>("MenuImages/missionScreenButton2");

            pauseOutlineTexture = Content.Load<Texture2D>("MenuImages/pauseScreen");
            pauseResumeTexture = Content.Load<Texture2D>("MenuImages/pauseScreenButton4");
            pauseResumeTextTexture = Content.Load<Texture2D>("MenuImages/pauseScreenResume");
            pauseQuitTexture = Content.Load<Texture2D>("MenuImages/pauseScreenButton5");
            pauseQuitTextTexture = Content.Load<Texture2D>("MenuImages/pauseScreenQuit");
            pauseTexture = Content.Load<Texture2D>("MenuImages/pauseScreenPaused");
            pauseGlowTexture = Content.Load<Texture2D>("MenuImages/pauseGlow");

            endOutlineTexture = Content.Load<Texture2D>("MenuImages/gameoverScreen");
            endRestartTexture = Content.Load<Texture2D>("MenuImages/gameoverScreenButton6");
            endRestartTextTexture = Content.Load<Texture2D>("MenuImages/gameoverScreenRestart");
            endPlayerOneTexture = Content.Load<Texture2D>("MenuImages/endP1Word");
            endPlayerOneGlowTexture = Content.Load<Texture2D>("MenuImages/endP1Glow");
            endPlayerTwoTexture = Content.Load<Texture2D>("MenuImages/endP2Word");
            endPlayerTwoGlowTexture = Content.Load<Texture2D>("MenuImages/endP2Glow");
            endMenuTexture = Content.Load<Texture2D>("MenuImages/gameoverScreenButton7");
            endMenuTextTexture = Content.Load<Texture2D>("MenuImages/gameoverScreenMenu");
            endGameOverTexture = Content.Load<Texture2D>("MenuImages/gameOverScreenGameover");

            characterOutlineTexture = Content.Load<Texture2D>("MenuImages/characterScreen");
            characterZoomTexture = Content.Load<Texture2D>("MenuImages/characterScreen-00");
            characterZoomTextTexture = Content.Load<Texture2D>("MenuImages/characterScreenZoom");
            characterNibbleTexture = Content.Load<Texture2D>("MenuImages/characterScreen-02");
            characterNibbleTextTexture = Content.Load<Texture2D>("MenuImages/characterScreenNibble");
            characterDwarfishTexture = Content.Load<Texture2D>("MenuImages/characterScreen-03");
            characterBiscuitTextTexture = Content.Load<Texture2D>("MenuImages/characterScreenBiscuit");
            characterBot4Texture = Content.Load<Texture2D>("MenuImages/characterScreen-01");
            characterTapTextTexture = Content.Load<Texture2D>("MenuImages/characterScreenTap");

            tutorialBallTexture = Content.Load<Texture2D>("Tutorial/tutorialParticles");

            menuTutorialTexture = Content.Load<Texture2D>("MenuImages/menuScreenButton0");
            menuQuickPlayTexture = Content.Load<Texture2D>("MenuImages/menuScreenButton1");
            menuChallengeTexture = Content.Load<Texture2D>("MenuImages/menuScreenButton2");
            menuExitTexture = Content.Load<Texture2D>("MenuImages/menuScreenButton3");
            menuTutorialTextTexture = Content.Load<Texture2D>("MenuImages/menuScreenTutorial");
            menuQuickPlayTextTexture = Content.Load<Texture2D>("MenuImages/menuScreenQuickplay");
            menuChallengeTextTexture = Content.Load<Texture2D>("MenuImages/menuScreenChallenge");
            menuExitTextTexture = Content.Load<Texture2D>("MenuImages/menuScreenExit");

            menuPlayer1ActiveTexture = Content.Load<Texture2D>("MenuImages/player1-white");
            menuPlayer1PassiveTexture = Content.Load<Texture2D>("MenuImages/player1-grey");
            menuPlayer2ActiveTexture = Content.Load<Texture2D>("MenuImages/player2-white");
            menuPlayer2PassiveTexture = Content.Load<Texture2D>("MenuImages/player2-grey");

            menuMainGlow = Content.Load<Texture2D>("MenuImages/glowPrimary");
            menuSecondGlow = Content.Load<Texture2D>("MenuImages/glowSecondary");

            titleLayoutTexture = Content.Load<Texture2D>("title_00000");
            titleTexture = Content.Load<Texture2D>("MenuImages/titleWords");
            titleLeftGlowTexture = Content.Load<Texture2D>("MenuImages/titleAtom");
            titleRightGlowTexture = Content.Load<Texture2D>("MenuImages/titleBots");

            tutorialLayoutTexture = Content.Load<Texture2D>("Tutorial/tutorialSide");
            tutorialMenuTexture = Content.Load<Texture2D>("Tutorial/tutorialMenu");
            tutorialMissionTexture = Content.Load<Texture2D>("Tutorial/tutorialMissionScreen");
            tutorialLeftTexture = Content.Load<Texture2D>("Tutorial/tutorialMenu-00");
            tutorialTopTexture = Content.Load<Texture2D>("Tutorial/tutorialMenu-01");
            tutorialRightTexture = Content.Load<Texture2D>("Tutorial/tutorialMenu-02");
            tutorialBottomTexture = Content.Load<Texture2D>("Tutorial/tutorialMenu-03");
            tutorialSide1Texture = Content.Load<Texture2D>("Tutorial/tutorialSide-01");
            tutorialSide2Texture = Content.Load<Texture2D>("Tutorial/tutorialSide-02");
            tutorialCount1 = Content.Load<Texture2D>("Tutorial/tutorialCount1");
            tutorialCount2 = Content.Load<Texture2D>("Tutorial/tutorialCount2");
            tutorialCount3 = Content.Load<Texture2D>("Tutorial/tutorialCount3");
            tutorialCount4 = Content.Load<Texture2D>("Tutorial/tutorialCount4");
            tutorialCount5 = Content.Load<Texture2D>("Tutorial/tutorialCount5");
            tutorialCount6 = Content.Load<Texture2D>("Tutorial/tutorialCount6");
            tutorialText1Texture = Content.Load<Texture2D>("Tutorial/tutorialText1");
            tutorialText2Texture = Content.Load<Texture2D>("Tutorial/tutorialText2");
            tutorialText3Texture = Content.Load<Texture2D>("Tutorial/tutorialText3");
            tutorialText4Texture = Content.Load<Texture2D>("Tutorial/tutorialText4");
            tutorialText5Texture = Content.Load<Texture2D>("Tutorial/tutorialText5");
            tutorialText6Texture = Content.Load<Texture2D>("Tutorial/tutorialText6");
            yesNoTexture = Content.Load<Texture2D>("Tutorial/yesNoTexture");

			// Runs only after all the textures above are loaded.
			BoundsCalculation();

            publisherVideoTexture = Content.Load<Texture2D>("publisher");
            developerVideo = Content.Load<Video>("developer-100-audio-720");
            introVideo = Content.Load<Video>("intro-30-audio-720");
            titleVideo = Content.Load<Video>("title-100-audio-720");
            // One VideoPlayer is shared by the developer, intro and title videos, which Update
            // plays one after another and tracks through its State.
            videoPlayer = new VideoPlayer();
            
            // The XACT engine is built from the global settings file first, because both the wave
            // bank and the sound bank take the engine in their constructors. Update must call
            // audioEngine.Update every frame for these cues to keep playing.
            audioEngine = new AudioEngine("Content/Music/AtomBotsAudio.xgs");
            waveBank = new WaveBank(audioEngine, "Content/Music/Music.xwb");
            soundBank = new SoundBank(audioEngine, "Content/Music/Music.xsb");

            // Each GetCue call returns its own Cue instance, so acceptIntroSound and
            // collectionIntroSound are separate cues even though they share a name, as are
            // background and uiIntroSound.
            background = soundBank.GetCue("atom botsloop1");
            menu = soundBank.GetCue("MenuPad5");
            acceptIntroSound = soundBank.GetCue("gameMusicTestTrack1");
            pauseIntroSound = soundBank.GetCue("gameMusicTestTrack2");
            movementIntroSound = soundBank.GetCue("gameMusicTestTrack3");
            protonIntroSound = soundBank.GetCue("gameMusicTestTrack4");
            collectionIntroSound = soundBank.GetCue("gameMusicTestTrack1");
            uiIntroSound = soundBank.GetCue("atom botsloop1");

            MediaPlayer.IsRepeating = true;
            // The media player volume reuses the SECOND_GLOW_FADE constant.
            MediaPlayer.Volume = SECOND_GLOW_FADE;
            
            // Each intro cue is started and at once paused, so later code can pause or resume it.
            // Update pauses all six of them every gameplay frame.
            acceptIntroSound.Play();
            acceptIntroSound.Pause();
            pauseIntroSound.Play();
            pauseIntroSound.Pause();
            movementIntroSound.Play();
            movementIntroSound.Pause();
            protonIntroSound.Play();
            protonIntroSound.Pause();
            collectionIntroSound.Play();
            collectionIntroSound.Pause();
            uiIntroSound.Play();
            uiIntroSound.Pause();

            menuSound = Content.Load<SoundEffect>("Sounds/Click");
            protonSound = Content.Load<SoundEffect>("Sounds/Particle2");
            neutronSound = Content.Load<SoundEffect>("Sounds/Particle3");
            electronSound = Content.Load<SoundEffect>("Sounds/Particle1");
            penaltySound = Content.Load<SoundEffect>("Sounds/Particle5");
            roundEndSound = Content.Load<SoundEffect>("LevelEnd1");
            menuMoveDownSound = Content.Load<SoundEffect>("MovingBox1");
            menuMoveUpSound = Content.Load<SoundEffect>("MovingBox3");
            titleSound = Content.Load<SoundEffect>("OpenPad1");

            font = Content.Load<SpriteFont>("DefaultFont");
            largeFont = Content.Load<SpriteFont>("LargeFont");
            largerFont = Content.Load<SpriteFont>("LargerFont");
            largestFont = Content.Load<SpriteFont>("LargestFont");
            smallFont = Content.Load<SpriteFont>("SmallFont");
            smallerFont = Content.Load<SpriteFont>("SmallerFont");
            smallestFont = Content.Load<SpriteFont>("SmallestFont");

            symbols = Content.Load<SpriteFont>("Symbols");

            // AtomNames.txt is tab-separated: atom number, name, symbol. A line such as
            // "6\tCarbon\tC" stores key 6 with name Carbon and symbol C. Fields after the third
            // are ignored.
            StreamReader namesReader = new StreamReader("Content/AtomNames.txt");
            string line;
            string[] fields;
            int atomNumber;

            while ((line = namesReader.ReadLine()) != null)
            {
                fields = line.Split('\t');
                // Lines with fewer than three fields, such as blank lines, are skipped. A
                // non-numeric first field makes Convert.ToInt32 throw a FormatException.
                if (fields.Length > 2)
                {
                    atomNumber = Convert.ToInt32(fields[0]);
                    atomNames.Add(atomNumber, fields[1]);
                    atomSymbols.Add(atomNumber, fields[2]);
                }
            }
            namesReader.Close();

            // StableNeutrons.txt holds an atom number followed by any number of tab-separated
            // neutron counts. A line "6\t6\t7" stores key 6 with the list [6, 7].
            StreamReader neutronReader = new StreamReader("Content/StableNeutrons.txt");
            line = null;
            fields = null;

            while ((line = neutronReader.ReadLine()) != null)
            {
                fields = line.Split('\t');
                // A line needs at least one count after the atom number, so every stored list has
                // one or more entries.
                if (fields.Length > 1)
                {
                    atomNumber = Convert.ToInt32(fields[0]);
                    List<int> neutronCounts = new List<int>();
                    // Fields are read from index 1 onward because index 0 is the atom number
                    // itself.
                    for (int i = 1; i < fields.Length; i++)
                        neutronCounts.Add(Convert.ToInt32(fields[i]));
                    existingNeutrons.Add(atomNumber, neutronCounts);
                }
            }
            neutronReader.Close();

            // StableElectrons.txt uses the same layout and rules as the neutron file, filling
            // existingElectrons.
            StreamReader electronReader = new StreamReader("Content/StableElectrons.txt");
            line = null;
            fields = null;

            while ((line = electronReader.ReadLine()) != null)
            {
                fields = line.Split('\t');
                if (fields.Length > 1)
                {
                    atomNumber = Convert.ToInt32(fields[0]);
                    List<int> electronCounts = new List<int>();
                    for (int i = 1; i < fields.Length; i++)
                        electronCounts.Add(Convert.ToInt32(fields[i]));
                    existingElectrons.Add(atomNumber, electronCounts);
                }
            }
            electronReader.Close();

            // AtomFacts.txt is split on colons rather than tabs, so no fact text may itself
            // contain a colon.
            StreamReader factsReader = new StreamReader("Content/AtomFacts.txt");
            line = null;
            fields = null;

            while ((line = factsReader.ReadLine()) != null)
            {
                fields = line.Split(':');
                // Lines without a colon are skipped. Any line that has one must carry eight
                // fields: the atom number and seven texts, passed in order to the AtomFacts
                // constructor.
                if (fields.Length > 1)
                {
                    atomNumber = Convert.ToInt32(fields[0]);
                    AtomFacts facts = new AtomFacts(atomNumber, fields[1], fields[2], fields[3], fields[4], fields[5], fields[6], fields[7]);
                    atomFacts.Add(atomNumber, facts);
                }
            }
            factsReader.Close();

            // The background and menu cues are primed last, in the same play-then-pause way. This
            // is why Update can check IsPaused and call Resume on them.
            background.Play();
            background.Pause();
            menu.Play();
            menu.Pause();
		}
        protected override void UnloadContent()
        {
        }
		/// <summary>
		/// Runs once per frame. It handles input, then the intro chain, then the depth texture,
		/// then exactly one branch of the game-state tree, and finally pumps the XACT engine.
		/// </summary>
		protected override void Update(GameTime gameTime)
		{
			// The Back button on the first gamepad ends the game from any state.
			if (GamePad.GetState(PlayerIndex.One).Buttons.Back == ButtonState.Pressed)
			{
				this.Exit();
			}

            // Keyboard input is polled every frame before any state flag is read, so keys pressed
            // this frame can affect the branch taken below.
            KeyboardListeners();

            // The intro is a chain of flags, each block handing over to the next. Because the
            // blocks are checked in order in the same frame, a handover also starts the next stage
            // at once.
            if (publisher == true)
            {
                // DateTime.MinValue marks the start time as not yet set, so the clock starts on
                // the first frame the publisher stage is active.
                if (publisherStart == DateTime.MinValue) //Uninitialized
                {
                    publisherStart = DateTime.Now;
                }

                // After more than 4 seconds the publisher stage ends. If publisherStart was
                // 10:00:00.0, a frame at 10:00:04.1 sets developer, and the developer block below
                // starts its video in that same frame.
                if (DateTime.Now.Subtract(publisherStart).TotalSeconds > 4)
                {
                    publisher = false;
                    developer = true;
                }
            }

            if (developer == true)
            {
                if (developerStart == DateTime.MinValue) //Uninitialized
                {
                    // The developer video is started only once, on the frame its start time is
                    // recorded.
                    videoPlayer.Play(developerVideo);
                    developerStart = DateTime.Now;
                }

                // The developer stage ends after 6 seconds of wall-clock time measured from when
                // its video started, not when the video reports it has finished.
                if (DateTime.Now.Subtract(developerStart).TotalSeconds > 6)
                {
                    developer = false;
                    intro = true;
                }
            }

            // The intro stage lasts a single frame. It starts the intro video, moves the chain on
            // to title, and resumes the menu cue if it is paused.
            if (intro == true)
            {
                videoPlayer.Play(introVideo);
                intro = false;
                title = true;

                if (menu.IsPaused)
                    menu.Resume();
            }

            // The title video waits until the player reports Stopped, that is, until the intro
            // video has ended. Clearing title then stops this block from starting the video again.
            if (gameIntro == true && developer == false && publisher == false && intro == false && title == true && videoPlayer.State == MediaState.Stopped)
            {
                videoPlayer.Play(titleVideo);
                roundEndSound.Play();

                title = false;
            }

            // When the title video has also stopped, the intro chain is over. Setting initialized
            // here ends the game-start calls in the Initialize region, and clearing gameIntro
            // opens the main state updates.
            if (gameIntro == true && developer == false && publisher == false && intro == false && title == false && videoPlayer.State == MediaState.Stopped)
            {
                gameIntro = false;
                title = true;
                initialized = true;
            }
            
            if (gameIntro == false)
            {
                // With no graphics device, the frame returns early. The state updates,
                // audioEngine.Update and base.Update are then all skipped for that frame.
                if (GraphicsDevice == null)
                    return;

                // The depth texture is rebuilt every frame from depthData once the intro is over;
                // the previous frame's texture is released first.
                depthTexture.Dispose();
                depthTexture = null;

                depthTexture = new Texture2D(GraphicsDevice, 320, 240, false, SurfaceFormat.Color);
                // depthData must supply 320 × 240 = 76,800 elements to fill the new texture.
                depthTexture.SetData(depthData);
            }

            #region GameState
            #region Initialize
            // UpdateGameStart runs every frame while initialized is false and initialPlayers is
            // null or holds exactly two entries. For example, a count of 1 skips it.
            if ((initialPlayers == null || initialPlayers.Count == 2) && !initialized)
            {
                UpdateGameStart();
                initialized = false;
            }
            #endregion
            
            // While freeze is set or the intro is still running, no game state advances. Only the
            // audio engine and base update below still run.
            if (!freeze && !gameIntro)
            {
                #region Late Game
                // Once started is set, the match flow runs. Otherwise control goes to tutorial,
                // title or menu.
                if (started == true)
                {
                    #region ToCharacter
                    if (characterSelected == false)
                    {
                        // Character selection is held back while either the menu-to-load or
                        // load-to-character transition is running.
                        if (loadToCharSel == false && menuToLoad == false)
                            CharacterSelection();
                    }
                    #endregion
                    #region ToMission
                    else if (mission == true)
                    {
                        MissionStatement();
                        // While the mission statement is shown, the XACT global variable
                        // MusicTrackVolume is set to 0 each frame.
                        audioEngine.SetGlobalVariable("MusicTrackVolume", 0);
                    }
                    #endregion

                    #region Round
                    // roundOver, gameOver and paused are integers treated as active when non-zero.
                    // They are checked independently, so more than one of these handlers can run
                    // in the same frame.
                    if (roundOver != 0)
                    {
                        RoundOver();
                    }
                    #endregion
                    #region Game
                    if (gameOver != 0)
                    {
                        GameOver();
                    }
                    #endregion

                    #region Paused
                    // Pause runs only when the load-to-pause transition is not in progress.
                    if (paused != 0 && loadToPause == false)
                    {
                        Pause();
                    }
                    #endregion

                    #region ToMenu
                    // While the pause-to-load transition runs, players and the simulation are not
                    // updated and the background cue is paused instead.
                    if (pauseToLoad == false)
                    {
                        UpdatePlayers();

                        // The world moves only when no overlay state is active: not quitting, not
                        // paused, no round or game over, and no mission screen.
                        if (quit == false && paused == 0 && roundOver == 0 && gameOver == 0 && mission == false)
                        {
                            // During play the background loop is resumed and the menu and intro
                            // cues are paused every frame. A cue started elsewhere therefore stops
                            // as soon as normal play resumes.
                            if (background.IsPaused)
                                background.Resume();

                            menu.Pause();
                            uiIntroSound.Pause();
                            acceptIntroSound.Pause();
                            collectionIntroSound.Pause();
                            movementIntroSound.Pause();
                            protonIntroSound.Pause();
                            pauseIntroSound.Pause();
                            // roundEnd is reset to gameStart on every frame of active play.
                            roundEnd = gameStart;
                            // Bots move first, then the particle list and particles update, then
                            // collisions are tested against the new positions, and the background
                            // is updated last.
                            UpdateBots();
                            UpdateParticleList();
                            UpdateParticles();
                            CheckCollisions();
                            UpdateBackground();
                        }
                        // Player status and list updates run even when the world is halted by an
                        // overlay, as long as the pause-to-load transition is not running.
                        UpdatePlayerStatus();
                        UpdatePlayerList();
                    }
                    else
                        background.Pause();
                    #endregion
                }
                #endregion

                #region T & E
                else
                {
                    #region Tutorial
                    // The tutorial does nothing until initialized has been set at the end of the
                    // intro chain.
                    if (tutorial == true)
                    {
                        if (initialized == true)
                        {
                            UpdatePlayers();
                            Tutorial();

                            if (paused != 0 && loadToPause == false)
                                Pause();

                            // The tutorial opens stages using its counters. With acceptIntro at 3
                            // and movementIntro at 1, only the bots move. With movementIntro at 3
                            // and collectIntro at 0, bots, particles and collisions all update.
                            // Since one window needs movementIntro at most 2 and the other needs
                            // more than 2, the two never run in the same frame.
                            if (movementIntro <= 2 && acceptIntro > 2)
                            {
                                UpdateBots();
                            }

                            if (collectIntro <= 2 && movementIntro > 2)
                            {
                                UpdateBots();
                                // In this stage particles are updated before the particle list,
                                // the reverse of the order used in the match flow.
                                UpdateParticles();
                                UpdateParticleList();
                                CheckCollisions();
                            }

                            UpdatePlayerStatus();
                            UpdatePlayerList();
                        }
                    }
                    #endregion
                    #region Title
                    else if (title == true)
                    {
                        // On the title screen the title is updated alongside the player input,
                        // status and list updates.
                        UpdateTitle();
                        UpdatePlayers();
                        UpdatePlayerStatus();
                        UpdatePlayerList();
                    }
                    #endregion
                    #region Play
                    else
                    {
                        // The main menu is updated only while the pause-to-menu transition is not
                        // running. The menu cue is resumed if it is paused.
                        if (pauseToMenu == false)
                        {
                            if (menu.IsPaused)
                                menu.Resume();

                            UpdatePlayers();
                            UpdatePlayerStatus();
                            UpdatePlayerList();
                            UpdateGameMenu();
                        }
                    }
                    #endregion
                }
                #endregion
            }
            #endregion

            // The XACT engine is updated once per frame after all state changes, so the cue
            // pauses, resumes and global variables set above take effect.
            audioEngine.Update();
			base.Update(gameTime);
		}
    }
}
