/*
 * Draws the menu, splash and overlay screens of the game: mission loading, character selection,
 * pause, round end, mission assignment, main menu, game over and a missing sensor message. Every
 * method only queues spriteBatch draws, so each one must be called while the batch is open. Most
 * screens place art by reference coordinates on a 1080-tall layout, multiplied by screenScale and
 * pushed down by half the unused screen height so the layout stays vertically centred. Animation
 * progress lives in timer and index fields passed by ref to the two DrawAnimation overloads, so it
 * carries over from one frame to the next. Selection flags such as selectingCharacter,
 * charCurrent, paused, resume, quit and gameOver are read here but not changed; only missionToLoad
 * is written.
 */
using System;
using System.Text;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Microsoft.Research.Kinect.Nui;

using SpriteSheetRuntime;

namespace Solvirix
{
    public partial class Game1 : Microsoft.Xna.Framework.Game
    {
        #region GAME STATES
        /*
         * Pre: time - the current game time.
         * Post: /
         * 
         * Draws the mission to load splash screen and properly animates the screen.
         */
        private void DrawMissionToLoad(float time)
        {
            // background darkened image
            spriteBatch.Draw(blackOverlayTexture, new Vector2(0, 0), null, Color.White, 0, new Vector2(0, 0), 1, SpriteEffects.None, 0);

            // Reverse, non-looping run at 30 frames a second over 25 frames: the index steps down
            // once per 1/30 s and stops at 0. For example, with timer at 0 and time 0.05 s, the
            // index drops by one and about 0.0167 s stays in the timer for the next call.
            DrawAnimation(ref loadToMissionTimer, time, 30, 25, ref loadToMissionIndex, false, true);

            // The splash ends as soon as the reversed index reaches 1 or below, so frames 0 and 1
            // of loadToMissionList are never shown. Clearing missionToLoad is the only way this
            // screen finishes.
            if (loadToMissionIndex <= 1)
            {
                missionToLoad = false;
            }
            else
            {
                // The point (960, 540) of the frame is pinned to the screen centre, and the frame
                // is scaled by screenScale around it.
                spriteBatch.Draw(loadToMissionList[loadToMissionIndex], new Vector2(screenWidth / 2, screenHeight / 2), null, Color.White, 0, new Vector2(960, 540), screenScale, SpriteEffects.None, 0);
            }
        }
        /*
         * Pre: time - the current game time.
         * Post: /
         * 
         * Draws the character selection screen properly.
         */
        private void DrawCharacterSelection(float time)
        {
            //background darkened image
            spriteBatch.Draw(blackOverlayTexture, new Vector2(0, 0), null, Color.White, 0, new Vector2(0, 0), 1, SpriteEffects.None, 0);

            //actual game content
            float sizeHeight = 1080 * screenScale;
            // Leftover vertical space, halved, becomes the top offset for the whole layout. For
            // example, with screenScale 0.5 and screenHeight 600, sizeHeight is 540, height is 60
            // and the offset is 30.
            float height = screenHeight - sizeHeight;
            if (height != 0) height /= 2;
            spriteBatch.Draw(characterOutlineTexture, new Vector2(0, height), null, Color.White, 0, Vector2.Zero, screenScale, SpriteEffects.None, 0);
            // Both player panels start passive and white. Only the player who is choosing gets the
            // active texture and that player's colour.
            Texture2D menuPlayer1Texture = menuPlayer1PassiveTexture, menuPlayer2Texture = menuPlayer2PassiveTexture;
            Color menuPlayer1LightColor = Color.White, menuPlayer2LightColor = Color.White, characterColor;
            // selectingCharacter 1 lights player one in cyan and 2 lights player two in
            // orange-red. Any other value lights neither panel and tints the character art
            // magenta.
            if (selectingCharacter == 1)
            {
                menuPlayer1Texture = menuPlayer1ActiveTexture;
                menuPlayer1LightColor = Color.Cyan;
                characterColor = Color.Cyan;
            }
            else if (selectingCharacter == 2)
            {
                menuPlayer2Texture = menuPlayer2ActiveTexture;
                menuPlayer2LightColor = Color.OrangeRed;
                characterColor = Color.OrangeRed;
            }
            else
            {
                characterColor = Color.Magenta;
            }
            // Panel positions are reference coordinates multiplied by screenScale. The centring
            // offset is added only to Y.
            spriteBatch.Draw(menuPlayer1Texture, new Vector2(444 * screenScale, 303 * screenScale + height), null, menuPlayer1LightColor, 0, Vector2.Zero, screenScale, SpriteEffects.None, 0);
            spriteBatch.Draw(menuPlayer2Texture, new Vector2(1185 * screenScale, 710 * screenScale + height), null, menuPlayer2LightColor, 0, Vector2.Zero, screenScale, SpriteEffects.None, 0);

            // Every bot animation on this screen plays 60 frames at 30 frames a second, which
            // gives a two-second loop.
            int frameTime = 30;
            int totalFrames = 60;

            // charCurrent picks at most one of the four character blocks by exact string match.
            // Each block draws the character art tinted in the chooser's colour, its description
            // text at the shared text spot, and its own looping sprite sheet animation. If no name
            // matches, only the outline and the panels are drawn.
            if (charCurrent == "zoom")
            {
                spriteBatch.Draw(characterZoomTexture, new Vector2(24 * screenScale, 275 * screenScale + height), null, characterColor, 0, Vector2.Zero, screenScale, SpriteEffects.None, 0);
                spriteBatch.Draw(characterZoomTextTexture, new Vector2(444 * screenScale, 421 * screenScale + height), null, Color.White, 0, Vector2.Zero, screenScale, SpriteEffects.None, 0);
                // The sheet overload finds the first frame by name and cycles from there. For
                // example, if "zoom_00000" sits at sheet index 10, botTailIndex runs from 10 to 69
                // and then wraps back to 10.
                DrawAnimation(ref botTailTimer, time, frameTime, totalFrames, ref botTailIndex, botTailSheet, "zoom_00000");
                // All bot animations share the screen spot (1240, 530) in reference units. Each is
                // scaled by BOT_SCALE rather than screenScale, and each uses its own centre
                // constant as the origin.
                spriteBatch.Draw(botTailSheet.Texture, new Vector2(1240 * screenScale, 530 * screenScale + height), botTailSheet.SourceRectangle(botTailIndex), characterColor, 0, BOT_TAIL_CENTER, BOT_SCALE, SpriteEffects.None, 1);
            }


            if (charCurrent == "bot4")
            {
                spriteBatch.Draw(characterBot4Texture, new Vector2(603 * screenScale, 24 * screenScale + height), null, characterColor, 0, Vector2.Zero, screenScale, SpriteEffects.None, 0);
                spriteBatch.Draw(characterTapTextTexture, new Vector2(443 * screenScale, 421 * screenScale + height), null, Color.White, 0, Vector2.Zero, screenScale, SpriteEffects.None, 0);

                // Same pattern as the block above, with this character's own timer, index, sheet
                // and first frame name.
                DrawAnimation(ref botTapTimer, time, frameTime, totalFrames, ref botTapIndex, botTapSheet, "p3_00000");
                spriteBatch.Draw(botTapSheet.Texture, new Vector2(1240 * screenScale, 530 * screenScale + height), botTapSheet.SourceRectangle(botTapIndex), characterColor, 0, BOT_TAP_CENTER, BOT_SCALE, SpriteEffects.None, 1);
            }


            if (charCurrent == "dwarfish")
            {
                spriteBatch.Draw(characterDwarfishTexture, new Vector2(362 * screenScale, 728 * screenScale + height), null, characterColor, 0, Vector2.Zero, screenScale, SpriteEffects.None, 0);
                spriteBatch.Draw(characterBiscuitTextTexture, new Vector2(444 * screenScale, 421 * screenScale + height), null, Color.White, 0, Vector2.Zero, screenScale, SpriteEffects.None, 0);

                // Same pattern again, driven by the botBisc timer, index and sheet.
                DrawAnimation(ref botBiscTimer, time, frameTime, totalFrames, ref botBiscIndex, botBiscSheet, "p4_00000");
                spriteBatch.Draw(botBiscSheet.Texture, new Vector2(1240 * screenScale, 530 * screenScale + height), botBiscSheet.SourceRectangle(botBiscIndex), characterColor, 0, BOT_BISC_CENTER, BOT_SCALE, SpriteEffects.None, 1);
            }


            if (charCurrent == "nibble")
            {
                spriteBatch.Draw(characterNibbleTexture, new Vector2(1515 * screenScale, 393 * screenScale + height), null, characterColor, 0, Vector2.Zero, screenScale, SpriteEffects.None, 0);
                spriteBatch.Draw(characterNibbleTextTexture, new Vector2(444 * screenScale, 421 * screenScale + height), null, Color.White, 0, Vector2.Zero, screenScale, SpriteEffects.None, 0);

                // Same pattern again, driven by the botHam timer, index and sheet.
                DrawAnimation(ref botHamTimer, time, frameTime, totalFrames, ref botHamIndex, botHamSheet, "nibble_00000");
                spriteBatch.Draw(botHamSheet.Texture, new Vector2(1240 * screenScale, 530 * screenScale + height), botHamSheet.SourceRectangle(botHamIndex), characterColor, 0, BOT_HAM_CENTER, BOT_SCALE, SpriteEffects.None, 1);
            }
        }

