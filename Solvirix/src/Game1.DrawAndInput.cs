/*
 * Renders whichever screen the boolean state flags select: the publisher, developer, intro and
 * title videos, the title and main menu, the tutorial stages, or the running game. It also turns
 * Kinect depth and skeleton frames into a colored player image and a set of tracked players, and
 * handles keyboard shortcuts and gesture-driven menus. Depth frames become an RGBA byte array
 * stored in depthData, and two player-index slots persist from frame to frame so each person keeps
 * a color. Skeleton frames rebuild the skeleton collections on every frame and assign left and
 * right players once two people have been tracked for more than 500 ms. Menus read the controlling
 * player's right forearm angle to pick a wedge-shaped button and need a raised left hand held for
 * two seconds to activate it.
 */
#region Using Statements
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Microsoft.Research.Kinect.Nui;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
#endregion

namespace Solvirix
{
    public partial class Game1 : Microsoft.Xna.Framework.Game
    {
        #region General
        /// <summary>
        /// Tests the state flags in a fixed order instead of choosing one screen, so more than one
        /// block can draw in the same frame, for example a video block together with the non-intro
        /// block. Each video block opens and closes its own sprite batch; every other screen shares
        /// the single batch opened inside the !gameIntro block.
        /// </summary>
        protected override void Draw(GameTime gameTime)
        {
            // Time since last frame
            float delta = (float)gameTime.ElapsedGameTime.TotalSeconds;
            // Frame clearing 
            GraphicsDevice.Clear(Color.Black);

            if (publisher)
            {
                // realHeight is the 1080-line design height after scaling, and yBuffer is half of
                // the leftover height, which centers the layout vertically. For example,
                // screenHeight 900 and screenScale 0.75 give realHeight 810, leftover 90 and
                // yBuffer 45. If the screen is shorter than the scaled layout, yBuffer is negative
                // and the layout shifts up.
                float realHeight = 1080 * screenScale;
                float yBuffer = screenHeight - realHeight;

                if (yBuffer != 0)
                    yBuffer = yBuffer/2;

                // The white overlay is drawn first at native size, so the scaled and letterboxed
                // video drawn after it appears on top.
                spriteBatch.Begin();
                    //fade in background
                    spriteBatch.Draw(whiteOverlayTexture, Vector2.Zero, null, Color.White, 0, Vector2.Zero, 1, 0, 0);
                    //Intro video
                    spriteBatch.Draw(publisherVideoTexture, new Vector2(0, yBuffer), null, Color.White, 0, Vector2.Zero, screenScale, SpriteEffects.None, 0);
                spriteBatch.End();
            }

            if (developer)
            {
                // A frame is fetched only while the player is not stopped, so after the video ends
                // the last fetched frame stays in developVideoTexture and keeps being drawn.
                if (videoPlayer.State != MediaState.Stopped)
                    developVideoTexture = videoPlayer.GetTexture();

                float realHeight = 1080 * screenScale;
                float yBuffer = screenHeight - realHeight;

                if (yBuffer != 0)
                    yBuffer = yBuffer / 2;

                if (developVideoTexture != null)
                {
                    spriteBatch.Begin();
                        // The video is drawn at 1.5 times screenScale. For example, a 1280-wide
                        // frame at screenScale 1 covers 1920 pixels.
                        spriteBatch.Draw(developVideoTexture, new Vector2(0, yBuffer), null, Color.White, 0, Vector2.Zero, screenScale * 1.5f, SpriteEffects.None, 0);
                    spriteBatch.End();
                }
            }

            // Requiring both splash flags to be false keeps the intro video from drawing in the
            // same frame as the publisher or developer video.
            if (gameIntro && !publisher && !developer)
            {
                if (videoPlayer.State != MediaState.Stopped)
                    introVideoTexture = videoPlayer.GetTexture();

                float realHeight = 1080 * screenScale;
                float yBuffer = screenHeight - realHeight;

                if (yBuffer != 0)
                    yBuffer = yBuffer / 2;

                if (introVideoTexture != null)
                {
                    spriteBatch.Begin();
                        spriteBatch.Draw(introVideoTexture, new Vector2(0, yBuffer), null, Color.White, 0, Vector2.Zero, screenScale * 1.5f, SpriteEffects.None, 0);
                    spriteBatch.End();
                }
            }

            // This block checks only title and not gameIntro, so the title video can draw in the
            // same frame as the title screen further down, which is drawn in its own batch
            // afterwards and therefore lies on top.
            if (title)
            {
                if (videoPlayer.State != MediaState.Stopped)
                    titleVideoTexture = videoPlayer.GetTexture();

                float realHeight = 1080 * screenScale;
                float yBuffer = screenHeight - realHeight;

                if (yBuffer != 0)
                    yBuffer = yBuffer / 2;

                if (titleVideoTexture != null)
                {
                    spriteBatch.Begin();
                        spriteBatch.Draw(titleVideoTexture, new Vector2(0, yBuffer), null, Color.White, 0, Vector2.Zero, screenScale * 1.5f, SpriteEffects.None, 0);
                    spriteBatch.End();
                }
            }

            // All non-video screens are drawn into the one batch begun here and ended after the
            // screen switch. The Draw* helpers are called between those two calls, and whatever is
            // drawn later in the batch lands on top.
            if (!gameIntro)
            {
                // Calculate the vertical buffer
                float realHeight = 1080 * screenScale;
                float yBuffer = screenHeight - realHeight;

                if (yBuffer != 0)
                    yBuffer = yBuffer / 2;

                spriteBatch.Begin();
                // Error if Kinect is missing
                if (noKinect)
                    ErrorKinect();

                // If the game has begun
                if (started)
                {
                    // And it is not gameOver
                    if (gameOver == 0)
                    {
                        // Draw game sprites
                        DrawBackground();
                        // Order sets layering: particles sit under the bots, and the display and
                        // map are drawn over both. The transition, selection, mission and pause
                        // layers that follow cover all of them.
                        DrawParticles();
                        DrawBots(delta);
                        DrawDisplay(delta);
                        DrawMap();

                        // If the game isn't over, but a bot has scored
                        if (roundOver != 0)
                            DrawRoundEnd(delta);

                        // If transitioning through game menus
                        if (menuToLoad)
                            DrawMenuToLoad(delta);
                        else if (loadToCharSel)
                            DrawLoadToCharSel(delta);
                        else if (!characterSelected)
                        {
                            // If players are selecting characters
                            DrawCharacterSelection(delta);
                            // depthTexture is placed at design position (1611, 67), scaled to 0.81
                            // of screenScale and mirrored horizontally. The same call is repeated
                            // on the pause, game-end and main-menu screens so the player image
                            // appears wherever gestures are read.
                            spriteBatch.Draw(depthTexture, new Vector2(1611 * screenScale, 67 * screenScale + yBuffer), null, Color.White, 0, Vector2.Zero, screenScale * 0.81f, SpriteEffects.FlipHorizontally, 0);
                        }
                        else if (loadToMission)
                            DrawLoadToMission(delta);
                        else if (mission)
                            DrawMission();
                        else if (missionToLoad)
                            DrawMissionToLoad(delta);


                        // If the game isn't over draw the pause buttons
                        DrawPauseIcon(delta);

                        // If the game is paused
                        if (paused != 0)
                        {
                            // If transitioning to menus, draw the menu load screen
                            if (loadToPause)
                                DrawLoadToPause(delta);
                            else // Otherwise draw the pause menu
                            {
                                DrawPause();
                                spriteBatch.Draw(depthTexture, new Vector2(1611 * screenScale, 67 * screenScale + yBuffer), null, Color.White, 0, Vector2.Zero, screenScale * 0.81f, SpriteEffects.FlipHorizontally, 0);
                            }
                        }
                    }
                    else // If the game is over
                    {
                        // Draw the game ending screen
                        DrawGameEnd();
                        spriteBatch.Draw(depthTexture, new Vector2(1611 * screenScale, 67 * screenScale + yBuffer), null, Color.White, 0, Vector2.Zero, screenScale * 0.81f, SpriteEffects.FlipHorizontally, 0);
                    }
                }
                else if (tutorial)
                {
                    // The tutorial stages form an else-if chain, so only the first unfinished
                    // stage draws. The counters count as finished once they pass 2, while
                    // protonIntro and uiIntro count as finished once true. When every stage is
                    // done and pauseIntro is false, no stage draws.
                    if (acceptIntro <= 2)
                    {
                        DrawTutorialAccept();
                    }
                    else if (movementIntro <= 2)
                    {
                        DrawBots(delta);
                        DrawTutorialMovement();
                    }
                    else if (!protonIntro)
                    {
                        DrawProtonTutorial();
                    }
                    else if (collectIntro <= 2)
                    {
                        DrawParticles();
                        DrawBots(delta);
                        DrawTutorialCollect();
                    }
                    else if (!uiIntro)
                    {
                        DrawUIIntro();
                    }
                    else if (pauseIntro)
                    {
                        DrawPauseIntro();
                        DrawPauseIcon(delta);
                    }

                    // The pause layers and the menu transition are drawn after the stage, so they
                    // cover it.
                    if (loadToPause)
                        DrawLoadToPause(delta);
                    else if (paused != 0)
                        DrawPause();
                    if (menuToLoad)
                        DrawMenuToLoad(delta);
                }
                else if (!title)
                {
                    // The transition overlays are drawn before DrawMenu, so the menu itself lies
                    // on top. While pauseToMenu is set the menu is skipped and only the overlays
                    // draw.
                    if (menuToLoad)
                        DrawMenuToLoad(delta);
                    else if (loadToMenu)
                        DrawLoadToMenu(delta);

                    if (!pauseToMenu)
                    {
                        DrawMenu();
                        spriteBatch.Draw(depthTexture, new Vector2(1611 * screenScale, 67 * screenScale + yBuffer), null, Color.White, 0, Vector2.Zero, screenScale * 0.81f, SpriteEffects.FlipHorizontally, 0);
                    }
                }
                else // Title screen
                {
                    
                    spriteBatch.Draw(titleLayoutTexture, new Vector2(0, yBuffer), null, Color.White, 0, Vector2.Zero, screenScale, SpriteEffects.None, 0);
                    Texture2D menuPlayerOne = menuPlayer1PassiveTexture,
                        menuPlayerTwo = menuPlayer2PassiveTexture;
                    Color menuPlayerColorOne = Color.White,
                        menuPlayerColorTwo = Color.White;

                    // A count of 1 lights only the player-one badge in cyan, and a count of
                    // exactly 2 also lights player two in orange-red. skeletons is only filled
                    // once initialized is set, so before that both badges stay passive.
                    if (skeletons.Count > 0)
                    {
                        menuPlayerOne = menuPlayer1ActiveTexture;
                        menuPlayerColorOne = Color.Cyan;
                    }
                    if (skeletons.Count == 2)
                    {
                        menuPlayerTwo = menuPlayer2ActiveTexture;
                        menuPlayerColorTwo = Color.OrangeRed;
                    }

                    spriteBatch.Draw(menuPlayerOne, new Vector2(444 * screenScale, 477 * screenScale + yBuffer), null, menuPlayerColorOne, 0, Vector2.Zero,
                            screenScale, SpriteEffects.None, 0);
                    spriteBatch.Draw(menuPlayerTwo, new Vector2(1185 * screenScale, 550 * screenScale + yBuffer), null, menuPlayerColorTwo, 0, Vector2.Zero,
                        screenScale, SpriteEffects.None, 0);

                    if (loadToMenu)
                    {
                        DrawLoadToMenu(delta);
                    }
                }

                spriteBatch.End();
                spriteBatch.Begin();
                spriteBatch.End();
            }

            // Lets the base Game class draw its registered drawable components after the screen
            // content.
            base.Draw(gameTime);
        }

