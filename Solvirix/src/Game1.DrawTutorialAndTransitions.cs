/*
 * Draws the per-player pause indicator, the six tutorial pages and the full-screen transition
 * animations that move the game between menu, loading, character select, pause and mission states.
 * Every tutorial page shares one vertical offset that centres a layout of 1080 scaled rows on the
 * screen, then stacks layers on top of it. Each transition draws a black overlay, steps a frame
 * index through DrawAnimation, and on its last frame clears its own flag and may set the next
 * transition's flag and starting index. This is how DrawMenuToLoad hands off to the
 * load-to-charsel, load-to-mission or load-to-menu transitions.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Microsoft.Research.Kinect.Nui;

namespace Solvirix
{
    /// <summary>
    /// This is the main type for your game
    /// </summary>
    public partial class Game1 : Game
    {
        /// <summary>
        /// Handles drawing the pause icon on the edge of the screen
        /// </summary>
        private void DrawPauseIcon(float time)
        {
            // These locals are declared once and overwritten for each player, so no value carries
            // from one player to the next.
            int pauseFPS;
            float elapsed;
            Vector2 pauseIconPos;
            Color pauseColor;
            foreach (Player player in players.Values)
            {
                // Frame rate of the pause sprite sheet. Elapsed seconds times 60 gives the sheet
                // frame to show.
                pauseFPS = 60;
                // An icon appears only when this player's PauseTimer differs from gameStart, which
                // marks it as set. The game must also be unpaused (paused == 0) and not frozen.
                if (player.Specifics.PauseTimer != gameStart && paused == 0 && !freeze)
                {
                    // Seconds since the player's pause gesture started, measured from wall-clock
                    // time rather than from the time parameter.
                    elapsed = (float)DateTime.Now.Subtract(player.Specifics.PauseTimer).TotalSeconds;
                    // The icon shows for two seconds only; after that nothing is drawn for this
                    // player.
                    if (elapsed <= 2)
                    {
                        // Worked example: 0.5 s elapsed gives (int)(0.5 * 60) = 30. At exactly 2 s
                        // the index is 120, so pauseBoxSheet must supply frames 0 through 120.
                        // pauseBoxIndex is a shared field, so with two players it ends up holding
                        // the last one drawn.
                        pauseBoxIndex = (int)(elapsed * pauseFPS);
                        // Player 1 sits at the bottom-left in cyan. Any other player number falls
                        // to the bottom-right in orange-red.
                        if (player.PlayerNumber == 1)
                        {
                            pauseIconPos = new Vector2(50 * screenScale, screenHeight - 50 * screenScale);
                            pauseColor = Color.Cyan;
                        }
                        else
                        {
                            pauseIconPos = new Vector2(1870 * screenScale, screenHeight - 50 * screenScale);
                            pauseColor = Color.OrangeRed;
                        }

                        // The plain box is drawn with layer depth 1 and the tinted sheet frame
                        // with depth 0, both around the same centre point and scale. Their
                        // stacking therefore depends on the sort mode the sprite batch was begun
                        // with.
                        spriteBatch.Draw(pauseBoxTexture, pauseIconPos, null,
                            Color.White, 0, PAUSE_BOX_CENTER,
                            screenScale, SpriteEffects.None, 1);

                        spriteBatch.Draw(pauseBoxSheet.Texture, pauseIconPos, pauseBoxSheet.SourceRectangle(pauseBoxIndex),
                            pauseColor, 0, PAUSE_BOX_CENTER,
                            screenScale, SpriteEffects.None, 0);
                    }
                }
            }
        }

        /// <summary>
        /// Draws the tutorial pause menu screen
        /// </summary>
        private void DrawTutorialAccept()
        {
            // Letterbox offset. With screenHeight 1200 and screenScale 1, height is 1080 and
            // startY is 120, halved to 60, so the layout sits 60 px down. When the scaled layout
            // fills the screen exactly, startY stays 0.
            float height = 1080 * screenScale;
            float startY = screenHeight - height;
            if (startY != 0) startY /= 2;

            // Layers are drawn in order from the layout background up, all at the same origin and
            // scale, so every full-page texture lines up with the others.
            spriteBatch.Draw(tutorialLayoutTexture, new Vector2(0, startY), null, 
                Color.White, 0, Vector2.Zero, screenScale, SpriteEffects.None, 0);

            spriteBatch.Draw(tutorialMenuTexture, new Vector2(0, startY), null,
                Color.White, 0, Vector2.Zero, screenScale, SpriteEffects.None, 0);

            // The step counter (1 of the sequence here) sits at the same scaled spot on every
            // tutorial page. Only the texture changes between pages.
            spriteBatch.Draw(tutorialCount1, new Vector2(1544 * screenScale, 21 * screenScale + startY), null,
                Color.White, 0, Vector2.Zero, screenScale, SpriteEffects.None, 0);

            spriteBatch.Draw(tutorialText1Texture, new Vector2(0, startY), null,
                Color.White, 0, Vector2.Zero, screenScale, SpriteEffects.None, 0);

            // The depth image is mirrored horizontally and shrunk to 81% of the screen scale to
            // fit its frame in the layout.
            spriteBatch.Draw(depthTexture, new Vector2(1620 * screenScale, 775 * screenScale + startY), null,
                Color.White, 0, Vector2.Zero, screenScale * .81f, SpriteEffects.FlipHorizontally, 0);

            // One colour serves two purposes. It marks which player's side panel is lit, and it
            // then tints whichever menu choice is highlighted below.
            Color pauseColor = Color.Transparent;
            // acceptIntro == 1 lights player 1's upper panel in cyan. Every other value lights
            // player 2's lower panel in orange-red.
            if (acceptIntro == 1)
            {
                pauseColor = Color.Cyan;
                spriteBatch.Draw(tutorialSide1Texture, new Vector2(1464 * screenScale, 218 * screenScale + startY), null,
                    pauseColor, 0, Vector2.Zero, screenScale, SpriteEffects.None, 0);
            }
            else
            {
                pauseColor = Color.OrangeRed;
                spriteBatch.Draw(tutorialSide2Texture, new Vector2(1464 * screenScale, 417 * screenScale + startY), null,
                    pauseColor, 0, Vector2.Zero, screenScale, SpriteEffects.None, 0);
            }

            // menuCurrent is compared against exact strings. At most one of these four matches,
            // and any other value leaves no option highlighted.
            if (menuCurrent == "quick")
            {
                spriteBatch.Draw(tutorialTopTexture, new Vector2(0, startY), null,
                    pauseColor, 0, Vector2.Zero, screenScale, SpriteEffects.None, 0);
            }
            if (menuCurrent == "challenge")
            {
                spriteBatch.Draw(tutorialRightTexture, new Vector2(0, startY), null,
                    pauseColor, 0, Vector2.Zero, screenScale, SpriteEffects.None, 0);
            }
            if (menuCurrent == "tutorial")
            {
                spriteBatch.Draw(tutorialLeftTexture, new Vector2(0, startY), null,
                    pauseColor, 0, Vector2.Zero, screenScale, SpriteEffects.None, 0);
            }
            if (menuCurrent == "exit")
            {
                spriteBatch.Draw(tutorialBottomTexture, new Vector2(0, startY), null,
                    pauseColor, 0, Vector2.Zero, screenScale, SpriteEffects.None, 0);
            }
        }

        /// <summary>
        /// Draws the tutorial menu screen for movement
        /// </summary>
        private void DrawTutorialMovement()
        {
            // Same centring as the other pages: zero offset when the scaled 1080-row layout
            // matches screenHeight, otherwise half the spare height.
            float height = 1080 * screenScale;
            float startY = screenHeight - height;
            if (startY != 0) startY /= 2;

            spriteBatch.Draw(tutorialLayoutTexture, new Vector2(0, startY), null, 
                Color.White, 0, Vector2.Zero, screenScale, SpriteEffects.None, 0);

            // Counter texture 2 marks this page as the second tutorial step.
            spriteBatch.Draw(tutorialCount2, new Vector2(1544 * screenScale, 21 * screenScale + startY), null,
                Color.White, 0, Vector2.Zero, screenScale, SpriteEffects.None, 0);

            spriteBatch.Draw(tutorialText2Texture, new Vector2(0, startY), null,
                Color.White, 0, Vector2.Zero, screenScale, SpriteEffects.None, 0);

            spriteBatch.Draw(depthTexture, new Vector2(1620 * screenScale, 775 * screenScale + startY), null,
                Color.White, 0, Vector2.Zero, screenScale * .81f, SpriteEffects.FlipHorizontally, 0);


            // movementIntro chooses the lit side: 1 means player 1 in cyan, anything else means
            // player 2 in orange-red. Unlike the accept page, no menu highlight follows.
            Color ballColor = Color.Transparent;
            if (movementIntro == 1)
            {
                ballColor = Color.Cyan;
                spriteBatch.Draw(tutorialSide1Texture, new Vector2(1464 * screenScale, 218 * screenScale + startY), null,
                    ballColor, 0, Vector2.Zero, screenScale, SpriteEffects.None, 0);
            }
            else
            {
                ballColor = Color.OrangeRed;
                spriteBatch.Draw(tutorialSide2Texture, new Vector2(1464 * screenScale, 417 * screenScale + startY), null,
                    ballColor, 0, Vector2.Zero, screenScale, SpriteEffects.None, 0);
            }
        }

        /// <summary>
        /// Draws the tutorial menu screen for powerup orbs
        /// </summary>
        private void DrawProtonTutorial()
        {
            float height = 1080 * screenScale;
            float startY = screenHeight - height;
            if (startY != 0) startY /= 2;

            spriteBatch.Draw(tutorialLayoutTexture, new Vector2(0, startY), null, 
                Color.White, 0, Vector2.Zero, screenScale, SpriteEffects.None, 0);

            spriteBatch.Draw(tutorialCount3, new Vector2(1544 * screenScale, 21 * screenScale + startY), null,
                Color.White, 0, Vector2.Zero, screenScale, SpriteEffects.None, 0);

            spriteBatch.Draw(tutorialText3Texture, new Vector2(0, startY), null,
                Color.White, 0, Vector2.Zero, screenScale, SpriteEffects.None, 0);

            // This page and DrawUIIntro add the mission overlay and the per-player ready markers
            // on top of the usual layers.
            spriteBatch.Draw(tutorialMissionTexture, new Vector2(0, startY), null,
                Color.White, 0, Vector2.Zero, screenScale, SpriteEffects.None, 0);

            spriteBatch.Draw(depthTexture, new Vector2(1620 * screenScale, 775 * screenScale + startY), null,
                Color.White, 0, Vector2.Zero, screenScale * .81f, SpriteEffects.FlipHorizontally, 0);

            // Three copies of one ball texture show the orb types, each set apart only by tint.
            spriteBatch.Draw(tutorialBallTexture, new Vector2(420 * screenScale, 350 * screenScale + startY), null,
                Color.Magenta, 0, Vector2.Zero, screenScale, SpriteEffects.None, 0);

            spriteBatch.Draw(tutorialBallTexture, new Vector2(675 * screenScale, 350 * screenScale + startY), null,
                Color.LimeGreen, 0, Vector2.Zero, screenScale, SpriteEffects.None, 0);

            // The third ball is drawn at half the screen scale, so it appears at half size next to
            // the other two.
            spriteBatch.Draw(tutorialBallTexture, new Vector2(1020 * screenScale, 425 * screenScale + startY), null,
                Color.Orange, 0, Vector2.Zero, screenScale/2, SpriteEffects.None, 0);

            // Both side panels are lit here whatever the intro state, so neither player is singled
            // out on this page.
            spriteBatch.Draw(tutorialSide1Texture, new Vector2(1464 * screenScale, 218 * screenScale + startY), null,
                Color.Cyan, 0, Vector2.Zero, screenScale, SpriteEffects.None, 0);

            spriteBatch.Draw(tutorialSide2Texture, new Vector2(1464 * screenScale, 417 * screenScale + startY), null,
                Color.OrangeRed, 0, Vector2.Zero, screenScale, SpriteEffects.None, 0);

            // Each player's mission marker appears only once that player's ready flag is set.
            // Player 1's sits higher at 262 scaled rows and player 2's lower at 575.
            if (player1Ready)
            {
                spriteBatch.Draw(missionPlayerOneTexture, new Vector2(24 * screenScale, 262 * screenScale + startY), null,
                    Color.Cyan, 0, Vector2.Zero, screenScale, SpriteEffects.None, 0);
            }
            if (player2Ready)
            {
                spriteBatch.Draw(missionPlayerTwoTexture, new Vector2(24 * screenScale, 575 * screenScale + startY), null,
                  Color.OrangeRed, 0, Vector2.Zero, screenScale, SpriteEffects.None, 0);
            }
        }

        /// <summary>
        /// Draws the tutorial menu screen for collect
        /// </summary>
        private void DrawTutorialCollect()
        {
            float height = 1080 * screenScale;
            float startY = screenHeight - height;
            if (startY != 0) startY /= 2;

            spriteBatch.Draw(tutorialLayoutTexture, new Vector2(0, startY), null, 
                Color.White, 0, Vector2.Zero, screenScale, SpriteEffects.None, 0);

            // Counter texture 4 marks the fourth tutorial step.
            spriteBatch.Draw(tutorialCount4, new Vector2(1544 * screenScale, 21 * screenScale + startY), null,
                Color.White, 0, Vector2.Zero, screenScale, SpriteEffects.None, 0);

            spriteBatch.Draw(tutorialText4Texture, new Vector2(0, startY), null,
                Color.White, 0, Vector2.Zero, screenScale, SpriteEffects.None, 0);

            spriteBatch.Draw(depthTexture, new Vector2(1620 * screenScale, 775 * screenScale + startY), null,
                Color.White, 0, Vector2.Zero, screenScale * .81f, SpriteEffects.FlipHorizontally, 0);

            Color pauseColor = Color.Transparent;
            // collectIntro works like movementIntro: 1 lights player 1's panel, any other value
            // lights player 2's.
            if (collectIntro == 1)
            {
                pauseColor = Color.Cyan;
                spriteBatch.Draw(tutorialSide1Texture, new Vector2(1464 * screenScale, 218 * screenScale + startY), null,
                    pauseColor, 0, Vector2.Zero, screenScale, SpriteEffects.None, 0);
            }
            else
            {
                pauseColor = Color.OrangeRed;
                spriteBatch.Draw(tutorialSide2Texture, new Vector2(1464 * screenScale, 417 * screenScale + startY), null,
                    pauseColor, 0, Vector2.Zero, screenScale, SpriteEffects.None, 0);
            }
        }

        /// <summary>
        /// Draws the tutorial menu screen for beginning game info
        /// </summary>
        private void DrawUIIntro()
        {
            float height = 1080 * screenScale;
            float startY = screenHeight - height;
            if (startY != 0) startY /= 2;

            spriteBatch.Draw(tutorialLayoutTexture, new Vector2(0, startY), null, 
                Color.White, 0, Vector2.Zero, screenScale, SpriteEffects.None, 0);

            // Counter texture 5 marks the fifth step. From here on, the remaining pages draw the
            // layers without choosing between players.
            spriteBatch.Draw(tutorialCount5, new Vector2(1544 * screenScale, 21 * screenScale + startY), null,
                Color.White, 0, Vector2.Zero, screenScale, SpriteEffects.None, 0);

            spriteBatch.Draw(tutorialText5Texture, new Vector2(0, startY), null,
                Color.White, 0, Vector2.Zero, screenScale, SpriteEffects.None, 0);

            spriteBatch.Draw(tutorialMissionTexture, new Vector2(0, startY), null,
                Color.White, 0, Vector2.Zero, screenScale, SpriteEffects.None, 0);

            spriteBatch.Draw(depthTexture, new Vector2(1620 * screenScale, 775 * screenScale + startY), null,
                Color.White, 0, Vector2.Zero, screenScale * .81f, SpriteEffects.FlipHorizontally, 0);

            spriteBatch.Draw(tutorialSide1Texture, new Vector2(1464 * screenScale, 218 * screenScale + startY), null,
                Color.Cyan, 0, Vector2.Zero, screenScale, SpriteEffects.None, 0);

            spriteBatch.Draw(tutorialSide2Texture, new Vector2(1464 * screenScale, 417 * screenScale + startY), null,
                Color.OrangeRed, 0, Vector2.Zero, screenScale, SpriteEffects.None, 0);

            // These are the same ready markers and positions as the orb page, driven by the same
            // player1Ready and player2Ready flags.
            if (player1Ready)
            {
                spriteBatch.Draw(missionPlayerOneTexture, new Vector2(24 * screenScale, 262 * screenScale + startY), null,
                    Color.Cyan, 0, Vector2.Zero, screenScale, SpriteEffects.None, 0);
            }
            if (player2Ready)
            {
                spriteBatch.Draw(missionPlayerTwoTexture, new Vector2(24 * screenScale, 575 * screenScale + startY), null,
                  Color.OrangeRed, 0, Vector2.Zero, screenScale, SpriteEffects.None, 0);
            }
        }

        /// <summary>
        /// Draws the tutorial menu screen for pausing
        /// </summary>
        private void DrawPauseIntro()
        {
            float height = 1080 * screenScale;
            float startY = screenHeight - height;
            if (startY != 0) startY /= 2;

            spriteBatch.Draw(tutorialLayoutTexture, new Vector2(0, startY), null, 
                Color.White, 0, Vector2.Zero, screenScale, SpriteEffects.None, 0);

            // Counter texture 6 marks the last page in the tutorial sequence.
            spriteBatch.Draw(tutorialCount6, new Vector2(1544 * screenScale, 21 * screenScale + startY), null,
                Color.White, 0, Vector2.Zero, screenScale, SpriteEffects.None, 0);

            spriteBatch.Draw(tutorialText6Texture, new Vector2(0, startY), null,
                Color.White, 0, Vector2.Zero, screenScale, SpriteEffects.None, 0);

            spriteBatch.Draw(depthTexture, new Vector2(1620 * screenScale, 775 * screenScale + startY), null,
                Color.White, 0, Vector2.Zero, screenScale * .81f, SpriteEffects.FlipHorizontally, 0);

            // Both panels are lit together, as on the orb and intro pages.
            spriteBatch.Draw(tutorialSide1Texture, new Vector2(1464 * screenScale, 218 * screenScale + startY), null,
                Color.Cyan, 0, Vector2.Zero, screenScale, SpriteEffects.None, 0);

            spriteBatch.Draw(tutorialSide2Texture, new Vector2(1464 * screenScale, 417 * screenScale + startY), null,
                Color.OrangeRed, 0, Vector2.Zero, screenScale, SpriteEffects.None, 0);
        }

        /// <summary>
        /// Transitions between menu to load states
        /// </summary>
        private void DrawMenuToLoad(float time)
        {
            // The black overlay is drawn at scale 1 from the top-left, not scaled by screenScale
            // like the frames. It covers whatever was drawn earlier in the frame.
            spriteBatch.Draw(blackOverlayTexture, new Vector2(0, 0), null, 
                    Color.White, 0, new Vector2(0, 0), 1, SpriteEffects.None, 0);
            // Steps menuToLoadIndex through DrawAnimation using this transition's own timer. The
            // finish test below expects the index to rise toward 25.
            DrawAnimation(ref menuToLoadTimer, time, 30, 26, ref menuToLoadIndex, false, false);
            // Once the index reaches 25, no frame is drawn this call and the next state is chosen
            // instead. So frame 25 of menuToLoadList is never shown from here.
            if (menuToLoadIndex >= 25)
            {
                // The branches run in priority order: character selection (selectingCharacter at 2
                // or below), then mission, then pause-to-load, then pause-to-menu. If none holds,
                // menuToLoad stays true and the same test runs again on the next draw with nothing
                // drawn.
                if (selectingCharacter <= 2)
                {
                    menuToLoad = false;
                    loadToCharSel = true;
                    // The load-to-charsel transition starts at 25 because its finish test is index
                    // <= 1, so it is meant to run the shared frames back down.
                    loadToCharSelIndex = 25;
                    menuMoveUpSound.Play();
                }
                else if (mission)
                {
                    menuToLoad = false;
                    loadToMission = true;
                    // The mission transition starts at 0 because it finishes when the index
                    // reaches 25, counting up like this one.
                    loadToMissionIndex = 0;
                    menuMoveUpSound.Play();
                }
                else if (pauseToLoad)
                {
                    // Pause-to-load simply ends both flags, with no chained transition and no
                    // sound.
                    menuToLoad = false;
                    pauseToLoad = false;
                }
                else if (pauseToMenu)
                {
                    menuToLoad = false;
                    loadToMenu = true;
                    // Starting load-to-menu at 25 matches its <= 1 finish test in DrawLoadToMenu.
                    loadToMenuIndex = 25;
                    menuMoveUpSound.Play();
                }
            }
            else
            {
                // The point (960, 540) of the frame is placed at the screen centre and the frame
                // is scaled by screenScale.
                spriteBatch.Draw(menuToLoadList[menuToLoadIndex], new Vector2(screenWidth / 2, screenHeight / 2), null,
                               Color.White, 0, new Vector2(960, 540), screenScale, SpriteEffects.None, 0);
            }
        }

        /// <summary>
        /// Transitions between load to menu states
        /// </summary>
        private void DrawLoadToMenu(float time)
        {
            spriteBatch.Draw(blackOverlayTexture, new Vector2(0, 0), null,
                    Color.White, 0, new Vector2(0, 0), 1, SpriteEffects.None, 0);
            // Reuses menuToLoadList and passes a final true where DrawMenuToLoad passes false.
            // This matches a finish test that waits for the index to fall to 1.
            DrawAnimation(ref loadToMenuTimer, time, 30, 25, ref loadToMenuIndex, false, true);
            // At index 1 or below the transition ends without drawing, so frames 0 and 1 are not
            // shown here.
            if (loadToMenuIndex <= 1)
            {
                // Returning from the title screen only clears title. Otherwise the pause-to-menu
                // flag is cleared and resetGesture is raised so the next gesture read starts
                // fresh.
                if (title)
                {
                    loadToMenu = false;
                    title = false;
                }
                else
                {
                    loadToMenu = false;
                    pauseToMenu = false;
                    resetGesture = true;
                }
            }
            else
            {
                spriteBatch.Draw(menuToLoadList[loadToMenuIndex], new Vector2(screenWidth / 2, screenHeight / 2), null,
                               Color.White, 0, new Vector2(960, 540), screenScale, SpriteEffects.None, 0);
            }            
        }

        /// <summary>
        /// Transitions between load to charsel states
        /// </summary>
        private void DrawLoadToCharSel(float time)
        {
            spriteBatch.Draw(blackOverlayTexture, new Vector2(0, 0), null,
                    Color.White, 0, new Vector2(0, 0), 1, SpriteEffects.None, 0);
            // Same reversed stepping over menuToLoadList as load-to-menu, using its own timer and
            // index, which DrawMenuToLoad set to 25.
            DrawAnimation(ref loadToCharSelTimer, time, 30, 25, ref loadToCharSelIndex, false, true);
            if (loadToCharSelIndex <= 1)
            {
                // Ending the transition also sets resetGesture, so character selection does not
                // act on a gesture begun during the animation.
                loadToCharSel = false;
                resetGesture = true;
            }
            else
            {
                spriteBatch.Draw(menuToLoadList[loadToCharSelIndex], new Vector2(screenWidth / 2, screenHeight / 2), null,
                               Color.White, 0, new Vector2(960, 540), screenScale, SpriteEffects.None, 0);
            }            
        }

        /// <summary>
        /// Transitions between load to pause states
        /// </summary>
        private void DrawLoadToPause(float time)
        {
            spriteBatch.Draw(blackOverlayTexture, new Vector2(0, 0), null,
                    Color.White, 0, new Vector2(0, 0), 1, SpriteEffects.None, 0);
            // Same pattern for returning to pause. Nothing in this file sets loadToPauseIndex, so
            // the caller that raises loadToPause must also seed it.
            DrawAnimation(ref loadToPauseTimer, time, 30, 25, ref loadToPauseIndex, false, true);
            if (loadToPauseIndex <= 1)
            {
                loadToPause = false;
                resetGesture = true;
            }
            else
            {
                spriteBatch.Draw(menuToLoadList[loadToPauseIndex], new Vector2(screenWidth / 2, screenHeight / 2), null,
                               Color.White, 0, new Vector2(960, 540), screenScale, SpriteEffects.None, 0);
            }            
        }
        
        /// <summary>
        /// Transitions between load to mission states
        /// </summary>
        private void DrawLoadToMission(float time)
        {
            spriteBatch.Draw(blackOverlayTexture, new Vector2(0, 0), null,
                    Color.White, 0, new Vector2(0, 0), 1, SpriteEffects.None, 0);
            // Unlike the other load transitions, this one counts up from 0 to 25 like
            // DrawMenuToLoad and uses its own frame list.
            DrawAnimation(ref loadToMissionTimer, time, 30, 26, ref loadToMissionIndex, false, false);
            if (loadToMissionIndex >= 25)
            {
                loadToMission = false;
                resetGesture = true;
            }
            else
            {
                // Frames come from loadToMissionList, indexed 0 to 24. That list must hold at
                // least 25 entries.
                spriteBatch.Draw(loadToMissionList[loadToMissionIndex], new Vector2(screenWidth / 2, screenHeight / 2), null,
                               Color.White, 0, new Vector2(960, 540), screenScale, SpriteEffects.None, 0);
            }
        }
    }
}