        /*
         * Pre: /
         * Post: /
         * 
         * Draws the pause splash screen and animate it properly.
         */
        private void DrawPause()
        {
            //background darkened image
            float fadeTime = (float)(DateTime.Now.Subtract(gamePause).TotalMilliseconds - 2000);
            // fadeTime counts milliseconds since gamePause, less 2000, so the overlay ramps up
            // over 100 ms starting two seconds after the pause. For example, 2050 ms after
            // pausing, fadeTime is 50 and fade is 0.5. During the first two seconds fadeTime is
            // negative, so fade is below zero.
            float FADE_LENGTH = 100;
            float fade = 0;
            // Fade is capped at 1 once the ramp finishes.
            if ((fadeTime / FADE_LENGTH) >= 1)
            {
                fade = 1.0f;
            }
            else
            {
                fade = fadeTime / FADE_LENGTH;
            }
            spriteBatch.Draw(blackOverlayTexture, new Vector2(0, 0), null, DrawFadeColor(Color.White, fade), 0, new Vector2(0, 0), 1, SpriteEffects.None, 0);

            //actual game content
            float sizeHeight = 1080 * screenScale;
            float height = screenHeight - sizeHeight;
            if (height != 0) height /= 2;
            spriteBatch.Draw(pauseOutlineTexture, new Vector2(0, height), null, Color.White, 0, Vector2.Zero, screenScale, SpriteEffects.None, 0);

            // menuPlayer1LightColor holds the colour of whichever player paused, despite its name.
            // It tints the option art below.
            Color menuPlayer1LightColor, menuPlayer1Color = Color.White, menuPlayer2Color = Color.White;
            // paused equal to 1 shows the pause as player one's, in cyan. Any other value gives it
            // to player two, in orange-red. Both panels always use their active textures here;
            // only the tint changes.
            if (paused == 1)
            {
                menuPlayer1LightColor = Color.Cyan;
                menuPlayer1Color = Color.Cyan;
            }
            else
            {
                menuPlayer1LightColor = Color.OrangeRed;
                menuPlayer2Color = Color.OrangeRed;
            }
            spriteBatch.Draw(menuPlayer1ActiveTexture, new Vector2(444 * screenScale, 303 * screenScale + height), null, menuPlayer1Color, 0, Vector2.Zero, screenScale, SpriteEffects.None, 0);
            spriteBatch.Draw(menuPlayer2ActiveTexture, new Vector2(1185 * screenScale, 710 * screenScale + height), null, menuPlayer2Color, 0, Vector2.Zero, screenScale, SpriteEffects.None, 0);

            // resume is tested before quit, so if both are set the resume art wins. If neither is
            // set, the plain pause text is shown.
            if (resume)
            {
                spriteBatch.Draw(pauseResumeTexture, new Vector2(603 * screenScale, 24 * screenScale + height), null, menuPlayer1LightColor, 0, Vector2.Zero, screenScale, SpriteEffects.None, 0);
                spriteBatch.Draw(pauseResumeTextTexture, new Vector2(444 * screenScale, 421 * screenScale + height), null, Color.White, 0, Vector2.Zero, screenScale, SpriteEffects.None, 0);
            }
            else if (quit)
            {
                spriteBatch.Draw(pauseQuitTexture, new Vector2(361 * screenScale, 727 * screenScale + height), null, menuPlayer1LightColor, 0, Vector2.Zero, screenScale, SpriteEffects.None, 0);
                spriteBatch.Draw(pauseQuitTextTexture, new Vector2(444 * screenScale, 423 * screenScale + height), null, Color.White, 0, Vector2.Zero, screenScale, SpriteEffects.None, 0);
            }
            else
            {
                spriteBatch.Draw(pauseTexture, new Vector2(444 * screenScale, 423 * screenScale + height), null, Color.White, 0, Vector2.Zero, screenScale, SpriteEffects.None, 0);
            }
        }