        /// <summary>
        /// Runs for every Kinect depth frame. The frame is skipped during the intro videos, so
        /// depthData keeps its previous array until then. Otherwise it is replaced by a fresh array
        /// each frame.
        /// </summary>
        private void nui_DepthFrameReady(object sender, ImageFrameReadyEventArgs e)
        {            
            if (!gameIntro)
            {
                // Generate color data for depth frame
                depthData = GenerateColoredBytes(e.ImageFrame);
            }
        }
        /// <summary>
        /// Converts the Kinect depth frame into RGBA color frame with players colored
        /// </summary>
        /// <param name="imageFrame">The depth image data to convert</param>
        private byte[] GenerateColoredBytes(ImageFrame imageFrame)
        {
            // Each source pixel is two bytes: the low three bits of the first byte hold the player
            // index (0 means no player) and the remaining bits hold the distance. The output has
            // four bytes per pixel, of which only the first three are written, so the fourth stays
            // 0.
            int height = imageFrame.Image.Height;
            int width = imageFrame.Image.Width;            

            // Depth data for each pixel
            byte[] depthData = imageFrame.Image.Bits;

            // colorFrame contains color information for all pixels in image
            // Height x Width x 4 (Red, Green, Blue, empty byte)
            Byte[] colorFrame = new Byte[imageFrame.Image.Height * imageFrame.Image.Width * 4];

            // hardcoded locations to Red, Green, Blue (RGB) index positions       
            const int BlueIndex = 2;
            const int GreenIndex = 1;
            const int RedIndex = 0;

            // loop through all distances
            // pick a RGB color based on distance
            int depthIndex = 0;


            // found1 and found2 record whether the players in the two slots appear anywhere in
            // this frame; player1DepthIndex and player2DepthIndex are fields and carry over
            // between frames.
            bool found1 = false;
            int player1Column = 0;

            bool found2 = false;
            int player2Column = 0;

            for (int y = 0; y < height; y++)
            {
                int heightOffset = y * width;

                for (int x = 0; x < width; x++)
                {
                    // For width 320, pixel (x=0, y=0) writes at (320-0-1+0)*4 = 1276, the last
                    // pixel of row 0. Source column x therefore lands at output column width-1-x.
                    int data = (width - x - 1 + heightOffset) * 4; // received deep kinect data is automatically mirrored, so it has to be flipped back (width - x) * 4.

                    // The value stored in player is the pixel's distance, not its player index; it
                    // only feeds the gray intensity.
                    int player = GetDistanceWithPlayerIndex(depthData[depthIndex], depthData[depthIndex + 1]);

                    // Gray Scaling
                    byte intensity = CalculateIntensityFromDepth(player, 850, 3150);
                    colorFrame[data + RedIndex] = intensity;
                    colorFrame[data + GreenIndex] = intensity;
                    colorFrame[data + BlueIndex] = intensity;
                    

                    // A nonzero index fills slot 1 only if slot 1 is empty and slot 2 does not
                    // already hold that index, and slot 2 is filled the same way. An index that
                    // has just claimed slot 1 therefore fails the slot-2 test, so one person never
                    // occupies both slots.
                    if (GetPlayerIndex(depthData[depthIndex]) != 0)
                    {
                        if (player1DepthIndex == 0 && player2DepthIndex != GetPlayerIndex(depthData[depthIndex]))
                        {
                            player1DepthIndex = GetPlayerIndex(depthData[depthIndex]);
                            // player1Column and player2Column hold the x of the first hit. They are
                            // 0 both when the player was hit at column 0 and when there was no
                            // hit, so they only decide the swap below.
                            player1Column = x;
                        }

                        if (player2DepthIndex == 0 && player1DepthIndex != GetPlayerIndex(depthData[depthIndex]))
                        {
                            player2DepthIndex = GetPlayerIndex(depthData[depthIndex]);
                            player2Column = x;
                        }
                        
                    }

                    // On the title screen, if slot 1's first hit has a larger source column than
                    // slot 2's, the slots are swapped so slot 1 belongs to the smaller column.
                    // Both columns are only set when their slot is claimed in this frame. A slot
                    // held over from an earlier frame leaves its column at 0, so the swap acts
                    // only when both slots are claimed in the same frame.
                    if (title)
                    {
                        if (player1Column > player2Column && player2Column != 0)
                        {
                            int temp = player1DepthIndex;
                            player1DepthIndex = player2DepthIndex;
                            player2DepthIndex = temp;
                            temp = player1Column;
                            player1Column = player2Column;
                            player2Column = temp;
                        }
                    }

                    // Slot-1 pixels lose their red channel, leaving green and blue at the gray
                    // intensity. Slot-2 pixels get the treatment in the else branch below.
                    if (GetPlayerIndex(depthData[depthIndex]) == player1DepthIndex && player1DepthIndex != 0)
                    {
                        colorFrame[data + RedIndex] = 0;
                        found1 = true;
                    }
                    else if (GetPlayerIndex(depthData[depthIndex]) == player2DepthIndex && player2DepthIndex != 0)
                    {
                        colorFrame[data + BlueIndex] = 0;
                        // Slot-2 pixels keep red at the gray intensity, lose blue, and get green
                        // scaled down from red. For example, red 200 gives green 54.
                        colorFrame[data + GreenIndex] = (byte)(colorFrame[data + RedIndex] * 0.27058823529411763);
                        found2 = true;
                    }
                    // Any pixel left gray (equal red, green and blue), which includes every pixel
                    // with no tracked slot, is set to black, so only the player silhouettes stay
                    // visible.
                    if (colorFrame[data + GreenIndex] == colorFrame[data + RedIndex] && colorFrame[data + BlueIndex] == colorFrame[data + RedIndex])
                    {
                        colorFrame[data + GreenIndex] = 0;
                        colorFrame[data + RedIndex] = 0;
                        colorFrame[data + BlueIndex] = 0;
                    }                   
                    
                    // The source index advances two bytes per pixel in plain scan order,
                    // independent of the mirrored output offset.
                    depthIndex = depthIndex + 2;
                }
            }

            // A slot whose player did not appear anywhere this frame is released, so the next
            // frame can assign a newly seen index to it.
            if (!found1)
            {
                player1DepthIndex = 0;
            }

            if (!found2)
            {
                player2DepthIndex = 0;
            }

            return colorFrame;
        }