        /*
         * Pre: time - the current game time.
         * Post: /
         * 
         * Draws the round end splash screen and animate it according to the screen state.
         */
        private void DrawRoundEnd(float time)
        {
            // The overlay fade lasts FADE_TIME, 0.1 s.
            float FADE_TIME = 0.1f;
            // currentTime becomes positive only 2.9 s after roundEnd, so the darkening overlay
            // finishes at 3 s. For example, at 2.95 s currentTime is 0.05 and fade is 0.375.
            float currentTime = (float)(DateTime.Now.Subtract(roundEnd).TotalSeconds - (3 - FADE_TIME));
            float fade = 0;
            // Nothing at all is drawn while roundEnd still equals gameStart.
            if (roundEnd != gameStart)
            {
                // roundOver 1 shows player one as winner in cyan. Any other value shows player two
                // in orange-red, with the banner mirrored.
                if (roundOver == 1)
                {
                    // The winner art is pinned by WINNER_CENTER to the screen centre and scaled by
                    // screenScale.
                    spriteBatch.Draw(endPlayerOneTexture, new Vector2(screenWidth / 2, screenHeight / 2), null, Color.White, 0, WINNER_CENTER, screenScale, SpriteEffects.None, 0);
                    // quick selects the round-won banner; otherwise the challenge-won banner is
                    // used. Both players share the same timer and index for each banner.
                    if (quick)
                    {
                        // Forward, non-looping run at 45 frames a second: the index climbs to 60
                        // and stays there, one past the last frame. The guard below therefore
                        // hides the banner after about 1.33 s, which is 60 frames divided by 45.
                        DrawAnimation(ref roundWonTimer, time, 45, 60, ref roundWonIndex, false, false);
                        if (roundWonIndex <= 59)
                        {
                            // The banner is nudged down by 3 reference units, scaled like
                            // everything else.
                            spriteBatch.Draw(roundWonList[roundWonIndex], new Vector2(0, 3) * screenScale, null, Color.Cyan, 0, Vector2.Zero, screenScale, SpriteEffects.None, 0);
                        }
                    }
                    else
                    {
                        DrawAnimation(ref challengeWonTimer, time, 45, 60, ref challengeWonIndex, false, false);
                        if (challengeWonIndex <= 59)
                        {
                            spriteBatch.Draw(challengeWonList[challengeWonIndex], new Vector2(0, 3) * screenScale, null, Color.Cyan, 0, Vector2.Zero, screenScale, SpriteEffects.None, 0);
                        }
                    }
                }
                else
                {
                    // Player two's win uses the same layout as player one's, but in orange-red.
                    spriteBatch.Draw(endPlayerTwoTexture, new Vector2(screenWidth / 2, screenHeight / 2), null, Color.White, 0, WINNER_CENTER, screenScale, SpriteEffects.None, 0);
                    if (quick)
                    {
                        DrawAnimation(ref roundWonTimer, time, 45, 60, ref roundWonIndex, false, false);
                        if (roundWonIndex <= 59)
                        {
                            // FlipHorizontally mirrors player two's banner so it faces the other
                            // way.
                            spriteBatch.Draw(roundWonList[roundWonIndex], new Vector2(0, 3) * screenScale, null, Color.OrangeRed, 0, Vector2.Zero, screenScale, SpriteEffects.FlipHorizontally, 0);
                        }
                    }
                    else
                    {
                        DrawAnimation(ref challengeWonTimer, time, 45, 60, ref challengeWonIndex, false, false);
                        if (challengeWonIndex <= 59)
                        {
                            spriteBatch.Draw(challengeWonList[challengeWonIndex], new Vector2(0, 3) * screenScale, null, Color.OrangeRed, 0, Vector2.Zero, screenScale, SpriteEffects.FlipHorizontally, 0);
                        }
                    }
                }
                // The overlay is drawn only once the fade window opens. Fade scales up to a cap of
                // 0.75, so the screen is never fully blacked out here.
                if (currentTime > 0)
                {
                    if (currentTime / FADE_TIME < 1)
                        fade = (currentTime / FADE_TIME) * 0.75f;
                    else
                        fade = 0.75f;
                    Color tempColor = DrawFadeColor(Color.White, fade);
                    spriteBatch.Draw(blackOverlayTexture, new Vector2(0, 0), null, tempColor, 0, new Vector2(0, 0), 1, SpriteEffects.None, 0);
                }
            }
        }