        /// <summary>
        /// Combines the bits above the player index in the first byte with the second byte shifted
        /// into higher bits. For example, bytes 170 and 3 give 21 | 96 = 117.
        /// </summary>
        private int GetDistanceWithPlayerIndex(byte firstFrame, byte secondFrame)
        {
            // removes the last 3 bits by shifting to the right.
            return firstFrame >> 3 | secondFrame << 5;
        }

        /// <summary>
        /// For example, byte 170 gives 170 &amp; 7 = 2.
        /// </summary>
        private static int GetPlayerIndex(byte firstFrame)
        {
            // returns the last 3 bits by masking with 7.  This strips out the distance data.
            return firstFrame & 7;
        }

        public static byte CalculateIntensityFromDepth(int distance, float MinDepthDistance, float MaxDepthDistanceOffset)
        {
            // The shades of gray appear darker from the minimum viewing distance towards the maximum viewing distance.
            return (byte)(255 - (255 * Math.Max((distance - MinDepthDistance), 0) / (MaxDepthDistanceOffset)));         
        }

        /// <summary>
        /// Rebuilds skeletons, menuSkeleton and initialPlayers from scratch on every frame, so they
        /// only ever hold the skeletons tracked in the current frame. Before initialized is set,
        /// tracked skeletons go into initialPlayers keyed by shoulder-center X; afterwards they go
        /// into skeletons keyed by tracking ID.
        /// </summary>
        private void nui_SkeletonFrameReady(object sender, SkeletonFrameReadyEventArgs e)
        {
            int skeletonCount = 0;
            skeletons = new Dictionary<int, SkeletonData>();
            menuSkeleton = new List<SkeletonData>();
            initialPlayers = new Dictionary<float, SkeletonData>();

            foreach (SkeletonData data in e.SkeletonFrame.Skeletons)
            {
                if (data.TrackingState == SkeletonTrackingState.Tracked)
                {
                    if (!started && !tutorial)
                        menuSkeleton.Add(data);
                    if (initialized)
                    {
                        skeletons.Add(data.TrackingID, data);
                    }
                    else
                        initialPlayers.Add(data.Joints[JointID.ShoulderCenter].Position.X, data);

                    skeletonCount += 1;
                }
            }

            // With one skeleton during a game that is not yet initialized, gameStart is moved to
            // now on every frame, which restarts the 500 ms wait below until a second person stays
            // tracked. In the tutorial, a single skeleton does not reset gameStart.
            if (skeletonCount == 1)
            {
                if (initialized || (!started && !tutorial))
                {

                }
                else if (started || tutorial)
                {
                    if (started)
                        gameStart = DateTime.Now;
                }

            }
            else if (skeletonCount == 2)
            {
                if (!started && !tutorial)
                    gameStart = DateTime.Now;
                // InitializePlayers runs on every two-skeleton frame until the wait is over, so
                // the player assignment follows the two people until initialized is set. For
                // example, if gameStart was last set at t=0 and both people stay tracked, the
                // first frame after t=0.5 s sets initialized.
                if (!initialized && (started || tutorial))
                {
                    InitializePlayers();

                    if (DateTime.Now.Subtract(gameStart).TotalMilliseconds > 500)
                    {
                        initialized = true;

                        if (started)
                        {
                            // The round, pause and bot speed timers are set to gameStart rather
                            // than to the current time, so they count from when the wait began.
                            roundEnd = gameStart;
                            gamePause = gameStart;
                            bots[0].ReduceSpeedTimer = gameStart;
                            bots[1].ReduceSpeedTimer = gameStart;
                        }
                        if (tutorial)
                            bots[0].ReduceSpeedTimer = gameStart;
                    }
                }
            }

        }