        /*
         * Pre: /
         * Post: /
         * 
         * Draws the mission assignment screen and format it properly.
         */
        private void DrawMission()
        {
            //background
            float sizeHeight = 1080 * screenScale;
            // Same vertical centring offset as the other screens.
            float height = screenHeight - sizeHeight;
            if (height != 0) height /= 2;
            spriteBatch.Draw(blackOverlayTexture, new Vector2(0, 0), null, Color.White, 0, new Vector2(0, 0), 1, SpriteEffects.None, 0);
            spriteBatch.Draw(missionOutlineTexture, new Vector2(0, height), null, Color.White, 0, Vector2.Zero, screenScale, SpriteEffects.None, 0);
            spriteBatch.DrawString(largeFont, "Mission Assignment", new Vector2(841 * screenScale, 67 * screenScale + height), Color.White, 0, Vector2.Zero, screenScale, SpriteEffects.None, 0);

            //name - numcharacters
            spriteBatch.DrawString(largestFont, atomNames[protons] + " - " + (protons + neutrons), new Vector2(268 * screenScale, 259 * screenScale + height), Color.White, 0, Vector2.Zero, screenScale, SpriteEffects.None, 0);

            //atomic number
            Vector2 sizeElectrons = new Vector2(1403 * screenScale, 77 * screenScale + height);
            // The atomic number is left-aligned at reference X 1430.
            spriteBatch.DrawString(largerFont, protons.ToString(), new Vector2(1430 * screenScale, 117 * screenScale + height), Color.White, 0, Vector2.Zero, screenScale, SpriteEffects.None, 0);

            //protons+neutrons (numbercharacters)
            spriteBatch.DrawString(largerFont, (protons + neutrons).ToString(), new Vector2((1687 - largerFont.MeasureString((protons + neutrons).ToString()).X) * screenScale, 117 * screenScale + height), Color.White, 0, Vector2.Zero, screenScale, SpriteEffects.None, 0);

            //symbol
            spriteBatch.DrawString(largestFont, atomSymbols[protons], new Vector2(1563.25f * screenScale - (largestFont.MeasureString(atomSymbols[protons]).X / 2) * screenScale, 190 * screenScale + height), Color.White, 0, Vector2.Zero, screenScale, SpriteEffects.None, 0);

            //name
            SpriteFont tempFont = largerFont;
            // The element name is centred on the same axis as the symbol.
            spriteBatch.DrawString(tempFont, atomNames[protons], new Vector2(1563.25f * screenScale - (tempFont.MeasureString(atomNames[protons]).X / 2) * screenScale, 330 * screenScale + height), Color.White, 0, Vector2.Zero, screenScale, SpriteEffects.None, 0);

            //charge
            string charge = "";
            // The charge is protons minus electrons. A positive value gets a leading "+", and zero
            // gets a space so it prints as " 0". A negative value already carries its "-" from
            // ToString. For example, 11 and 10 give "+1", while 8 and 10 give "-2".
            if (protons - electrons > 0)
                charge = "+";
            else if (protons - electrons == 0)
                charge = " ";
            charge += (protons - electrons).ToString();
            spriteBatch.DrawString(largerFont, charge, new Vector2(1430 * screenScale, 392 * screenScale + height), Color.White, 0, Vector2.Zero, screenScale, SpriteEffects.None, 0);

            //player tags
            if (player1Ready)
            {
                spriteBatch.Draw(missionPlayerOneTexture, new Vector2(24 * screenScale, 262 * screenScale + height), null, Color.Cyan, 0, Vector2.Zero, screenScale, SpriteEffects.None, 0);
            }
            if (player2Ready)
            {
                spriteBatch.Draw(missionPlayerTwoTexture, new Vector2(24 * screenScale, 575 * screenScale + height), null, Color.OrangeRed, 0, Vector2.Zero, screenScale, SpriteEffects.None, 0);
            }

            //state
            spriteBatch.DrawString(largeFont, "State at 20°C:", new Vector2(268 * screenScale, 503 * screenScale + height), Color.White, 0, Vector2.Zero, screenScale, SpriteEffects.None, 0);
            // The fact values in the left column are right-aligned to reference X 736, in the same
            // way as the mass number.
            spriteBatch.DrawString(largeFont, atomFacts[protons].State, new Vector2((736 - largeFont.MeasureString(atomFacts[protons].State).X) * screenScale, 546 * screenScale + height), Color.White, 0, Vector2.Zero, screenScale, SpriteEffects.None, 0);

            //physical appearance
            spriteBatch.DrawString(largeFont, "Appearance:", new Vector2(268 * screenScale, 647 * screenScale + height), Color.White, 0, Vector2.Zero, screenScale, SpriteEffects.None, 0);
            // '|' in Appearance marks forced line breaks. Each piece is right-aligned to 736 and
            // placed 30 reference units below the one before. For example, "Silvery|white" draws
            // at Y 696 and Y 726.
            string[] appearanceWrap = atomFacts[protons].Appearance.Split('|');
            int index = 0;
            foreach (string s in appearanceWrap)
            {
                spriteBatch.DrawString(largeFont, s, new Vector2((736 - largeFont.MeasureString(s).X) * screenScale, (696 + index) * screenScale + height), Color.White, 0, Vector2.Zero, screenScale, SpriteEffects.None, 0);
                index += 30;
            }

            //melting point
            spriteBatch.DrawString(largeFont, "Melting Temp:", new Vector2(268 * screenScale, 792 * screenScale + height), Color.White, 0, Vector2.Zero, screenScale, SpriteEffects.None, 0);
            // The melting point is right-aligned to 736 under its label.
            spriteBatch.DrawString(largeFont, atomFacts[protons].Melting, new Vector2((736 - largeFont.MeasureString(atomFacts[protons].Melting).X) * screenScale, 835 * screenScale + height), Color.White, 0, Vector2.Zero, screenScale, SpriteEffects.None, 0);

            //boiling point
            spriteBatch.DrawString(largeFont, "Boiling Temp:", new Vector2(268 * screenScale, 883 * screenScale + height), Color.White, 0, Vector2.Zero, screenScale, SpriteEffects.None, 0);
            // The boiling point is right-aligned to 736 under its label.
            spriteBatch.DrawString(largeFont, atomFacts[protons].Boiling, new Vector2((736 - largeFont.MeasureString(atomFacts[protons].Boiling).X) * screenScale, 927 * screenScale + height), Color.White, 0, Vector2.Zero, screenScale, SpriteEffects.None, 0);

            //facts
            if (atomFacts[protons].Fact1 != "NA")
                spriteBatch.DrawString(largeFont, WrapText(largeFont, atomFacts[protons].Fact1, 850), new Vector2(880 * screenScale, 555 * screenScale + height), Color.White, 0, Vector2.Zero, screenScale, SpriteEffects.None, 0);
            if (atomFacts[protons].Fact2 != "NA")
                spriteBatch.DrawString(largeFont, WrapText(largeFont, atomFacts[protons].Fact2, 850), new Vector2(880 * screenScale, 655 * screenScale + height), Color.White, 0, Vector2.Zero, screenScale, SpriteEffects.None, 0);
            if (atomFacts[protons].Fact3 != "NA")
                spriteBatch.DrawString(largeFont, WrapText(largeFont, atomFacts[protons].Fact3, 850), new Vector2(880 * screenScale, 755 * screenScale + height), Color.White, 0, Vector2.Zero, screenScale, SpriteEffects.None, 0);
        }


        /*
         * Pre: timer - time gathered towards the next frame; time - the current game time;
         *      fps - frames a second; totalFrames - frames in the animation; index - the frame;
         *      sheet, firstIndex - the sprite sheet and the name of the animation's first frame.
         * Post: index has stepped on once every 1/fps seconds, wrapping to the first frame.
         */
        private void DrawAnimation(ref float timer, float time, int fps, int totalFrames, ref int index, SpriteSheet sheet, string firstIndex)
        {
            // The named first frame is resolved to a sheet index on every call, and the animation
            // runs from there for totalFrames frames.
            int first = sheet.GetIndex(firstIndex);
            timer += time;
            // The loop advances several frames when one update covers more than a frame period,
            // and keeps the remainder in timer. For example, at 30 frames a second, a timer of
            // 0.02 plus a time of 0.05 gives 0.07. That is two steps, with about 0.0033 left over.
            while (timer >= 1f / fps)
            {
                timer -= 1f / fps;
                index++;
                // After the last frame, first + totalFrames - 1, the index wraps back to first.
                if (index >= first + totalFrames)
                    index = first;
            }
        }

        /*
         * Pre: as above; loop - wrap within 0 to totalFrames - 1; reverse - step down.
         * Post: index has stepped once every 1/fps seconds. Without loop it stops at totalFrames
         *       going up and at 0 going down.
         */
        private void DrawAnimation(ref float timer, float time, int fps, int totalFrames, ref int index, bool loop, bool reverse)
        {
            // Time builds up in the timer as in the sheet overload, so slow updates catch up by
            // several frames at once.
            timer += time;
            while (timer >= 1f / fps)
            {
                timer -= 1f / fps;
                // Going in reverse, the index steps down to 0. From there it either wraps to
                // totalFrames - 1 when looping or stays at 0.
                if (reverse)
                {
                    if (index > 0)
                        index--;
                    else if (loop)
                        index = totalFrames - 1;
                }
                else if (loop)
                    index = (index + 1) % totalFrames;
                else if (index < totalFrames)
                    index++;
            }
        }