        /// <summary>
        /// Called only when two tracked skeletons were added to initialPlayers, so at least two
        /// keys exist. The smaller shoulder X becomes player one and the larger becomes player two.
        /// Both players get pause timers set to gameStart, and player one becomes the first menu
        /// controller. If more than two keys exist, only the first two enumerated are used.
        /// </summary>
        private void InitializePlayers()
        {
            List<float> initialXs = new List<float>();

            players = new Dictionary<int, Player>();

            foreach (float x in initialPlayers.Keys)
            {
                initialXs.Add(x);
            }
            float x1 = initialXs[0];
            float x2 = initialXs[1];

            if (x1 > x2)
            {
                x1 = initialXs[1];
                x2 = initialXs[0];
            }

            Player playerOne = new Player(initialPlayers[x1].TrackingID, true);
            playerOne.PlayerNumber = 1;
            playerOne.Skeleton = initialPlayers[x1];
            playerOne.Specifics = new PlayerSpecifics(playerOne.PlayerNumber);
            playerOne.Specifics.PauseTimer = gameStart;
            players.Add(initialPlayers[x1].TrackingID, playerOne);

            Player playerTwo = new Player(initialPlayers[x2].TrackingID, true);
            playerTwo.PlayerNumber = 2;
            playerTwo.Skeleton = initialPlayers[x2];
            playerTwo.Specifics = new PlayerSpecifics(playerTwo.PlayerNumber);
            playerTwo.Specifics.PauseTimer = gameStart;
            players.Add(initialPlayers[x2].TrackingID, playerTwo);

            menuController = initialPlayers[x1].TrackingID;
        }
        #endregion
        #region Game Asset Animation
        private List<Texture2D> LargeAnimation(String path, int index, string name, int spaces)
        {
            // Counts every file directly inside the Content folder for path and loads that many
            // textures named name plus a zero-padded number, starting at index. For example, index
            // 1, spaces 4 and three files load name0001 to name0003. The count only matches when
            // the folder holds exactly those consecutively numbered assets.
            int size = Directory.GetFiles("Content/" + path, "*", SearchOption.TopDirectoryOnly).Length;
            List<Texture2D> spriteSheet = new List<Texture2D>();

            for (int i = index; i < size + index; i++)
            {
                Texture2D image = Content.Load<Texture2D>(path + "/" + name + fillZeroes(i, spaces));
                spriteSheet.Add(image);
            }
            return spriteSheet;
        }