        /*
         * Pre: color - the colour to fade; fade - 0 for none of it, 1 for all of it.
         * Post: returns the colour with every channel, alpha included, scaled by fade.
         */
        private Color DrawFadeColor(Color color, float fade)
        {
            // XNA's Color times float scales R, G, B and alpha alike. For example, White at 0.75
            // becomes roughly 191 on every channel, which dims the colour and makes it more
            // transparent together.
            return color * fade;
        }

        /*
         * Pre: font - the font the text is drawn in; text - words split by spaces;
         *      maxLineWidth - the widest a line may be, in the font's units.
         * Post: returns the text with line breaks between words, so that no line is wider.
         */
        private string WrapText(SpriteFont font, string text, float maxLineWidth)
        {
            // The wrap is greedy: words are added to the current line until the next word would
            // overflow it.
            StringBuilder wrapped = new StringBuilder();
            string line = "";
            // The text is split on single spaces only, so two spaces in a row yield an empty word,
            // which is joined back with a space.
            foreach (string word in text.Split(' '))
            {
                // The candidate line is the current line plus the next word, or the word alone
                // when the line is empty.
                string longer = line.Length == 0 ? word : line + " " + word;
                // A break happens only when the line already holds something. A single word wider
                // than maxLineWidth is therefore kept whole on its own line. For example, if a
                // line measures 800 and adding the next word pushes it to 900 against a limit of
                // 850, the line is flushed and that word starts the next line.
                if (line.Length > 0 && font.MeasureString(longer).X > maxLineWidth)
                {
                    wrapped.Append(line).Append('\n');
                    line = word;
                }
                else
                    line = longer;
            }
            // The last line is appended with no trailing newline. Empty text returns an empty
            // string.
            return wrapped.Append(line).ToString();
        }

        /*
         * Pre: /
         * Post: /
         *
         * Draws the main menu: the entry the controller points at is lit in the controller's colour.
         */
        private void DrawMenu()
        {
            //background darkened image
            spriteBatch.Draw(blackOverlayTexture, new Vector2(0, 0), null, Color.White, 0, new Vector2(0, 0), 1, SpriteEffects.None, 0);

            //actual game content
            float sizeHeight = 1080 * screenScale;
            float height = screenHeight - sizeHeight;
            if (height != 0) height /= 2;
            spriteBatch.Draw(menuOutlineTexture, new Vector2(0, height), null, Color.White, 0, Vector2.Zero, screenScale, SpriteEffects.None, 0);

            // Defaults give no lit panel and a white highlight. This is the result when
            // menuController is not a key in players.
            Texture2D menuPlayer1Texture = menuPlayer1PassiveTexture, menuPlayer2Texture = menuPlayer2PassiveTexture;
            Color menuPlayer1LightColor = Color.White, menuPlayer2LightColor = Color.White, menuColor = Color.White;
            Player controller;
            if (players.TryGetValue(menuController, out controller))
            {
                // PlayerNumber 1 lights player one in cyan. Any other number lights player two in
                // orange-red.
                if (controller.PlayerNumber == 1)
                {
                    menuPlayer1Texture = menuPlayer1ActiveTexture;
                    menuPlayer1LightColor = Color.Cyan;
                    menuColor = Color.Cyan;
                }
                else
                {
                    menuPlayer2Texture = menuPlayer2ActiveTexture;
                    menuPlayer2LightColor = Color.OrangeRed;
                    menuColor = Color.OrangeRed;
                }
            }
            spriteBatch.Draw(menuPlayer1Texture, new Vector2(444 * screenScale, 303 * screenScale + height), null, menuPlayer1LightColor, 0, Vector2.Zero, screenScale, SpriteEffects.None, 0);
            spriteBatch.Draw(menuPlayer2Texture, new Vector2(1185 * screenScale, 710 * screenScale + height), null, menuPlayer2LightColor, 0, Vector2.Zero, screenScale, SpriteEffects.None, 0);

            // The buttons sit in the wedges that select them: quick play up, challenge right, exit
            // down and tutorial left.
            bool[] selected = { menuQuick, menuChallenge, menuExit, menuTutorial };
            Texture2D[] buttons = { menuQuickPlayTexture, menuChallengeTexture, menuExitTexture, menuTutorialTexture };
            Texture2D[] texts = { menuQuickPlayTextTexture, menuChallengeTextTexture, menuExitTextTexture, menuTutorialTextTexture };
            Vector2[] places = { new Vector2(603, 24), new Vector2(1515, 393), new Vector2(362, 728), new Vector2(24, 275) };
            for (int i = 0; i < buttons.Length; i++)
            {
                // Button positions are reference coordinates, scaled and shifted down by the
                // centring offset like the rest of the layout.
                Vector2 place = new Vector2(places[i].X * screenScale, places[i].Y * screenScale + height);
                // The selected button gets the main glow and is tinted in the controller's colour,
                // and its description is drawn at the shared text spot. If several flags were set,
                // their descriptions would overlap there.
                if (selected[i])
                {
                    spriteBatch.Draw(menuMainGlow, place, null, menuColor, 0, Vector2.Zero, screenScale, SpriteEffects.None, 0);
                    spriteBatch.Draw(buttons[i], place, null, menuColor, 0, Vector2.Zero, screenScale, SpriteEffects.None, 0);
                    spriteBatch.Draw(texts[i], new Vector2(444 * screenScale, 421 * screenScale + height), null, Color.White, 0, Vector2.Zero, screenScale, SpriteEffects.None, 0);
                }
                else
                {
                    // Unselected buttons get the secondary glow, dimmed by SECOND_GLOW_FADE
                    // through DrawFadeColor, and are drawn untinted.
                    spriteBatch.Draw(menuSecondGlow, place, null, DrawFadeColor(Color.White, SECOND_GLOW_FADE), 0, Vector2.Zero, screenScale, SpriteEffects.None, 0);
                    spriteBatch.Draw(buttons[i], place, null, Color.White, 0, Vector2.Zero, screenScale, SpriteEffects.None, 0);
                }
            }
        }