        /// <summary>
        /// For example, fillZeroes(7, 3) gives "007", and fillZeroes(1234, 3) gives "1234"
        /// unchanged.
        /// </summary>
        internal static string fillZeroes(int num, int spaces) //internal method, which returns a numberstring with zero padding from any int
        {
            string ret = num.ToString();                                 //convert to string

            for (int i = ret.Length; i < spaces; ++i)
            {
                ret = "0" + ret;                                        //pad with leading zeroes
            }

            return ret;
        }
        #endregion
        #region Bounds
        /// <summary>
        /// For each sprite, offset is the larger coordinate of its center times its scale, and long
        /// side is the larger texture dimension times the same scale. Bounds is the larger of
        /// offset and long side minus offset, which is the greater distance from the center to an
        /// edge along that axis. For example, a 100x60 texture with center (40, 30) at scale 0.5
        /// gives offset 20, long side 50 and bounds 30. The textures must already be loaded.
        /// </summary>
        private void BoundsCalculation()
        {
            if (BOT_TAIL_CENTER.X > BOT_TAIL_CENTER.Y)
                BOT_TAIL_OFFSET = BOT_TAIL_CENTER.X * BOT_SCALE;
            else
                BOT_TAIL_OFFSET = BOT_TAIL_CENTER.Y * BOT_SCALE;

            if (BOT_HAM_CENTER.X > BOT_HAM_CENTER.Y)
                BOT_HAM_OFFSET = BOT_HAM_CENTER.X * BOT_SCALE;
            else
                BOT_HAM_OFFSET = BOT_HAM_CENTER.Y * BOT_SCALE;


            if (BOT_TAP_CENTER.X > BOT_TAP_CENTER.Y)
                BOT_TAP_OFFSET = BOT_TAP_CENTER.X * BOT_SCALE;
            else
                BOT_TAP_OFFSET = BOT_TAP_CENTER.Y * BOT_SCALE;


            if (BOT_BISC_CENTER.X > BOT_BISC_CENTER.Y)
                BOT_BISC_OFFSET = BOT_BISC_CENTER.X * BOT_SCALE;
            else
                BOT_BISC_OFFSET = BOT_BISC_CENTER.Y * BOT_SCALE;


            if (PARTICLE_CENTER.X > PARTICLE_CENTER.Y)
                PARTICLE_OFFSET = PARTICLE_CENTER.X * PARTICLE_SCALE;
            else
                PARTICLE_OFFSET = PARTICLE_CENTER.Y * PARTICLE_SCALE;


            // The electron reuses the particle center and the particle texture, scaled by
            // ELECTRON_SCALE instead of PARTICLE_SCALE.
            if (PARTICLE_CENTER.X > PARTICLE_CENTER.Y)
                ELECTRON_OFFSET = PARTICLE_CENTER.X * ELECTRON_SCALE;
            else
                ELECTRON_OFFSET = PARTICLE_CENTER.Y * ELECTRON_SCALE;




            float botTailLongSide;
            if (botTailTexture.Width > botTailTexture.Height)
                botTailLongSide = botTailTexture.Width * BOT_SCALE;
            else
                botTailLongSide = botTailTexture.Height * BOT_SCALE;

            float botHamLongSide;
            if (botHamTexture.Width > botHamTexture.Height)
                botHamLongSide = botHamTexture.Width * BOT_SCALE;
            else
                botHamLongSide = botHamTexture.Height * BOT_SCALE;


            float botTapLongSide;
            if (botTapTexture.Width > botTapTexture.Height)
                botTapLongSide = botTapTexture.Width * BOT_SCALE;
            else
                botTapLongSide = botTapTexture.Height * BOT_SCALE;


            float botBiscLongSide;
            if (botBiscTexture.Width > botBiscTexture.Height)
                botBiscLongSide = botBiscTexture.Width * BOT_SCALE;
            else
                botBiscLongSide = botBiscTexture.Height * BOT_SCALE;


            float particleLongSide;
            if (particleTexture.Width > particleTexture.Height)
                particleLongSide = particleTexture.Width * PARTICLE_SCALE;
            else
                particleLongSide = particleTexture.Height * PARTICLE_SCALE;


            float electronLongSide;
            if (particleTexture.Width > particleTexture.Height)
                electronLongSide = particleTexture.Width * ELECTRON_SCALE;
            else
                electronLongSide = particleTexture.Height * ELECTRON_SCALE;





            if (BOT_TAIL_OFFSET > botTailLongSide - BOT_TAIL_OFFSET)
                BOT_TAIL_BOUNDS = BOT_TAIL_OFFSET;
            else
                BOT_TAIL_BOUNDS = botTailLongSide - BOT_TAIL_OFFSET;

            if (BOT_HAM_OFFSET > botHamLongSide - BOT_HAM_OFFSET)
                BOT_HAM_BOUNDS = BOT_HAM_OFFSET;
            else
                BOT_HAM_BOUNDS = botHamLongSide - BOT_HAM_OFFSET;

            if (BOT_TAP_OFFSET > botTapLongSide - BOT_TAP_OFFSET)
                BOT_TAP_BOUNDS = BOT_TAP_OFFSET;
            else
                BOT_TAP_BOUNDS = botTapLongSide - BOT_TAP_OFFSET;

            if (BOT_BISC_OFFSET > botBiscLongSide - BOT_BISC_OFFSET)
                BOT_BISC_BOUNDS = BOT_BISC_OFFSET;
            else
                BOT_BISC_BOUNDS = botBiscLongSide - BOT_BISC_OFFSET;


            if (PARTICLE_OFFSET > particleLongSide - PARTICLE_OFFSET)
                PARTICLE_BOUNDS = PARTICLE_OFFSET;
            else
                PARTICLE_BOUNDS = particleLongSide - PARTICLE_OFFSET;

            if (ELECTRON_OFFSET > electronLongSide - ELECTRON_OFFSET)
                ELECTRON_BOUNDS = ELECTRON_OFFSET;
            else
                ELECTRON_BOUNDS = electronLongSide - ELECTRON_OFFSET;
        }
        #endregion

        #region Keyboard Controls

        /// <summary>
        /// Reads the keyboard once per call: Escape quits, Q jumps straight into a quick game, P
        /// toggles freeze, and Enter skips the intro videos.
        /// </summary>
        private void KeyboardListeners()
        {
            KeyboardState keyboardState = Keyboard.GetState();
            if (keyboardState.IsKeyDown(Keys.Escape))
            {
                // Uninitialize is called only when the sensor was set up, because noKinect marks a
                // failed initialization.
                if (!noKinect)
                    nui.Uninitialize();
                Exit();
            }

            if (keyboardState.IsKeyDown(Keys.Q))
            {
                // Q clears every intro and menu flag and marks the game as started, initialized
                // and with characters chosen, so Draw goes directly to the game screen with scores
                // at zero.
                videoPlayer.Stop();

                publisher = false; developer = false; intro = false; gameIntro = false; title = false;
                started = true;
                characterSelected = true;
                selectingCharacter = 3;
                tutorial = false;
                initialized = true;
                paused = 0;
                roundOver = 0;
                roundEnd = gameStart;
                player1Wins = 0;
                player2Wins = 0;
                gameOver = 0;
                mission = false;
                quick = true;
                challenge = false;
                // The new bots must exist before ResetBotsPosition and the sprite assignments. Bot
                // 1 takes the tail sprite set and bot 2 the ham set, each with its precomputed
                // center, bounds and offset.
                bots = new Bot[2] { new Bot(1), new Bot(2) };
                ResetBotsPosition();

                bots[0].SpriteSheet = botTailSheet;
                bots[0].SSIndex = botTailIndex;
                bots[0].SSTimer = botTailTimer;
                bots[0].textureCenter = BOT_TAIL_CENTER;
                bots[0].BoundSize = BOT_TAIL_BOUNDS;
                bots[0].Offset = BOT_TAIL_OFFSET;
                bots[0].FirstIndex = botTailFirstIndex;

                bots[1].SpriteSheet = botHamSheet;
                bots[1].SSIndex = botHamIndex;
                bots[1].SSTimer = botHamTimer;
                bots[1].textureCenter = BOT_HAM_CENTER;
                bots[1].BoundSize = BOT_HAM_BOUNDS;
                bots[1].Offset = BOT_HAM_OFFSET;
                bots[1].FirstIndex = botHamFirstIndex;

                ResetParticles();
                // One Random instance seeds both the quick and the challenge resets.
                Random rand = new Random();
                ResetQuick(rand);
                ResetChallenge(rand);
            }

            // Freeze Game
            if (keyboardState.IsKeyDown(Keys.P))
            {
                // 'P' as a keyboard input
                if (pKey == false)
                {
                    // pKey latches while P is held, so holding the key toggles freeze only once;
                    // it must be released before the next toggle.
                    freeze = !freeze;
                    pKey = true;
                }
            }
            else    // If not pressed
            {
                pKey = false;
            }

            // Skip intro videos
            if (keyboardState.IsKeyDown(Keys.Enter))
            {
                // Enter skips the publisher, developer and intro videos but not the title video,
                // and it moves straight to the title state.
                if (gameIntro && videoPlayer.Video != titleVideo)
                {
                    videoPlayer.Stop();
                    if (menu.IsPaused)
                        menu.Resume();
                    publisher = false; developer = false; intro = false; title = true;
                }
            }

        }

        /// <summary>
        /// Requests depth with player index together with skeletal tracking, which are the two
        /// streams the frame handlers read. The handlers are attached only after Initialize
        /// succeeds. If Initialize throws InvalidOperationException, noKinect is set, which makes
        /// Draw show the error and Escape skip Uninitialize.
        /// </summary>
        private void InitalizeKinect()
        {
            try
            {
                nui = new Runtime();
                nui.Initialize(RuntimeOptions.UseDepthAndPlayerIndex | RuntimeOptions.UseSkeletalTracking);
                nui.DepthFrameReady += nui_DepthFrameReady;
                nui.SkeletonFrameReady += nui_SkeletonFrameReady;
            }
            catch (InvalidOperationException)
            {
                noKinect = true;
            }
        }
        #endregion