        /*
         * Pre: /
         * Post: /
         *
         * Draws the game over screen: the winner, and the restart or menu choice the winner points at.
         */
        private void DrawGameEnd()
        {
            //background darkened image
            spriteBatch.Draw(blackOverlayTexture, new Vector2(0, 0), null, Color.White, 0, new Vector2(0, 0), 1, SpriteEffects.None, 0);

            //actual game content
            float sizeHeight = 1080 * screenScale;
            float height = screenHeight - sizeHeight;
            if (height != 0) height /= 2;
            spriteBatch.Draw(endOutlineTexture, new Vector2(0, height), null, Color.White, 0, Vector2.Zero, screenScale, SpriteEffects.None, 0);

            Color winnerColor;
            // gameOver 1 makes player one the winner. Any other value makes player two the winner.
            // The glow is tinted in the winner's colour, and the player art is drawn untinted at
            // the same spot.
            if (gameOver == 1)
            {
                winnerColor = Color.Cyan;
                spriteBatch.Draw(endPlayerOneGlowTexture, new Vector2(444 * screenScale, 303 * screenScale + height), null, winnerColor, 0, Vector2.Zero, screenScale, SpriteEffects.None, 0);
                spriteBatch.Draw(endPlayerOneTexture, new Vector2(444 * screenScale, 303 * screenScale + height), null, Color.White, 0, Vector2.Zero, screenScale, SpriteEffects.None, 0);
            }
            else
            {
                winnerColor = Color.OrangeRed;
                spriteBatch.Draw(endPlayerTwoGlowTexture, new Vector2(1185 * screenScale, 710 * screenScale + height), null, winnerColor, 0, Vector2.Zero, screenScale, SpriteEffects.None, 0);
                spriteBatch.Draw(endPlayerTwoTexture, new Vector2(1185 * screenScale, 710 * screenScale + height), null, Color.White, 0, Vector2.Zero, screenScale, SpriteEffects.None, 0);
            }

            // As on the pause screen, resume takes precedence over quit. With neither set, the
            // plain game over text shows.
            if (resume)
            {
                spriteBatch.Draw(endRestartTexture, new Vector2(603 * screenScale, 24 * screenScale + height), null, winnerColor, 0, Vector2.Zero, screenScale, SpriteEffects.None, 0);
                spriteBatch.Draw(endRestartTextTexture, new Vector2(444 * screenScale, 421 * screenScale + height), null, Color.White, 0, Vector2.Zero, screenScale, SpriteEffects.None, 0);
            }
            else if (quit)
            {
                spriteBatch.Draw(endMenuTexture, new Vector2(361 * screenScale, 727 * screenScale + height), null, winnerColor, 0, Vector2.Zero, screenScale, SpriteEffects.None, 0);
                spriteBatch.Draw(endMenuTextTexture, new Vector2(444 * screenScale, 423 * screenScale + height), null, Color.White, 0, Vector2.Zero, screenScale, SpriteEffects.None, 0);
            }
            else
            {
                spriteBatch.Draw(endGameOverTexture, new Vector2(444 * screenScale, 423 * screenScale + height), null, Color.White, 0, Vector2.Zero, screenScale, SpriteEffects.None, 0);
            }
        }

        /*
         * Pre: /
         * Post: /
         *
         * Draws the message that no Kinect sensor was found, centred on the screen.
         */
        private void ErrorKinect()
        {
            string message = "No Kinect sensor was found.";
            // Half the measured string size is used as the origin. This keeps the message centred
            // on the screen centre even after it is scaled by screenScale.
            spriteBatch.DrawString(font, message, new Vector2(screenWidth / 2, screenHeight / 2), Color.White, 0, font.MeasureString(message) / 2, screenScale, SpriteEffects.None, 0);
        }
        #endregion
    }
}