        #region Title UI
        /// <summary>
        /// One or two skeletons must stay present for more than one second. The first such frame
        /// records the time, and once more than a second has passed the menu load starts, the sound
        /// plays and the timer resets. A frame with no skeletons resets the timer.
        /// DateTime.MinValue means no timing is in progress, and the same field is used by the menu
        /// activation timer.
        /// </summary>
        private void UpdateTitle()
        {
            if (skeletons.Count == 2 || skeletons.Count == 1)
            {
                if (playersDetected == DateTime.MinValue)
                {
                    playersDetected = DateTime.Now;
                }

                if (playersDetected != DateTime.MinValue && DateTime.Now.Subtract(playersDetected).TotalSeconds > 1)
                {
                    loadToMenu = true;
                    menuMoveDownSound.Play();
                    playersDetected = DateTime.MinValue;
                }
            }
            else
                playersDetected = DateTime.MinValue;
        }
        #endregion

        #region Continue\Exit UI
        /// <summary>
        /// The thresholds are written in degrees and converted to radians. The yes wedge is below
        /// 45 or between 315 and 360, and the tutorial wedge is between 225 and 315, with exclusive
        /// bounds. For example, 20 degrees starts the menu load and 270 starts the tutorial. No
        /// hold time applies here, so the first frame inside a wedge acts.
        /// </summary>
        private void UpdateYesNo()
        {
            float yesMax = MathHelper.ToRadians(45);
            float yesMaxTwo = MathHelper.ToRadians(360);
            float yesMinTwo = MathHelper.ToRadians(315);
            float tutMax = MathHelper.ToRadians(315);
            float tutMin = MathHelper.ToRadians(225);

            if (players.Count > 0)
            {
                UpdateGameMenuController();
                if ((players.Keys).Contains(menuController))
                {
                    JointsCollection joints = players[menuController].Skeleton.Joints;

                    float rightAngle = RightForearmAngle(joints);
                    if ((rightAngle < yesMaxTwo && rightAngle > yesMinTwo) || rightAngle < yesMax)
                    {
                        loadToMenu = true;
                        firstTime = false;
                    }
                    if (rightAngle > tutMin && rightAngle < tutMax)
                    {
                        tutorial = true;
                        firstTime = false;
                    }
                }

            }
        }

        #region Game Menu Selection
        private void UpdateGameMenu()
        {
            if (players.Count > 0)
            {
                UpdateGameMenuController();

                if ((players.Keys).Contains(menuController))
                {
                    JointsCollection joints = players[menuController].Skeleton.Joints;

                    // While quit is set, no button is read until the controller's left hand drops
                    // below the left shoulder, which then clears quit.
                    if (quit)
                    {
                        if (joints[JointID.HandLeft].Position.Y > joints[JointID.ShoulderLeft].Position.Y)
                            return;

                        quit = false;
                    }

                    UpdateGameMenuSelection(joints);
                    UpdateGameMenuActivation(joints);
                }
            }
        }

        /// <summary>
        /// With two or more players, the first two enumerated are compared and the controller
        /// becomes the one whose shoulder center has the smaller Z, with 0.3 added to the player
        /// who is not the current controller. For example, if player one controls at Z 2.0, player
        /// two takes over at Z 1.6 (2.0 &gt; 1.9) but not at 1.8 (2.0 &lt; 2.1). An unknown
        /// controller is reset to the first key first, with no bias. One player always controls,
        /// and no players give -1.
        /// </summary>
        private void UpdateGameMenuController()
        {
            SkeletonData playerMenu, otherPlayer;
            float playerOneOffset = 0, playerTwoOffset = 0;

            if (players.Count >= 2)
            {
                if (players.Keys.Contains(menuController))
                {
                    if (players[menuController].PlayerNumber == 1)
                    {
                        playerOneOffset = 0.3f;
                    }
                    else if (players[menuController].PlayerNumber == 2)
                    {
                        playerTwoOffset = 0.3f;
                    }
                }
                else
                    menuController = players.Keys.First();

                // First player is channel one menu
                if (players.Values.ElementAt(0).PlayerNumber == 1)
                {
                    playerMenu = players.Values.ElementAt(0).Skeleton;
                    otherPlayer = players.Values.ElementAt(1).Skeleton;
                }
                else // First player is channel two menu
                {
                    playerMenu = players.Values.ElementAt(1).Skeleton;
                    otherPlayer = players.Values.ElementAt(0).Skeleton;
                }

                if (playerMenu.Joints[JointID.ShoulderCenter].Position.Z + playerTwoOffset >
                        otherPlayer.Joints[JointID.ShoulderCenter].Position.Z + playerOneOffset)
                {
                    menuController = otherPlayer.TrackingID;
                }
                else
                    menuController = playerMenu.TrackingID;
            }
            else if (players.Count == 1)
                menuController = players.Keys.ElementAt(0);
            else
                menuController = -1;
        }

        /// <summary>
        /// noMenu is the button selected on the previous call, chosen by priority: exit, quick,
        /// tutorial, then challenge. When it differs from menuCurrent, menuCurrent is updated and
        /// the sound plays once, so the sound follows a change by one call.
        /// </summary>
        private void UpdateGameMenuSelection(JointsCollection joints)
        {
            string noMenu = "";

            if (menuExit)
                noMenu = "exit";
            else if (menuQuick)
                noMenu = "quick";
            else if (menuTutorial)
                noMenu = "tutorial";
            else if (menuChallenge)
                noMenu = "challenge";

            if (noMenu != "")
            {
                if (noMenu != menuCurrent)
                {
                    menuCurrent = noMenu;
                    menuSound.Play();
                }
            }

            float rightAngle = RightForearmAngle(joints);


            // The four wedges split the circle: challenge 45 to 135, exit 135 to 225, tutorial 225
            // to 315, and quick below 45 or above 315 degrees.
            float minExit = MathHelper.ToRadians(135);
            float maxExit = MathHelper.ToRadians(225);
            float maxQuick = MathHelper.ToRadians(45);
            float maxQuickTwo = MathHelper.ToRadians(360);
            float minQuickTwo = MathHelper.ToRadians(315);
            float maxTutorial = MathHelper.ToRadians(315);
            float minTutorial = MathHelper.ToRadians(225);
            float minChallenge = MathHelper.ToRadians(45);
            float maxChallenge = MathHelper.ToRadians(135);

            // Widen the wedge of the currently selected button
            if (menuExit)
            {   
                // Widening the previously selected wedge by TARGETING_THRESHOLD on both sides
                // gives hysteresis, so small arm jitter near a border does not flip the selection.
                // That selection's flag is cleared here and recomputed below.
                minExit -= TARGETING_THRESHOLD;
                maxExit += TARGETING_THRESHOLD;
                menuExit = false;
            }
            else if (menuQuick)
            {
                maxQuick += TARGETING_THRESHOLD;
                minQuickTwo -= TARGETING_THRESHOLD;
                menuQuick = false;
            }
            else if (menuTutorial)
            {
                maxTutorial += TARGETING_THRESHOLD;
                minTutorial -= TARGETING_THRESHOLD;
                menuTutorial = false;
            }
            else if (menuChallenge)
            {
                minChallenge -= TARGETING_THRESHOLD;
                maxChallenge += TARGETING_THRESHOLD;
                menuChallenge = false;
            }

            // Calculate and determine targetted button
            if (rightAngle > minExit && rightAngle < maxExit)
                menuExit = true;

            if ((rightAngle < maxQuickTwo && rightAngle > minQuickTwo) || rightAngle < maxQuick)
                menuQuick = true;

            if (rightAngle > minTutorial && rightAngle < maxTutorial)
                menuTutorial = true;

            if (rightAngle > minChallenge && rightAngle < maxChallenge)
                menuChallenge = true;


            // Ensure only one button is selected at a time
            if (menuCurrent == "exit" && menuExit)
            {
                menuTutorial = false;
                menuChallenge = false;
            }
            else if (menuCurrent == "quick" && menuQuick)
            {
                menuTutorial = false;
                menuChallenge = false;
            }
            else if (menuCurrent == "tutorial" && menuTutorial)
            {
                menuQuick = false;
                menuExit = false;
            }
            else if (menuCurrent == "challenge" && menuChallenge)
            {
                menuQuick = false;
                menuExit = false;
            }
        }

        /// <summary>
        /// The left hand must stay above the left shoulder for more than two seconds, timed with
        /// the same playersDetected field as the title screen. Lowering the hand resets the timer.
        /// The quick, challenge and tutorial paths reset the timer after acting, so another action
        /// needs a new full hold.
        /// </summary>
        private void UpdateGameMenuActivation(JointsCollection joints)
        {
            // Activate the selected button by raising the left hand
            if (joints[JointID.HandLeft].Position.Y > joints[JointID.ShoulderLeft].Position.Y)
            {
                if (playersDetected == DateTime.MinValue)
                {
                    playersDetected = DateTime.Now;
                }

                if (playersDetected != DateTime.MinValue && DateTime.Now.Subtract(playersDetected).TotalSeconds > 2)
                {
                    // Quick and challenge start a fresh game at character selection step 1 with
                    // both ready flags cleared, new bots and reset particles, and then reset only
                    // the chosen mode.
                    if (menuQuick || menuChallenge)
                    {
                        started = true;
                        initialized = true;
                        mission = true;
                        menuToLoad = true;
                        menuMoveDownSound.Play();
                        menuToLoadIndex = 0;
                        player1Ready = false;
                        player2Ready = false;
                        resetGesture = true;
                        selectingCharacter = 1;
                        characterSelected = false;
                        playersDetected = DateTime.MinValue;
                        bots = new Bot[2] { new Bot(1), new Bot(2) };
                        ResetBotsPosition();
                        ResetParticles();

                        Random rand = new Random();

                        if (menuQuick)
                        {
                            quick = true;
                            ResetQuick(rand);
                        }
                        else
                        {
                            challenge = true;
                            ResetChallenge(rand);
                        }
                    }
                    if (menuTutorial)
                    {
                        // Resetting the stage counters to 1 and the stage flags to false makes
                        // Draw's tutorial chain start again at the accept stage.
                        tutorial = true;
                        resetGesture = true;
                        protonIntro = false;
                        uiIntro = false;
                        pauseIntro = false;
                        playersDetected = DateTime.MinValue;
                        acceptIntro = 1;
                        movementIntro = 1;
                        collectIntro = 1;
                        ResetParticles();
                        CollectSetup();
                    }
                    if (menuExit)
                    {
                        nui.Uninitialize();
                        Exit();
                    }
                }
            }
            else
            {
                playersDetected = DateTime.MinValue;
            }
        }
        #endregion

        #region Tint UI

        /// <summary>
        /// Stamps gameStart with the current time. The skeleton handler measures its 500 ms
        /// initialization wait from this value and copies it into the round, pause and bot timers.
        /// </summary>
        private void UpdateGameStart()
        {            
            gameStart = DateTime.Now;
        }

        #endregion 


        #endregion
    }
}
